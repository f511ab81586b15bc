using System;
using System.Collections.Generic;
using UnityEngine;
using Evsarix.Facebook;

// The game's Facebook link: the session is opened and closed through the Evsarix SDK's Facebook module, the user and
// friend queries are FacebookHelper_v3's over the same device session. Outcomes reach every script that defines
// OnFacebookManagerLogin / Error / Logout (Login, InvitingDlg).
public class FacebookManager : FacebookHelper_v3, IFacebookSessionCallback
{
	private bool waitingForUser;

	public static FacebookManager getInstance()
	{
		if (!(instance is FacebookManager) || instance == null)
		{
			GameObject go = new GameObject("FacebookManager");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<FacebookManager>();
			Evsarix.Evsarix.AddCallback((FacebookManager)instance);
		}
		return (FacebookManager)instance;
	}

	public string userId { get { return Id; } }

	public bool IsLoggedIn() { return Facebook.IsLoggedIn(); }

	public new void Login() { Facebook.LoginForRead(); }

	public new void Logout()
	{
		base.Logout();
		Facebook.Logout();
	}

	public void FacebookInvite() { SendRequest(); }

	public void OnFacebookLogin(FacebookSessionException exception)
	{
		if (exception != null) tell("OnFacebookManagerError", exception);
		else waitingForUser = true;
	}

	public void OnFacebookLogout(FacebookSessionException exception) { tell("OnFacebookManagerLogout", null); }

	// A login is told once FacebookHelper_v3's query has the user's id.
	void Update()
	{
		if (waitingForUser && !string.IsNullOrEmpty(Id))
		{
			waitingForUser = false;
			tell("OnFacebookManagerLogin", Id);
		}
	}

	private void tell(string message, object arg)
	{
		if (!ReferenceEquals(this, instance)) return;
		// Every active untagged object, where the game's scripts sit.
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Untagged"))
		{
			go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
