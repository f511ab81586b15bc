/*
 * Displays one unit's after-battle result in a UI cell: level, name, head icon, loss badge,
 * experience bars and, for a dead unit, the revive price and buy button. setData must run first,
 * since the display methods read the unit and dead flag it stores. showCell then fills the widgets
 * and, on a win, passes experience values to showExploit, which sizes the bars and starts the text
 * fade. The buy button hands this cell to the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;

[System.Serializable]
public class KIAUnitCell : MonoBehaviour {

	public tk2dButton buyBtn;
	public SpriteText cashText;
	public SpriteText nameText;
	public tk2dSprite fuSprite;
	public tk2dSprite bgSp;
	public tk2dSprite deadSp;
	
	FightUnit unit;
	public bool isDied = false;
	
	public tk2dSlicedSprite xp1;
	public tk2dSlicedSprite xp2;
	
	public GameObject xpObj;
	public SpriteText xpText;
	public SpriteText textLossCount;
	public tk2dSprite lossCountBg;
	
	public SpriteText lvText;
	
	public int lossCount =0;
	
	/// <summary>
	/// Called with this cell as its single argument on a buy press; when null, the press does
	/// nothing.
	/// </summary>
	ICallable onReviveCallback = null;
	
	// Use this for initialization
	public virtual void Start () {
	}
	
	// Update is called once per frame
	public virtual void Update () {
	
	}
	
	public virtual void setData(FightUnit unit , bool state , ICallable callback)
	{
		onReviveCallback = callback;
		this.unit = unit;
		this.isDied = state;		
	}
	
	public virtual void showExploit(int val1 , int val2 , int fullXp)
	{
		// Bars are 275 wide at full experience: val1 50, val2 80 and fullXp 200 give widths of
		// 68.75 and 110, and at the top level the first bar is full.
		if(val1 == 0)
		{
			xp1.active = false;
		}
		else{
			if(unit.lv<unit.def.levels.Length -1)
			   xp1.dimensions = new Vector2(val1*275f/fullXp, 40);
			else
				xp1.dimensions = new Vector2(275,40);
		}
		if(val2 >fullXp)
			val2 = fullXp;
		xp2.dimensions = new Vector2(val2*275f/fullXp , 40);
		showExploitAnimation();
	}
	
	public virtual void showExploitAnimation()
	{
		// The first tween fades the text alpha from 1 to 0 through onTextUpdate. The second ends
		// after 2 s and calls onTextComplete, which restores opaque black and stops any tweens
		// left on the text.
		Hashtable hash= new Hashtable();
		hash.Add("from",1f);
		hash.Add("to",0);
		hash.Add("time",0.4f);
		hash.Add("onupdate","onTextUpdate");
		hash.Add("onupdatetarget",this.gameObject);	
		hash.Add("LoopType","pingpong");
		iTween.ValueTo(xpText.gameObject,hash);
		
		Hashtable hash1= new Hashtable();
		hash1.Add("delay",1.6f);
		hash1.Add("from",0);
		hash1.Add("to",1);
		hash1.Add("time",0.4f);		
		hash1.Add("onupdate","onTextUpdateDelay");
		hash1.Add("onupdatetarget",this.gameObject);	
		hash1.Add("oncomplete","onTextComplete");
		hash1.Add("oncompletetarget",this.gameObject);		
		iTween.ValueTo(xpText.gameObject,hash1);
	}
	
	public virtual void onTextUpdate(float a)
	{
		xpText.color.a = a ;
		xpText.forceUpdate();
	}
	
	public virtual void onTextUpdateDelay(float a)
	{
	}
	
	public virtual void onTextComplete()
	{
		xpText.color = new Color(0f,0f,0f,1f);
		xpText.forceUpdate();
		iTween.Stop(xpText.gameObject);
	}
	
	//显示单位的数据
	public virtual void showCell(Boolean isWin , int exploit)
	{
		Boolean win = true;
		lvText.Text = unit.lv+"";

		//战损
		if(lossCount==0)
		{
			lossCountBg.gameObject.active = false;
			textLossCount.gameObject.active = false;
		}
		else
		{
			lossCountBg.gameObject.active = true;
			textLossCount.gameObject.active = true;
			textLossCount.Text = "-"+lossCount;
		}
		
		//经验
		if(isWin == win)
		{
			if(unit.lv < unit.def.levels.Length-1)
				xpText.Text = Localization.instance.Get("EXP") +"+"+exploit.ToString();
			else
				xpText.Text = ""; 
				
			showExploit(unit.exploit , unit.exploit + exploit , unit.getNextLvExploit());
		}else{
			xpObj.gameObject.SetActiveRecursively(false);
		}
		
		nameText.Text = unit.def._name;
		fuSprite.spriteId = fuSprite.GetSpriteIdByName("headicon_"+unit.s_typeID);
		// A dead unit shows its revive cost on the cash text and on its shadow child.
		if(!isDied)
		{
			buyBtn.gameObject.SetActiveRecursively(false);
			bgSp.spriteId = bgSp.GetSpriteIdByName("livedU_bg");
			deadSp.active = false;
		}
		else
		{
			PelrotoUtilty.setTextWithShadow(cashText , unit.def.reviveCash.ToString());
			bgSp.spriteId = bgSp.GetSpriteIdByName("diedU_bg");
		}
	}
	
	//加载fu的模型
	public virtual void LoadPrefab(DefBase t_def , float scale , float x , float y)
	{
		// Falls back to the default decor when the type has no prefab.
		GameObject prefab = (GameObject)UnityEngine.Resources.Load( "homeDecors/"+t_def._typeId+"_prefab" );
		if( null == prefab ) 
			prefab = (GameObject)UnityEngine.Resources.Load( "homeDecors/Defalt_decor" );
		
		Transform t_ani = ((GameObject)UnityEngine.Object.Instantiate( prefab , this.transform.localPosition , this.transform.localRotation)).transform;
		t_ani.parent = this.transform;
		
		// The model is set to local z -2, and then the passed x, y and scale replace the values it
		// got at instantiation; its z scale stays as loaded.
		int depthZ = -2;
		Vector3 pos = t_ani.localPosition;
		pos.z = depthZ;
		t_ani.localPosition = pos;	
		float scaleX = scale;
		Vector3 tempScale = t_ani.localScale;
		tempScale.x = scaleX;
		t_ani.localScale = tempScale;
		tempScale = t_ani.localScale;
		tempScale.y = scale;
		t_ani.localScale = tempScale;
		float tempX = x;
		Vector3 tempPos = t_ani.localPosition;
		tempPos.x = tempX;
		t_ani.localPosition = tempPos;
		float tempY = y;
		tempPos = t_ani.localPosition;
		tempPos.y = tempY;
		t_ani.localPosition = tempPos;
	}
	
	//花钱复活
	public virtual void onBuyBtn()
	{
		if(null != onReviveCallback)
		{
			onReviveCallback.Call(new object[]{this});
		}
	}
	
	//获取UNIT数据
	public virtual FightUnit getUnit()
	{
		return unit;
	}
	
	public virtual void refreshState()
	{
		lossCountBg.gameObject.active = false;
		textLossCount.gameObject.active = false;
		deadSp.active = false;
	}
	
	public virtual void setEnable(Boolean enable)
	{
		// Passing true leaves the button and icon unchanged.
		if(!enable)
		{
			buyBtn.setDisabled(true , true);
			fuSprite.color = new Color(1f,1f,1f,1f);
		}
	}
	
	public virtual void Main () {}
}
