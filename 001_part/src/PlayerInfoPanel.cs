/*
 * Draws the player's level, XP bar, population and avatar. FixedUpdate polls the player's nation,
 * redraws level and XP only when XP changes, and refreshes population, avatar and avatar-button
 * state on every poll. show and hide slide the panel 300 units along x, and testClick alternates
 * between them. The avatar handlers open the settings overlay or an avatar picker.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class PlayerInfoPanel : MonoBehaviour
{
	public tk2dSprite _imgPortrait;
	public tk2dSlicedSprite _imgExpBar;
	public SpriteText _txtExp;
	public SpriteText _txtLevel;
	public SpriteText _txtPopulation;
	/// <summary>
	/// Starts at -1 so the first poll redraws unless XP itself is -1.
	/// </summary>
	private int tmpXP = -1;
	private bool isInScreen = true;
	
	public virtual void  Start()
	{
		Global.InitZLayer(this.gameObject, Global.ZLayerType.STANDALONE_UI);
	}
	
	public virtual void  FixedUpdate()
	{
		if( (null!=Game.instance) && (null!=Game.instance.myNation) ){
			if ( Game.instance.myNation.s_basicInfo.s_xp != tmpXP )
			{
				if(_txtLevel) _txtLevel.Text = Game.instance.myNation.s_basicInfo.lv.ToString();
				if(_txtExp) _txtExp.Text = Game.instance.myNation.s_basicInfo.s_xp.ToString();
				
				showXp();
				
				tmpXP = Game.instance.myNation.s_basicInfo.s_xp;
			}	
			
			// Used population is CurrentPopulation minus leftPopulation; it turns red once nothing
			// is left, e.g. current 20 with 0 left shows "20/20" in red.
			if( ( Game.instance.myNation.s_basicInfo.CurrentPopulation 
				- Game.instance.myNation.s_basicInfo.leftPopulation)
				>= Game.instance.myNation.s_basicInfo.CurrentPopulation)
			{
				_txtPopulation.Color = new Color(0.8f, 0.2f, 0.2f, 1.0f);
			}else{
				_txtPopulation.Color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
			
			_txtPopulation.Text = "("+Localization.instance.Get("population")+") "+( Game.instance.myNation.s_basicInfo.CurrentPopulation
				- Game.instance.myNation.s_basicInfo.leftPopulation)+"/"+Game.instance.myNation.s_basicInfo.CurrentPopulation;
			
			// Avatar ids outside 100 to 113 are reset to 100 on the nation itself.
			if(Game.instance.myNation.s_owner.avatarId < 100 || Game.instance.myNation.s_owner.avatarId > 113 ){
				Game.instance.myNation.s_owner.avatarId = 100;
			}
			var avatar_btn = _imgPortrait.gameObject.GetComponent("tk2dButton") as tk2dButton;
			// The avatar button is enabled only when the account state is 3 or 5 and the player is
			// at home.
			if((Account.instance.state == 3 ||
				Account.instance.state == 5 ) && (null==Game.instance || true==Game.instance.atHome())) 
				avatar_btn.disabled = false;
			else avatar_btn.disabled = true;
			
			if(_imgPortrait.spriteId!=_imgPortrait.GetSpriteIdByName("avatar_" + Game.instance.myNation.s_owner.avatarId.ToString())){
				_imgPortrait.spriteId = _imgPortrait.GetSpriteIdByName("avatar_" + Game.instance.myNation.s_owner.avatarId.ToString());
			}
			
		}
	}

	public virtual void show()
	{
		iTween.MoveBy(gameObject, new Hashtable(){{"x", 300.0f}, {"easeType", "easeOutQuart"}, {"time", 1}});
	}

	public virtual void hide()
	{
		iTween.MoveBy(gameObject, new Hashtable(){{"x", -300.0f}, {"easeType", "easeInQuart"}, {"time", 0.6f}});
	}
	
	public virtual void  showXp()
	{
		int lv = Game.instance.myNation.s_basicInfo.lv;
		// Progress within the level is measured from the previous level's threshold. With
		// thresholds 100 and 300 and XP 200, the fraction is 100/200 = 0.5, and Lerp gives a width
		// of 122. Lerp clamps, so widths stay between 10 and 234.
		float width = Game.instance.myNation.s_basicInfo.s_xp - 
			Definations.instance.getLevelXpNeed(lv - 1);
		float Base = 
			Definations.instance.getLevelXpNeed(lv) - 
			Definations.instance.getLevelXpNeed(lv - 1);
			
		float percentage = width / Base;
		float result = Mathf.Lerp(10, 234, percentage);
		if ( _imgExpBar )
		{
			_imgExpBar.dimensions = new Vector2(result, _imgExpBar.dimensions.y);
		}
		
		if ( _txtExp )
		{
			_txtExp.Text = Game.instance.myNation.s_basicInfo.s_xp.ToString();
		}
	}

	public virtual void  testClick()
	{
		if(true == isInScreen){
			hide();
			isInScreen = false;
		}else{
			show();
			isInScreen = true;
		}
	}
	
	public virtual void  onAvatarClick()
	{
		NotificationCenter.DefaultCenter.PostNotification(null, "hideMainToolbar");
		GameObject objSetting = (GameObject)Resources.Load("SettingUI");
		GameObject instanceSetting = (GameObject) Instantiate(objSetting);
		instanceSetting.transform.position = new Vector3(0,0,instanceSetting.transform.position.z);
		OverlayManager.instance().push(instanceSetting);
	}
	
	public virtual void  onSelectAvatar()
	{
		var dialogPrefab = (GameObject)Resources.Load("SelectAvatarDlg");
		var dialog = (SelectAvatarDlg)((GameObject)Instantiate(dialogPrefab)).GetComponent("SelectAvatarDlg");
		dialog.transform.parent = this.gameObject.transform;
		dialog.transform.localPosition = new Vector3(-50, -700, -10);
	}
}
