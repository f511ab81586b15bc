/*
 * Drives a registration form: each field is checked when it loses focus and again when Create is
 * pressed, with failures written into label objects and reported as analytics events. A nickname
 * that passes the local rules is also sent to the server, and the reply enables or disables the
 * create button. The first Create opens an avatar dialog unless an avatar was already picked, and
 * the dialog's OK callback re-enters createPlayer. That second pass fills the shared Account
 * instance and sends the create request. A successful reply saves the account, runs a chain of
 * post-registration tasks and loads the Home level.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;

[Serializable]
public class Register : MonoBehaviour
{
    /// <summary>
    /// The check methods read the entered values from these SpriteText objects, not from the
    /// UITextField objects, which are only used for their lost-focus events.
    /// </summary>
    public SpriteText nickName; 
	public UITextField nickNameUITextField; 
	public UITextField password1UITextField; 
	public UITextField password2UITextField;
    public UITextField emailUITextField; 
	
	public SpriteText password, confirmPassword, email;
    public tk2dButton avatarBtn, checkBtn, createBtn;
    public tk2dBaseSprite codeSprite;
    /// <summary>
    /// Set once the avatar dialog has been opened, either by createPlayer or by changeAvatar, so
    /// the next createPlayer call sends the request instead of opening the dialog again.
    /// </summary>
    bool avatarAlreadySet = false;
    /// <summary>
    /// Stays 0 until a dialog callback stores a choice; createPlayer replaces 0 with 100 before
    /// sending.
    /// </summary>
    int avatarId;
    IdentifyCode codeManager;
	
	private Account account
	{
		get{
			return Account.instance;
		}
	}
		
	public SpriteText txtPassword1;
	public SpriteText txtPassword2;
	/// <summary>
	/// Serves both as the grey hint under the email field and as its red error label, so it is
	/// never hidden and is only recoloured and retexted.
	/// </summary>
	public SpriteText txtOptional;
	public SpriteText txtCheckName;
	
	/// <summary>
	/// Hooks each field's lost-focus event to its check, so a field is validated as soon as the
	/// user leaves it. The three error labels start hidden, while the email hint stays visible.
	/// </summary>
	public virtual void Awake()
	{
		nickNameUITextField.onLostFocusEvent += onNickNameLostFocusEvent; 
		password1UITextField.onLostFocusEvent += onPassword1LostFocusEvent;
		password2UITextField.onLostFocusEvent += onPassword2LostFocusEvent;
		emailUITextField.onLostFocusEvent += onEmailLostFocusEvent;
		
		txtPassword1.gameObject.SetActiveRecursively(false);
		txtPassword2.gameObject.SetActiveRecursively(false);
		txtCheckName.gameObject.SetActiveRecursively(false);
		
		AnalyticsReporter.reportEvent("register_show");
	}
	
	void onNickNameLostFocusEvent()
	{
		onCheckName();
	}
	
	void onPassword1LostFocusEvent()
	{
		onCheckPassword1();
	}
	
	void onPassword2LostFocusEvent()
	{
		onCheckPassword2();
	}
	
	void onEmailLostFocusEvent()
	{
		onCheckEmail();
	}
	
	//check player name
	void onCheckName()
	{
		string result = null;
		result = checkNickname();
		if(null != result)
		{
			txtCheckName.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtCheckName.Text = result;
			txtCheckName.gameObject.SetActiveRecursively(true);
		}
		else
		{            
			// The local rules passed, so the name goes to the server. checkBtn stays disabled
			// until WebCheckNicknameDelegate answers.
			account.player_name = nickName.Text;
			HTTPHelper.instance.checkPlayerName(account, WebCheckNicknameDelegate);
			checkBtn.disabled = true;
		}
	}
	
	//check password1
	void onCheckPassword1()
	{
		string result = null;
		result = checkPassword1();
		if(null != result)
		{
			txtPassword1.Text = result;
			txtPassword1.gameObject.SetActiveRecursively(true);
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
		}
		else
		{
			txtPassword1.gameObject.SetActiveRecursively(false);
		}
	}
	
	//check password2
	void onCheckPassword2()
	{
		string result = null;
		result = checkPassword2();
		if(null != result)
		{
			txtPassword2.Text = result;
			txtPassword2.gameObject.SetActiveRecursively(true);
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
		}
		else
		{
			txtPassword2.gameObject.SetActiveRecursively(false);
		}
	}
	
	//check email
	void onCheckEmail()
	{
		string result = null;
		result = checkEMail();
		if(null != result)
		{
			txtOptional.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtOptional.Text = result;
			AnalyticsReporter.reportEvent("register_create_oops_erroremail");
		}
		else
		{
			// A valid or empty email puts the grey hint text back in place of any earlier error.
			txtOptional.Color = new Color(0.1f, 0.1f, 0.1f, 1f);
			txtOptional.Text = "(Optional. For password recovery.)";
		}
	}
	
	public virtual OopsDlg createOopsDlg()
    {
        GameObject dlgPrefab = (GameObject)Instantiate(Resources.Load("OopsDlg"));
        return (OopsDlg)dlgPrefab.GetComponent("OopsDlg");
    }
	
	public virtual void onCreateButtonClick()
	{
		createPlayer();	
		AnalyticsReporter.reportEvent("register_create_clicked");
	}

    public virtual void createPlayer()
    {
		// Every field is checked here, not just up to the first failure, so one press shows all
		// the error messages at once.
		string result = null;
		result = checkNickname();
		if(null != result)
		{
			txtCheckName.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtCheckName.Text = result;
			txtCheckName.gameObject.SetActiveRecursively(true);
			AnalyticsReporter.reportEvent("register_create_oops_nicknameduplicated");
		}
		
		result = checkPassword1();
		if(null != result)
		{
			txtPassword1.Text = result;
			txtPassword1.gameObject.SetActiveRecursively(true);
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
		}
		else
		{
			txtPassword1.gameObject.SetActiveRecursively(false);
		}
		
		result = checkPassword2();
		if(null != result)
		{
			txtPassword2.Text = result;
			txtPassword2.gameObject.SetActiveRecursively(true);
			AnalyticsReporter.reportEvent("register_create_oops_errorpassword");
		}
		else
		{
			txtPassword2.gameObject.SetActiveRecursively(false);
		}
		
		result = checkEMail();
		if(null != result)
		{
			txtOptional.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtOptional.Text = result;
			AnalyticsReporter.reportEvent("register_create_oops_erroremail");
		}
		else
		{
			txtOptional.Color = new Color(0.1f, 0.1f, 0.1f, 1f);
			txtOptional.Text = "(Optional. For password recovery.)";
		}
		
		// The four checks are run again because the results above were not kept. Any failure stops
		// here, before the avatar dialog or the request.
		if(null != checkNickname() || null != checkPassword1() || null != checkPassword2() 
			|| null != checkEMail())
			return;

        if (!avatarAlreadySet)
        {
            GameObject prefab = (GameObject)Resources.Load("SelectAvatarDlg");
            SelectAvatarDlg selectDlg = (SelectAvatarDlg)((GameObject)Instantiate(prefab)).GetComponent("SelectAvatarDlg");
            // Picking an avatar only stores the id. The OK callback calls createPlayer again, and
            // because avatarAlreadySet is now true, that call takes the sending branch.
            selectDlg.onSelectCallBack = onChangeAvatarAndGoCreateCallBack;
			selectDlg.onOkCallBack = onOkCallBackAndGoCreateCallBack;
            avatarAlreadySet = true;
        }
        else
        {
			if(0 == avatarId)
			{
	            avatarId = 100;
			}
            account.player_name = nickName.Text;
            account.player_passwd = password.Text;
			if(string.Empty != email.Text)
                account.player_email = email.Text;
			else
				account.player_email = string.Empty;
			account.player_loginCode = "dayumi";
            HTTPHelper.instance.webCreatePlayer(account, avatarId.ToString(),
                    WebCreatePlayerDelegate);
            // The button stays disabled until the reply handler re-enables it for the codes it
            // handles. Codes 0 and 6 leave it disabled.
            createBtn.disabled = true;
            CommonMask.instance.playAnim();
        }
    }
	
	//nick name is duplicated or error
	string checkNickname()
	{
		// Returns null when the name is valid, or else the message to show. For example, "ab_cd"
		// fails the letters-and-digits test, "abc" passes it but is too short, and "abcd" is
		// accepted.
		if(nickName.Text==string.Empty)
		{
			return "Nickname can't be empty.";
		}		
		else if(!Regex.IsMatch(nickName.Text, @"[^0-9a-zA-Z]+"))
		{
			// Reached only when the text has no character outside 0-9, a-z and A-Z. A match of the
			// regex means at least one other character is present.
			if(nickName.Text.Length>=4 && nickName.Text.Length<=16)
			{
				return null;
			}
			else
			{
				return "Nickname must have 4 to 16 characters.";
			}			
		}
		else
		{
			return "Numbers and letters only.";
		}
	}
	
	//check password1 error
	string checkPassword1()
	{
		// Length must be 6 to 16 inclusive, so "12345" is rejected and "123456" passes.
		if(password.Text == string.Empty)
		{
	        return "Password can't be empty.";			
		}
		else
		{
			if(password.Text.Length>=6 && password.Text.Length<=16)
			{
				return null;
			}
			else
			{
				return "Password must have 6 to 16 characters.";
			}
		}
	}
	
	//check password2 error
	string checkPassword2()
	{
		if(confirmPassword.Text == string.Empty)
		{
			return "Password can't be empty.";			
		}
		else
		{
			if(confirmPassword.Text.Length>=6 && confirmPassword.Text.Length<=16)
			{
				// Equality is tested only after the length check passes. With "secret1" and
				// "secret2", the result is "Passwords don't match."
				if(password.Text != confirmPassword.Text)
				{
					return "Passwords don't match.";
				}
				else
				{
					return null;
				}
			}
			else
			{
				return "Password must have 6 to 16 characters.";
			}
		}
	}
	
	//check email error
	string checkEMail()
	{
        if (string.Empty != email.Text
            && !Regex.IsMatch(email.Text, @"^([0-9a-zA-Z]([-.\w]*[0-9a-zA-Z])*@([0-9a-zA-Z][-\w]*[0-9a-zA-Z]\.)+[a-zA-Z]{2,9})$"))
        {
            return "Enter a valid email address";
        }
		else
		{
			return null;
		}
	}
	
    public virtual void WebCreatePlayerDelegate(WebRequest req)
    {
        // The player_id and player_key fields are read into the account before the code is
        // examined, so they are written whatever the outcome.
        string code = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
        Log.Debug("REQ #" + req.seq
            + " createplayer Finished");
        Log.Debug(code);
        account.player_id =
                WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_id");
        Log.Debug(account.player_id);
        account.player_key =
                WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_key");
		
        if ("0" == code) {
			AnalyticsReporter.reportEvent("register_sever_successed");
			// The account is marked with state 3 and saved before the follow-up tasks start, so it
			// is stored even if those tasks fail.
			account.state = 3;
			account.save();
			
			Log.Debug("AfterRegisterTasks");
			Task task = new Task();
			task.name = "AfterRegisterTasks";
			task.taskCompleteDelegate = taskComplete;
			task.taskErrorDelegate = taskError;
			
			// The steps are added in this order: upload the local data, save it over the web, then
			// delete the local copy.
			task.addTask(new C1_CheckAndUploadLocalData());
			task.addTask(new WebSave());
			task.addTask(new C3_DeleteLocalData());
			
			task.start();
			
			HTTPHelper.instance.getTopFame();
		}else if ("5" == code) {
			// For this and code 43, an Oops dialog shows the text and the create button is
			// re-enabled for another try.
			AnalyticsReporter.reportEvent("register_server_faled_SIGN_FAIL");
			createOopsDlg().setText("SIGN_FAIL!!!");
			createBtn.disabled = false;
		}
		else if ("6" == code) {
			AnalyticsReporter.reportEvent("register_server_faled_nicknameduplicated");			
			txtCheckName.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtCheckName.Text = "Nickname already exists.";
			txtCheckName.gameObject.SetActiveRecursively(true);
			// The create button stays disabled here. Only a later nickname check that returns code
			// 0 re-enables it.
			createBtn.disabled = true;				
		}
		else if ("10" == code) {
			AnalyticsReporter.reportEvent("register_server_faled_emailexists");
			txtOptional.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtOptional.Text = "Email address is already used for an existing account.";
			createBtn.disabled = false;
		}
		else if ("43" == code) {
			AnalyticsReporter.reportEvent("register_server_faled_wrongcode");
			createOopsDlg().setText("Wrong Code.");
			createBtn.disabled = false;
		}
	}
	
	/// <summary>
	/// Clears both nation references before Home loads, which leaves that scene to fill them in.
	/// </summary>
	void taskComplete(Task task)
	{
		Log.Debug("AfterRegisterTasks Completed");
        Game.instance.currentNation = Game.instance.myNation = null;
		LoadingManager.LoadLevel("Home");
	}
	
	void taskError(Task task)
	{
		Log.DebugError("AfterRegisterTasks failed");
		// The account is already registered, so Home is loaded for it anyway.
		Game.instance.currentNation = Game.instance.myNation = null;
		LoadingManager.LoadLevel("Home");
	}

    public virtual void changeAvatar()
    {
        GameObject prefab = (GameObject)Resources.Load("SelectAvatarDlg");
        SelectAvatarDlg selectDlg = (SelectAvatarDlg)((GameObject)Instantiate(prefab)).GetComponent("SelectAvatarDlg");
        // When an avatar has already been chosen, the dialog opens with that choice preselected.
        if (avatarId != 0)
            selectDlg.Init(avatarId);
        selectDlg.onSelectCallBack = onChangeAvatarCallBack;
        // Because this is set even if the dialog is closed without a pick, the next createPlayer
        // sends the request with avatar 100.
        avatarAlreadySet = true;
    }

    void onChangeAvatarCallBack(int id)
    {
        avatarId = id;
		tk2dSprite sprite = (tk2dSprite)avatarBtn.gameObject.GetComponent("tk2dSprite");
        // Sprite names come from the id, so id 7 selects "avatar_7" for the displayed sprite and
        // for both the up and down button states.
        sprite.spriteId = sprite.GetSpriteIdByName("avatar_" + id);
        avatarBtn.buttonUpSprite = ("avatar_" + avatarId);
        avatarBtn.buttonDownSprite = ("avatar_" + avatarId);
        avatarBtn.UpdateSpriteIds();
    }

    void onChangeAvatarAndGoCreateCallBack(int id)
    {
        // This only stores the pick. Sending happens in the OK callback.
        avatarId = id;
    }

    void onOkCallBackAndGoCreateCallBack()
    {
        createPlayer();
    }


    #region player name
    public virtual void onCheckBtnClick()
    {
    }

    public virtual void WebCheckNicknameDelegate(WebRequest req)
    {
        string code =
            WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
        Log.Debug(code);
        // The account's player name is overwritten with the name the server returns.
        account.player_name =
            WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_name");
        Log.Debug(account.player_name);
        // Only codes 0 and 6 change the label and the create button. Any other code leaves both as
        // they were.
        if ("0" == code)
        {
			txtCheckName.Color = new Color(0.1f, 0.1f, 0.1f, 1f);
			txtCheckName.Text = "Nickname is valid";
			txtCheckName.gameObject.SetActiveRecursively(true);
			createBtn.disabled = false;
        }
        else if ("6" == code)
        {
			txtCheckName.Color = new Color(0.8f, 0.1f, 0.1f, 1f);
			txtCheckName.Text = "Nickname already exists.";
			txtCheckName.gameObject.SetActiveRecursively(true);
			createBtn.disabled = true;
        }
        // This line runs for every reply and re-enables the check button that onCheckName
        // disabled.
        checkBtn.disabled = false;
    }
    #endregion
}
