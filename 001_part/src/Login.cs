/*
 * Runs a login screen: Start copies the saved nickname and password from the shared Account into
 * the fields, and the buttons send a password login, a Facebook-id login or a password-recovery
 * request through HTTPHelper, each with a callback in this class. Callbacks read the "code" field
 * of the XML reply; on "0" a login stores player_id and player_key in Account, sets state 3,
 * saves, clears both nation references on Game and loads the "Home" level. Other handled codes
 * open an OopsDlg with a localized message. Facebook and recovery requests spawn a loading prefab
 * that is later removed by finding its "(Clone)" name.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class Login : MonoBehaviour
{
	public SpriteText ezNickname;

	public SpriteText ezPassword;

	public SpriteText ezIdentify;

	public tk2dBaseSprite codeSprite;

	public tk2dButton loginBtn;

	public DateTime fbLoginTime;

	/// <summary>
	/// Incremented by OnFacebookManagerError; any value above zero makes the Facebook button call
	/// Login again instead of reusing an existing session.
	/// </summary>
	public int failedCount;

	public Login()
	{
		fbLoginTime = DateTime.MinValue;
	}

	public virtual void Start()
	{
		ezNickname.Text = account.player_name;
		ezPassword.Text = account.player_passwd;
	}

	public virtual void OnDestroy()
	{
	}

	private Account account
	{
		get
		{
			return Account.instance;
		}
	}

	/// <summary>
	/// Loads the "OopsDlg" resource, instantiates it and coerces each result through the Boo
	/// runtime before casting, then returns the OopsDlg component; each call makes a new dialog.
	/// </summary>
	public virtual OopsDlg createOopsDlg()
	{
		object @object = Resources.Load("OopsDlg");
		object object2 = @object;
		if (!(@object is UnityEngine.Object))
		{
			object2 = RuntimeServices.Coerce(object2, typeof(UnityEngine.Object));
		}
		object object3 = UnityEngine.Object.Instantiate((UnityEngine.Object)object2);
		object obj = object3;
		if (!(object3 is GameObject))
		{
			obj = RuntimeServices.Coerce(obj, typeof(GameObject));
		}
		GameObject gameObject = (GameObject)obj;
		return (OopsDlg)gameObject.GetComponent("OopsDlg");
	}

	public virtual void onRecoverPasswordButtonClick()
	{
		bool flag = true;
		// With flag true, this branch runs when the nickname is null or empty.
		if (flag == string.IsNullOrEmpty(ezNickname.Text))
		{
			OopsDlg oopsDlg = createOopsDlg();
			oopsDlg.setText(Localization.instance.Get("please_enter_nickname"));
		}
		else
		{
			HTTPHelper.instance.forgetPassword(ezNickname.Text, WebRecoverPasswordDelegate);
			// WebRecoverPasswordDelegate removes this prefab after the reply on every path.
			CreateLoadingPrefab();
		}
	}

	public virtual void onLoginButtonClick()
	{
		Login self = this;
		// The nickname is checked before the password, so only one dialog appears per click.
		if (string.Empty == ezNickname.text)
		{
			OopsDlg oopsDlg = createOopsDlg();
			oopsDlg.setText(Localization.instance.Get("please_enter_nickname"));
		}
		else if (string.Empty == ezPassword.text)
		{
			OopsDlg oopsDlg = createOopsDlg();
			oopsDlg.setText(Localization.instance.Get("please_enter_password"));
		}
		else
		{
			self.account.player_name = ezNickname.Text;
			self.account.player_passwd = ezPassword.Text;
			// A fixed login code is stored on the Account before the request is sent.
			self.account.player_loginCode = "zenterel";
			HTTPHelper.instance.webLogin(self.account, WebLoginDelegate);
			// The button stays disabled until WebLoginDelegate re-enables it on a failed response
			// or codes 44 and 45; on code 0 the scene changes instead.
			self.loginBtn.disabled = true;
		}
	}

	public virtual void onLoginWithFacebookButtonClick()
	{
		// For example, logged in with failedCount 1 still calls Login; a completed login comes
		// back through OnFacebookManagerLogin.
		if (!FacebookManager.getInstance().IsLoggedIn() || failedCount > 0)
		{
			FacebookManager.getInstance().Login();
		}
		else
		{
			string userId = FacebookManager.getInstance().userId;
			if (!string.IsNullOrEmpty(userId))
			{
				HTTPHelper.instance.webLoginWithFbId(userId, WebLoginWithFacebookDelegate);
			}
		}
		CreateLoadingPrefab();
	}

	public virtual void CreateLoadingPrefab()
	{
		UnityEngine.Object @object = (UnityEngine.Object)Resources.Load("gslPrefab/loadingPrefab");
		object obj = @object;
		if (!(@object is GameObject))
		{
			obj = RuntimeServices.Coerce(obj, typeof(GameObject));
		}
		GameObject original = (GameObject)obj;
		object obj2 = UnityEngine.Object.Instantiate(original);
		if (!(obj2 is GameObject))
		{
			obj2 = RuntimeServices.Coerce(obj2, typeof(GameObject));
		}
		GameObject gameObject = (GameObject)obj2;
		// Places the loading prefab at a fixed point, with z -15.
		gameObject.transform.position = new Vector3(560, 380, -15);
	}

	public virtual void FixedUpdate()
	{
	}

	public virtual void WebLoginDelegate(WebRequest req)
	{
		Login self = this;
		if (!req.www.Response.IsSuccess)
		{
			HTTPClientManager.dumpError(req);
			loginBtn.disabled = false;
		}
		else
		{
			string fieldFromXML = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
			Log.Debug(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("REQ #", req.seq), " Login finished \n"), req.www.Response.DataAsText));
			Log.Debug(fieldFromXML);
			// Code 44 means the nickname is unknown and 45 a wrong password; both re-enable the
			// button so the user can retry.
			if ("44" == fieldFromXML)
			{
				OopsDlg oopsDlg = createOopsDlg();
				oopsDlg.setText(Localization.instance.Get("nickname_doesnt_exist"));
				loginBtn.disabled = false;
			}
			else if ("45" == fieldFromXML)
			{
				OopsDlg oopsDlg = createOopsDlg();
				oopsDlg.setText(Localization.instance.Get("wrong_password"));
				loginBtn.disabled = false;
			}
			else if ("0" == fieldFromXML)
			{
				self.account.player_id = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_id");
				Log.Debug(self.account.player_id);
				self.account.player_key = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_key");
				// State is set before save so the logged-in state is persisted.
				Account.instance.state = 3;
				Account.instance.save();
				// Clears both nation references with one chained assignment before loading Home.
				Game.instance.currentNation = (Game.instance.myNation = null);
				LoadingManager.LoadLevel("Home");
			}
		}
	}

	public virtual void WebLoginWithFacebookDelegate(WebRequest req)
	{
		Login self = this;
		if (!req.www.Response.IsSuccess)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			string fieldFromXML = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
			Log.Debug(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("REQ #", req.seq), " Login finished \n"), req.www.Response.DataAsText));
			Log.Debug(fieldFromXML);
			if ("0" == fieldFromXML)
			{
				self.account.player_id = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_id");
				Log.Debug(self.account.player_id);
				self.account.player_key = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_key");
				self.account.save();
				Account.instance.state = 3;
				Account.instance.isLoginedByFb = true;
				Account.instance.save();
				Game.instance.currentNation = (Game.instance.myNation = null);
				LoadingManager.LoadLevel("Home");
			}
			else if ("44" == fieldFromXML)
			{
				// Logging out of Facebook here means the next click starts a new Facebook login
				// rather than resending the same id.
				if (FacebookManager.getInstance().IsLoggedIn())
				{
					FacebookManager.getInstance().Logout();
				}
				OopsDlg oopsDlg = createOopsDlg();
				oopsDlg.setText(Localization.instance.Get("fbid_doesnt_exist"));
			}
		}
		// Runs after every outcome, including a failed response, so the loading prefab never
		// outlives the request.
		UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
	}

	public virtual void WebRecoverPasswordDelegate(WebRequest req)
	{
		if (!req.www.Response.IsSuccess)
		{
			HTTPClientManager.dumpError(req);
		}
		else
		{
			string fieldFromXML = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
			Log.Debug(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("REQ #", req.seq), " RecoverPassword finished \n"), req.www.Response.DataAsText));
			Log.Debug(fieldFromXML);
			// The "msg" value fills the placeholder of the localized message on success.
			string fieldFromXML2 = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "msg");
			OopsDlg oopsDlg = createOopsDlg();
			// Alignment and width are set before setText so the longer recovery text wraps within
			// 700.
			oopsDlg.text.alignment = SpriteText.Alignment_Type.Left;
			oopsDlg.text.maxWidth = 700;
			if ("0" == fieldFromXML)
			{
				oopsDlg.setText(string.Format(Localization.instance.Get("newpsd_has_been_sent"), fieldFromXML2), false);
			}
			else
			{
				oopsDlg.setText(Localization.instance.Get("please_binding_email_first"));
			}
		}
		UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
	}

	public virtual void OnGUI()
	{
	}

	/// <summary>
	/// Called after a Facebook login completes; it sends the returned id the same way as the button
	/// path.
	/// </summary>
	public virtual void OnFacebookManagerLogin(string userId)
	{
		Log.Debug("OnFacebookManagerLogin called");
		HTTPHelper.instance.webLoginWithFbId(userId, WebLoginWithFacebookDelegate);
	}

	public virtual void OnFacebookManagerError(Exception e)
	{
		OopsDlg oopsDlg = createOopsDlg();
		oopsDlg.setText(Localization.instance.Get("fb_login_failed"));
		UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
		// Counts the error so the next button click forces a new Facebook login.
		failedCount++;
	}

	public virtual void OnFacebookManagerGetFriends(System.Collections.Generic.List<string> friendList)
	{
		Log.Debug("OnFacebookManagerGetFriends called");
	}

	public virtual void OnFacebookManagerLogout()
	{
	}

	public virtual void OnFacebookManagerLoginCancel()
	{
		Log.Debug("OnFacebookManagerLoginCancel called");
		// Only the loading prefab is removed; no dialog is shown on cancel.
		UnityEngine.Object.DestroyObject(GameObject.Find("loadingPrefab(Clone)"));
	}
}
