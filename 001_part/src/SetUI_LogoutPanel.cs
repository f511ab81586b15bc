/*
 * Shows the logged-in name with either logout warnings or a plain confirmation. On logout, it
 * tears down account, message, game, social and tutorial state before loading the Boot_android
 * level. Accounts with no stored password that are not Facebook logins get the warnings and a
 * YES/NO dialog first; all others log out at once.
 */
using UnityEngine;

[System.Serializable]
public class SetUI_LogoutPanel : MonoBehaviour
{
	public SpriteText text;


	public virtual void Start()
	{
		// Start checks only the stored password; FixedUpdate below also treats Facebook logins as
		// not needing the warnings.
		if(string.IsNullOrEmpty(Account.instance.player_passwd))
		{
			text.Text = string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name) +"\n"
				+ Localization.instance.Get("logout_warning1") +"\n"
				+ Localization.instance.Get("logout_warning2") +"\n"
				+ Localization.instance.Get("logout_warning3") +"\n"				
				+ Localization.instance.Get("logout_warning4");
		}
		else
		{
				text.Text = string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name) +"\n"+ Localization.instance.Get("confirm_to_logout");
		}
	}
	 
	/// <summary>
	/// Rechecks every physics step so the text follows changes to the password or login state.
	/// </summary>
	public virtual void FixedUpdate(){

		if(string.IsNullOrEmpty(Account.instance.player_passwd) && false == Account.instance.isLoginedByFb)
		{				
			text.Text = string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name) +"\n" 
				+ Localization.instance.Get("logout_warning1") +"\n"
				+ Localization.instance.Get("logout_warning2") +"\n"
				+ Localization.instance.Get("logout_warning3") +"\n"
				+ Localization.instance.Get("logout_warning4");
		}
		else
		{
			text.Text = string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name) +"\n"+ Localization.instance.Get("confirm_to_logout");
		}
	}

	public virtual void onPanelLogoutBtnClick()
	{
		if(string.IsNullOrEmpty(Account.instance.player_passwd) && false == Account.instance.isLoginedByFb)
		{
			// The callback is passed by name, so the string must match
			// onPanelLogoutBtnClickCallback.
			CommonDlg.Show( Localization.instance.Get("warning") + "!"
				,string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name) + Localization.instance.Get("logout_warning1") + "\n"+ Localization.instance.Get("confirm_to_logout")  
				, null
				, ButtonType.YESNO 
				, this
				, "onPanelLogoutBtnClickCallback");
		}
		else
		{
			LogoutGame();
		}
	}

	public virtual void onPanelLogoutBtnClickCallback(ButtonType msg)
	{
		// Only YES logs out; any other button leaves the session as is.
		if (ButtonType.YES == msg)
		{
			LogoutGame();
		}
	}

	public virtual void LogoutGame()
	{
		// Expects an object named home_bg_music with an AudioSource in the current scene.
		AudioSource v_source1 = (AudioSource)GameObject.Find("home_bg_music").GetComponent(typeof(AudioSource));
		
		AdvertisementManager.getInstance().adShow(false);
		
		v_source1.Stop();
		
		Log.Debug( "On Logout Button Click");
		AnalyticsReporter.reportEvent("account_logout_clicked");
		// All resets run before the level load so the boot scene starts without the old session's
		// state.
		Account.reset();
		MsgManager.instance.reset();

		Game.instance.myNation = null;
		Game.instance.currentNation = null;
		Game.instance.attackContext = null; 

		SocialManager.instance = null;
		SocialLocalDataManager.instance = null;

		if(null != TotrialCenter.instance.gameObject)
			Object.DestroyObject(TotrialCenter.instance.gameObject);

		Application.LoadLevel( "Boot_android" );
	}
	
}
