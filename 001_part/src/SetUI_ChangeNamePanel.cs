/*
 * Runs the account panel where a logged-in player changes nickname and password. Lost-focus
 * handlers check each field locally and, for the nickname, ask the server whether the name is
 * free. onChangeBtn checks all three fields and sends a rename, a password change or both. Each
 * server reply goes through AddResult, which clears the form and shows one dialog per reply, or
 * waits for both replies when changeBoth is set and then shows one combined dialog.
 * isNicknameOnChecked and isBtnClicked let a button press wait for a pending name check.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityScript.Lang;

using Math = System.Math;

[System.Serializable]
public class SetUI_ChangeNamePanel : MonoBehaviour{
	public SpriteText nickName;
	public SpriteText newPassword;
	public SpriteText confirmPassword;
	public UITextField nickNameUITextField;	
	public UITextField newPassword1UITextField;
	public UITextField newPassword2UITextField;
	public SpriteText txtCheckName; 
	public SpriteText txtCheckNewPassword1;	
	public SpriteText txtCheckNewPassword2;		
	public TextFieldEffectJS effectNickname;
	public TextFieldEffectJS effectPassword;
	public TextFieldEffectJS effectConfirm;
	public SpriteText txtName;
	public GameObject confirmObject;
	public GameObject NewPasswordObject;
	private int avatarId;
	/// <summary>
	/// True only when onChangeBtn sends both requests; AddResult then holds the first reply until
	/// the second arrives. changeName clears it again when the name is unchanged, since no rename
	/// reply will come.
	/// </summary>
	private bool changeBoth=false;

	private Account account{
		get{
			return Account.instance;
		}
	}	
	
	/// <summary>
	/// Fills the logged-in label, hides all three check messages and wires the lost-focus checks.
	/// When isLoginedByFb is set, the new-password and confirm rows are hidden.
	/// </summary>
	public virtual void Awake(){
	    
		txtName.Text = string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name);
		
		txtCheckName.gameObject.SetActiveRecursively( false );
		txtCheckNewPassword1.gameObject.SetActiveRecursively( false );
		txtCheckNewPassword2.gameObject.SetActiveRecursively( false );

	    if (Account.instance.isLoginedByFb)
        {
            confirmObject.SetActiveRecursively(false);
		    NewPasswordObject.SetActiveRecursively(false);
        }        
        nickNameUITextField.onLostFocusEvent+= onNickNameLostFocusEvent;
        newPassword1UITextField.onLostFocusEvent+= onNewPassword1LostFocusEvent;
        newPassword2UITextField.onLostFocusEvent += onNewPassword2LostFocusEvent;
	}
	
	/// <summary>
	/// Rebuilds the label every physics step, so it shows the new name soon after
	/// changeNicknameDelegate stores it.
	/// </summary>
	public virtual void FixedUpdate(){		
		txtName.Text = string.Format(Localization.instance.Get("you_are_logged_in_as_x"), Account.instance.player_name);
	}

	private void onNickNameLostFocusEvent(){
		onCheckName();
	}

	private void onNewPassword1LostFocusEvent(){
		onCheckNewPassword1();
	}

	private void onNewPassword2LostFocusEvent(){
		onCheckNewPassword2();
	}

	private bool isNicknameOnChecked = false;
	private bool isBtnClicked = false;
	/// <summary>
	/// A local error shows in red and sends no request. Otherwise checkPlayerName is called while
	/// account.player_name briefly holds the typed text, and the stored name is put back right
	/// after the call. The account keeps its current name unless a rename succeeds.
	/// </summary>
	private void onCheckName(){		
		string strError = null;
		strError = checkNickname();
		if (null != strError)
		{
			txtCheckName.Color = new Color(0.8f,0.1f,0.1f,1.0f);
			txtCheckName.Text = strError;
			txtCheckName.gameObject.SetActiveRecursively( true );
			return;
		}
		string backup = account.player_name;
		account.player_name = nickName.Text;		
		HTTPHelper.instance.checkPlayerName( account, WebCheckNicknameDelegate);		
		// Marks a check as pending; onChangeBtn does nothing while this is set and only records
		// the press.
		isNicknameOnChecked = true;
		account.player_name = backup;
	}

	/// <summary>
	/// Shows or hides the first password message and reports an analytics event on error;
	/// onCheckNewPassword2 does the same for the confirm field.
	/// </summary>
	private void onCheckNewPassword1()
	{
		string strError = null;
		strError = checkNewPassword1();
		if (null != strError)
		{
			txtCheckNewPassword1.Text = strError;
			txtCheckNewPassword1.gameObject.SetActiveRecursively( true );
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
		}
		else
			txtCheckNewPassword1.gameObject.SetActiveRecursively( false );			
	}

	private void onCheckNewPassword2()
	{
		string strError = null;
		strError = checkNewPassword2();
		if (null != strError)
		{
			txtCheckNewPassword2.Text = strError;
			txtCheckNewPassword2.gameObject.SetActiveRecursively( true );
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
		}
		else
			txtCheckNewPassword2.gameObject.SetActiveRecursively( false );			
	}

	/// <summary>
	/// Returns null when the name is valid, else a localized message. Checks run in order: empty,
	/// then characters, then length 4 to 16. "ab_c" fails on "_" before length is tested; "abc"
	/// passes the character test and fails on length.
	/// </summary>
	private string checkNickname()
	{
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[^0-9a-zA-Z]+");
		if (string.IsNullOrEmpty( nickName.Text ))
			return Localization.instance.Get("nickname_cannot_be_empty");

		if (regex.IsMatch( nickName.Text ))
			return Localization.instance.Get("nums_chars_only");

		if ( nickName.Text.Length < 4 || nickName.Text.Length > 16)
			return Localization.instance.Get("nickname_outof_range"); 
		
		return null;
	}

	/// <summary>
	/// The empty message appears only when the confirm field has text. If both fields are empty,
	/// the length rule still fails, since 0 &lt; 6, so an empty password is never accepted.
	/// </summary>
	private string checkNewPassword1()
	{
		if (string.IsNullOrEmpty( newPassword.Text ) && !string.IsNullOrEmpty( confirmPassword.Text ) )
			return Localization.instance.Get("psd_is_empty");

		if ( newPassword.Text.Length < 6 || newPassword.Text.Length > 16)
            return Localization.instance.Get("password_out_of_range");
		        
		return null;
	}

	/// <summary>
	/// Length is tested before matching: "abc" against "abcdef" gives the range message, and
	/// "abc123" against "abc124" gives the mismatch message.
	/// </summary>
	private string checkNewPassword2()
	{		
		if (string.IsNullOrEmpty( confirmPassword.Text ) && !string.IsNullOrEmpty( newPassword.Text ) )
			return Localization.instance.Get("psd_is_empty");

		if ( confirmPassword.Text.Length < 6 || confirmPassword.Text.Length > 16)
            return Localization.instance.Get("password_out_of_range");
        
		if (newPassword.Text != confirmPassword.Text)
			return Localization.instance.Get("psd_donot_match");
		
		return null;
	}
	
	/// <summary>
	/// With no check pending, all three fields are validated. If all pass, both requests go out
	/// with changeBoth set. Otherwise only the valid part is sent.
	/// </summary>
	public virtual void onChangeBtn(){
		isBtnClicked = true;
		if(false == isNicknameOnChecked){	
			isBtnClicked = false;	
			string strError = checkNickname();
			string strError1 = checkNewPassword1();
			string strError2 = checkNewPassword2();
			changeBoth = false;
			if( null == strError && null == strError1 && null == strError2 )
			{
				changeBoth = true;
				changeName();
				changePassword();
			}
			else
			{		
				if (null == strError)
				{		
					changeName();								
				}
				// strError1 is null here, so equality means strError2 is also null and both
				// password fields passed.
				if (null == strError1 && strError1 == strError2)
				{
					changePassword();
				}
			}
		}else{ return; }
	}

	/// <summary>
	/// Checks the name again so a direct call cannot send an invalid name; an error shows in red
	/// and stops.
	/// </summary>
	private void changeName()
	{			
		string player_id = account.player_id;
		string player_name = nickName.Text;
		
		string strError = null;
		strError = checkNickname();
		if (null != strError)
		{
			txtCheckName.Color = new Color(0.8f,0.1f,0.1f,1.0f);
			txtCheckName.Text = strError;
			txtCheckName.gameObject.SetActiveRecursively( true );
			return;
		}

		// An unchanged name sends no request, so only the password's result will arrive and
		// shows its own dialog.
		if (player_name == account.player_name)
		{
			changeBoth = false;
			return;
		}

		if(avatarId == 0)
			avatarId = 100;
			
		HTTPHelper.instance.changeName( player_id, player_name, changeNicknameDelegate);		
	}

	/// <summary>
	/// Reads "code" from the XML reply. "0" shows a dark "valid" message and, if the button was
	/// pressed while this check was pending, clears the flag first so the repeated onChangeBtn goes
	/// ahead. "6" shows the red "exists" message; other codes leave the message as it was.
	/// </summary>
	private void WebCheckNicknameDelegate(WebRequest req){	
		string code = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");

		Log.Debug( code );
		Log.Debug( account.player_name);
		if ("0" == code)
		{			
			txtCheckName.Color = new Color(0.1f,0.1f,0.1f,1.0f);
			txtCheckName.Text = Localization.instance.Get("nickname_is_valid");
			txtCheckName.gameObject.SetActiveRecursively( true );
			if(true == isNicknameOnChecked && true == isBtnClicked){
				isNicknameOnChecked = false;
				onChangeBtn();
			}
		}
		else if ("6" == code)
		{
			txtCheckName.Color = new Color(0.8f,0.1f,0.1f,1.0f);
			txtCheckName.Text = Localization.instance.Get("nickname_exists");
			txtCheckName.gameObject.SetActiveRecursively( true );
		}
		// Cleared on every reply, so a later button press is not blocked forever.
		isNicknameOnChecked = false;
	}
	
	/// <summary>
	/// On code "0" the name echoed in req.param["name"] is stored in the account and in the own
	/// nation's owner, both are saved, and getTopFame is requested. Either way one result goes to
	/// AddResult.
	/// </summary>
	private void changeNicknameDelegate(WebRequest req)
	{
		string code = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
		
		Log.Debug( code );
		if ("0" == code)
		{
			AnalyticsReporter.reportEvent("register_sever_successed");
		    account.player_name = req.param["name"];
		    Log.Debug( account.player_name );
		    account.save();
		    Game.instance.myNation.s_owner._name = req.param["name"];
		    Game.instance.save(true, "INFO", false);

			AddResult(ApplyType.CHANGE_NICKNAME, ResultTypeOfProcess.SUCESSE, Localization.instance.Get("nickname_successfully_changed"));
			HTTPHelper.instance.getTopFame();


		}else{
			AddResult(ApplyType.CHANGE_NICKNAME, ResultTypeOfProcess.FAILED, Localization.instance.Get("failed_to_change_nickname"));
		}
	}

	/// <summary>
	/// Clears the current and own nation, then loads the Home level.
	/// </summary>
	private void taskComplete( Task task )
	{
        Log.Debug( "AfterRegisterTasks Completed" );
        Game.instance.currentNation = Game.instance.myNation = null;
        LoadingManager.LoadLevel( "Home" );
    }

	private void taskError( Task task )
    {
        Log.DebugError( "AfterRegisterTasks failed" );
    }

	/// <summary>
	/// The current password is sent as stored; a null stored password passes the test and is sent
	/// as null. Each password field is checked again, stopping at the first error with its message
	/// and an analytics event.
	/// </summary>
	private void changePassword()
	{				
		string player_id = account.player_id;
		string player_passwrd = string.Empty;
		if( account.player_passwd != string.Empty )
			player_passwrd = account.player_passwd;
		string newPassword = this.newPassword.Text;
		string confirmPassword = this.confirmPassword.Text;
		
		string strError = null; 			
		strError = checkNewPassword1();
		
		if (null != strError)
		{
			txtCheckNewPassword1.Text = strError;
			txtCheckNewPassword1.gameObject.SetActiveRecursively( true );
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
			return;
		}

		strError = checkNewPassword2();
		if (null != strError)
		{
			txtCheckNewPassword2.Text = strError;
			txtCheckNewPassword2.gameObject.SetActiveRecursively( true );
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
			return;
		}

		if(avatarId == 0)
			avatarId = 100;	
			
		HTTPHelper.instance.changePassword(player_id, player_passwrd, newPassword, confirmPassword, ChangePasswordDelegate);
	}
	
	/// <summary>
	/// On code "0" the new password from req.param["np"] is stored and saved before the success
	/// result is added.
	/// </summary>
	private void ChangePasswordDelegate(WebRequest req)  
    {  	
		string code = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
		
		Log.Debug( "REQ #"+req.seq+" createplayer Finished "+req.www.Response.DataAsText );
		
		Log.Debug( code );
		
		if ("0" == code)
		{
			AnalyticsReporter.reportEvent("register_sever_successed");
		    account.player_passwd = req.param["np"];
		    account.save();		
			AddResult(ApplyType.CHANGE_PASSWORD, ResultTypeOfProcess.SUCESSE, Localization.instance.Get("password_successfully_changed"));	
			HTTPHelper.instance.getTopFame();
		}else{
			AddResult(ApplyType.CHANGE_PASSWORD, ResultTypeOfProcess.FAILED, Localization.instance.Get("failed_to_change_psd"));
		}
	 }

	[System.Serializable]
	enum ApplyType { CHANGE_PASSWORD, CHANGE_NICKNAME };
	[System.Serializable]
	enum ResultTypeOfProcess { SUCESSE, FAILED };
	
	/// <summary>
	/// One record per server reply, held in applyResults until a dialog shows it.
	/// </summary>
	[System.Serializable]	
	class ApplyResult{
		public ApplyResult( ApplyType apply, ResultTypeOfProcess result, string description)
		{
			this.apply = apply;
			this.result = result;
			this.description = description;
		}

		public ApplyType apply;
		public ResultTypeOfProcess result;
		public string description;	
	};
	/// <summary>
	/// Holds ApplyResult records between replies; AddResult empties it after every dialog.
	/// </summary>
	Array applyResults = new Array();
	
	/// <summary>
	/// With changeBoth false each reply clears the form and shows its own dialog at once. With it
	/// true, the first reply only adds an entry (length 1), and the second (length 2) clears the
	/// form and shows the combined dialog.
	/// </summary>
	private void AddResult(ApplyType apply, ResultTypeOfProcess result, string description)
	{
		applyResults.Add( new ApplyResult( apply, result, description ) );
		if (false == changeBoth)
		{

					Log.Debug( "false == changeBoth" );
					nickNameUITextField.Text = string.Empty;
					newPassword1UITextField.Text = string.Empty;
					newPassword2UITextField.Text = string.Empty;
					txtCheckName.Text = string.Empty;
					txtCheckNewPassword1.Text = string.Empty;
					txtCheckNewPassword2.Text = string.Empty;
					effectNickname.OnInputSetting(string.Empty);
					effectPassword.OnInputSetting(string.Empty);
					effectConfirm.OnInputSetting(string.Empty);
					// The flag passed to setText is true when the localized "successfully" text is
					// absent from the description.
					this.createOopsDlg().setText( description, (-1 == description.IndexOf(Localization.instance.Get("successfully"))) );
					applyResults.Clear();

		}
		else if (2 == applyResults.length)
		{
					Log.Debug( "2 == applyResults.length" );
					nickNameUITextField.Text = string.Empty;
					newPassword1UITextField.Text = string.Empty;
					newPassword2UITextField.Text = string.Empty;
					txtCheckName.Text = string.Empty;
					txtCheckNewPassword1.Text = string.Empty;
					txtCheckNewPassword2.Text = string.Empty;
					effectNickname.OnInputSetting(string.Empty);
					effectPassword.OnInputSetting(string.Empty);
					effectConfirm.OnInputSetting(string.Empty);
					this.ShowApplyResults();
					applyResults.Clear();				
					Log.Debug( "CallOnInputSetting Finished" );
					
		}
	}

	/// <summary>
	/// Needs exactly two entries. Two successes show the combined success text. Two failures show
	/// the generic failure text when both descriptions start with "Failed to", or neither does, and
	/// both lines otherwise. Mixed results show both descriptions, one per line.
	/// </summary>
	private void ShowApplyResults()
	{		
		ApplyResult ar1 = null;
		ApplyResult ar2 = null;
			
		ar1 = applyResults[0] as ApplyResult;
		ar2 = applyResults[1] as ApplyResult;
		if(ResultTypeOfProcess.SUCESSE == ar1.result && ar1.result == ar2.result)
		{
			this.createOopsDlg().setText( Localization.instance.Get("userinfo_successfully_changed"), false);
		}
		else if(ResultTypeOfProcess.FAILED == ar1.result && ar1.result == ar2.result)
		{
			if( ar1.description.StartsWith("Failed to") == ar2.description.StartsWith("Failed to") )
				this.createOopsDlg().setText( Localization.instance.Get("failed_to_change_userinfo") );
			else
				this.createOopsDlg().setText( ar1.description + "\n" + ar2.description );
		}
		else
		{
			this.createOopsDlg().setText( ar1.description + "\n" + ar2.description);
		}	
	}


	/// <summary>
	/// Makes a new dialog from the "OopsDlg" resource on every call and returns its OopsDlg
	/// component.
	/// </summary>
	private OopsDlg createOopsDlg() 
	{
		GameObject go = Instantiate( Resources.Load( "OopsDlg" ) as Object ) as GameObject;
		return go.GetComponent("OopsDlg") as OopsDlg;
	}
}
