/*
 * Drives the settings screen. Each tab click passes the same SettingType to the side-button
 * manager and then to the panel manager, and Move slides the side buttons, panels and background
 * to one world Y with iTween. Start places the screen on the top Z layer, posts hideMainToolbar,
 * selects the sound tab and picks a show type from Account.instance.state. onBackBtnClick posts
 * showMainToolbar and destroys the screen.
 */
using System;
using UnityEngine;

public class SettingUI : BaseInputUI {
	public SetUI_SideButtonManager sideBtnManager;
	public SetUI_PanelManager panelManager;
	public Transform Bg;
	public enum  SettingType
	{
		SOUND,
		CHANGENAME,
		CHANGEPASSWORD,
		E_MAIL,
		LOGOUT,
		RESET
	};
	public enum ShowType
	{
		NOT_LOGINED,
		LOGINED
	};
	
	//Use this for initialization
	public void Start () 
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.TOP);
		NotificationCenter.DefaultCenter.PostNotification(null, "hideMainToolbar");

		// Sound is selected first so a tab is marked even when the state check below switches
		// nothing.
		onSoundBtnClick ();
		
		if(Account.instance.state == 3 || Account.instance.state == 5)
        {
			sideBtnManager.SwitchShowType(SettingUI.ShowType.LOGINED);
        }else{
			sideBtnManager.SwitchShowType(SettingUI.ShowType.NOT_LOGINED);
		}

		// States 4 and 5 open the name tab, then state is set to 3 and saved, so later Starts stay
		// on sound.
		if (Account.instance.state == 5 || Account.instance.state == 4 ) {
			onChangeNameBtnClick();

			Account.instance.state = 3;
			Account.instance.save();
		}
	}
	
	public void onSoundBtnClick()
	{
		sideBtnManager.SwitchButtonOn (SettingUI.SettingType.SOUND);
		panelManager.SwitchPanelOn(SettingUI.SettingType.SOUND);
	}
	
	public void onChangeNameBtnClick()
	{
		sideBtnManager.SwitchButtonOn (SettingUI.SettingType.CHANGENAME);
		panelManager.SwitchPanelOn(SettingUI.SettingType.CHANGENAME);
	}
	
	public void onChangePasswordBtnClick()
	{
		sideBtnManager.SwitchButtonOn (SettingUI.SettingType.CHANGEPASSWORD);
		panelManager.SwitchPanelOn(SettingUI.SettingType.CHANGEPASSWORD);
	}
	
	public void onEMailBtnClick()    
	{
		// Neither manager has an E_MAIL case: the buttons reset with the arrow at Y 0, and the
		// panels stay as they were.
		sideBtnManager.SwitchButtonOn (SettingUI.SettingType.E_MAIL);
		panelManager.SwitchPanelOn(SettingUI.SettingType.E_MAIL);
	} 
	
	public void onLogoutBtnClick()
	{
		try{
       	}catch(Exception e)
	   	{
		   Log.Debug(e);
       	}
       
		sideBtnManager.SwitchButtonOn (SettingUI.SettingType.LOGOUT);
		panelManager.SwitchPanelOn(SettingUI.SettingType.LOGOUT);
	}
	
	public void onResetBtnClick()
	{
		try{
       	}catch(Exception e)
	   	{
		   Log.Debug(e);
       	}
		
		sideBtnManager.SwitchButtonOn (SettingUI.SettingType.RESET);
		panelManager.SwitchPanelOn(SettingUI.SettingType.RESET);
	}    

	public void onAndroidHome(){
		//handle onAndroidHome
		onBackBtnClick();
	}

	public void onBackBtnClick()
	{	
		NotificationCenter.DefaultCenter.PostNotification(null, "showMainToolbar");
		DestroyObject(this.gameObject);
	}
	
	public override void MovedBy(float curY)
	{
		// Example: curY 200 moves all three objects to Y 350; MoveBack returns them to 0.
		Move(constY - curY);
	}
	
	public override void MoveBack()
	{
		Move(0);
	}

	private const float constY = 550f;

	private void Move(float ty)
	{
		iTween.MoveTo(sideBtnManager.gameObject, new Vector3(sideBtnManager.transform.position.x, ty, sideBtnManager.transform.position.z), 0.5f);
		
		iTween.MoveTo(panelManager.gameObject, new Vector3(panelManager.transform.position.x, ty, panelManager.transform.position.z), 0.5f);
		
		iTween.MoveTo(Bg.gameObject, new Vector3(Bg.position.x, ty, Bg.position.z), 0.5f);
	}
}
