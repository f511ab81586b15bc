/*
 * Shows one newbie bonus in a dialog and credits it when the player confirms. setBonusData keeps
 * the bonus and writes "+N" labels on the coin row and four resource rows, dimming any resource
 * row whose amount is zero. The OK button calls the manager's GoNext first, then adds the bonus to
 * the nation's basic info, reports it to MissionManager, saves, and destroys the dialog. The label
 * helpers expect each row object to carry its SpriteText on its first child and a tk2dSprite on
 * itself.
 */
using System;
using Boo.Lang;
using UnityEngine;


[Serializable]
public class NewbieBonusDlg : MonoBehaviour
{
	public GameObject coinObj;
	public GameObject res0Obj;
	public GameObject res1Obj;
	public GameObject res2Obj;
	public GameObject res3Obj;
	CommonBonusDef bonus;
	public SpriteText text;
	
	[NonSerialized]
	static UnityScript.Lang.Array posArr1 = new UnityScript.Lang.Array(new object[]
	{
		new Vector3(460, 405, -0.9f),
		new Vector3(645, 405, -0.9f),
		new Vector3(460, 327, -0.9f),
		new Vector3(645, 327, -0.9f)
	});
	
	public virtual void Start()
	{
	}
	
	public virtual void Update()
	{
	}
	
	public virtual void setBonusData(CommonBonusDef bonus)
	{
		this.bonus = bonus;
		Log.Debug("setBonusData " + bonus.coin);
		setObjText(coinObj, "+"+bonus.coin);
		// A zero amount still shows "+0" but is dimmed; non-zero rows keep whatever alpha they
		// already have, because fadeResource is never called with false here.
		if (bonus.res0!=0)
		{setObjText( res0Obj,"+"+bonus.res0);}
		else
		{fadeResource(res0Obj,true);
		 setObjText( res0Obj,"+0");}
		if (bonus.res1!=0)
		{setObjText( res1Obj,"+"+bonus.res1);}
		else
		{fadeResource(res1Obj,true);
		 setObjText( res1Obj,"+0");}
		if (bonus.res2!=0)
		{setObjText( res2Obj,"+"+bonus.res2);}
		else
		{fadeResource(res2Obj,true);
		 setObjText( res2Obj,"+0");}
		if (bonus.res3!=0)
		{setObjText( res3Obj,"+"+bonus.res3);}
		else
		{fadeResource(res3Obj,true);
		 setObjText( res3Obj,"+0");}
	}

	public virtual void setObjText(GameObject obj,String text)
	{
		SpriteText sp = null;
		// A row object with no children throws here, since the label is always read from child 0.
		sp = (SpriteText)obj.transform.GetChild(0).gameObject.GetComponent("SpriteText");
		sp.Text = text;
	}

	public virtual void onOkBtn()
	{
		// GoNext moves the step on before the bonus is credited, so the saves that hold the
		// resources hold the new step too.
		NewbieBonusManager.getInstance().GoNext();
		// setBonusData must run before this, because the stored bonus is what gets credited.
		addBonusToBasicInfo(bonus);
		UnityEngine.Object.Destroy(gameObject);
	}
	
	public virtual void addBonusToBasicInfo(CommonBonusDef bonus)
	{
		Game.instance.myNation.s_basicInfo.add(bonus);
		// The bonus output is reported under "Harvest", so missions that count harvests also count
		// this bonus.
		MissionManager.getInstance().Process("Harvest", bonus.GetOutput());
		Game.instance.save(true, "INFO", false);
	}
	
	public virtual void fadeResource(GameObject obj,bool isTint)
	{
		bool tintFlag = true;
		SpriteText text = (SpriteText)obj.transform.GetChild(0).gameObject.GetComponent("SpriteText");
		tk2dSprite icon = (tk2dSprite)obj.GetComponent("tk2dSprite");
		// True lowers only the alpha of the icon and label and keeps their RGB; false sets both
		// alphas back to 1, fully opaque.
		if(isTint == tintFlag)
		{
			float a = 0.41568628f;
			Color iconColor = new Color();
			iconColor = icon.color;
			iconColor.a = a;
			icon.color = iconColor;
			Color r = text.color;
			float g = 0.2509804f;
			r.a = g;
			text.color = r;
		}
		else
		{
			int alpha = 1;
			Color iconColor = new Color();
			iconColor = icon.color;
			iconColor.a = alpha;
			icon.color = iconColor;
			
			Color r = text.color;
			int g = 1;
			r.a = g;
			text.color = r;
		}
	}

	public virtual void Main()
	{
	}
}
