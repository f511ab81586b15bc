/*
 * Builds and sends the game's server calls and handles their replies. Each public method fills a
 * string dictionary with the current player's id and call-specific fields, builds a WebRequest for
 * a "General/..." path, sets the callback that will get the finished request, and submits it
 * through HTTPClientManager. The private callbacks check the request's error, parse the XML reply
 * with WebUtils, and pass the result on in one of four ways: raising this class's events, merging
 * players into SocialManager, changing occupiers on Game's nations, or posting NotificationCenter
 * messages. Some flows chain, so one callback issues the next request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds no request state of its own; each call builds a new dictionary and WebRequest, and results
/// come back only through the callbacks, the events below and the shared game singletons.
/// </summary>
public class HTTPHelper {

	/// <summary>
	/// Signature for events that carry no data, such as the auto-occupy prompt and the friend-list
	/// refresh.
	/// </summary>
	public delegate void httpDelegate ();
    /// <summary>
    /// Signature for events that carry players as a plain System.Array; the ranking and find
    /// callbacks pass a Player[] built with List.ToArray.
    /// </summary>
    public delegate void httpArrayDelegate(System.Array list);
    /// <summary>
    /// Signature for the daily-reward event: the bool is the bonus flag and the int is the
    /// "continuous" count from the reply.
    /// </summary>
    public delegate void httpDailyRewardDelegate(bool b, int i);

	/// <summary>
	/// Raised by getFriendsListCallback after the friend list from General/load has been merged
	/// into SocialManager.
	/// </summary>
	public event httpDelegate CheckFbFriendsCompleteEvent;
    /// <summary>
    /// Raised by getRankingListDelegate with every player parsed from the reply, the current player
    /// included.
    /// </summary>
    public event httpArrayDelegate GetRankingListCompleteEvent;
    /// <summary>
    /// Raised by getFindResultDelegate with the matching players, leaving out the current player's
    /// own id.
    /// </summary>
    public event httpArrayDelegate GetFindResultCompleteEvent;
    /// <summary>
    /// Raised by queryAutoOccupyDelegate only when the reply's shouldBeOccupied attribute is
    /// exactly "1".
    /// </summary>
    public event httpDelegate QueryAutoOccupyEvent;
    /// <summary>
    /// Raised by queryDailyRewarsDelegate only when haveBonus is exactly "true", so its bool
    /// argument is always true.
    /// </summary>
    public event httpDailyRewardDelegate QueryDailyRewardsEvent;

    /// <summary>
    /// Backing field for the shared instance; it stays null until instance is first read.
    /// </summary>
    private static HTTPHelper _instance = null;
    /// <summary>
    /// Creates the instance on first access and then returns that same object. The constructor is
    /// public, so a separately built HTTPHelper would have its own event subscribers and would not
    /// see replies to requests sent through this one.
    /// </summary>
    public static HTTPHelper instance {
		get {
			if (_instance == null) {
				_instance = new HTTPHelper ();
			}
			return _instance;
		}
	}

    public HTTPHelper ()
	{
	}

    /// <summary>
    /// Sends the nickname to General/forgetPassword. The caller's delegate receives the finished
    /// request and must check its error itself, because no handler in this class runs for it.
    /// </summary>
    public void forgetPassword(string nickname, WebRequest.WebRequestFinishedDelegate callbackDelegate)
    {
        // The analytics event is reported before the request is built, so it is counted even if
        // sending fails.
        AnalyticsReporter.reportEvent("recover_password");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("name", nickname);
        WebRequest webRequest = WebRequest.GenerateRequest("General/forgetPasswd", parameters);
        webRequest.finishedDelegate = callbackDelegate;
        Log.Debug("befor commit");
        // This is the only call here that passes a second argument to commitRequest.
        HTTPClientManager.instance.commitRequest(webRequest, true);
        Log.Debug("end commit");
    }

    /// <summary>
    /// Sends a friend invite, then at once records the player in SocialManager with the state
    /// "pending", without waiting for the server's answer.
    /// </summary>
    public void inviteFriend(Player player)
    {
        AnalyticsReporter.reportEvent("social_inviteFriend");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("friend_id", player.id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/inviteFriend",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
        // Runs right after commitRequest and does not depend on the reply, so a failed invite
        // still leaves the local "pending" entry in place.
        SocialManager.instance.Add(player, "pending");
    }

    /// <summary>
    /// Asks the server to confirm a friendship between the current player and player.id.
    /// testDelegate only logs errors, so no local friend state changes here.
    /// </summary>
    public void confirmFriend(Player player)
    {
        AnalyticsReporter.reportEvent("confirmFriend");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("friend_id", player.id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/confirmFriend", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);

    }

    /// <summary>
    /// Same shape as confirmFriend, posted to General/rejectFriend; local friend state changes only
    /// if some other code updates it.
    /// </summary>
    public void rejectFriend(Player player)
    {
        AnalyticsReporter.reportEvent("rejectFriend");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("friend_id", player.id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/rejectFriend",parameters );
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);

    }

    /// <summary>
    /// Posts the current player and player.id to General/removeFriend; the reply is only checked
    /// for errors.
    /// </summary>
    public void removeFriend(Player player)
    {
        AnalyticsReporter.reportEvent("removeFriend");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("friend_id", player.id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/removeFriend", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Loots the given player, who is named by guid rather than id; lootDelegate handles the reply.
    /// </summary>
    public void loot(Player player)
    {
        AnalyticsReporter.reportEvent("loot");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("guid", player.guid);
        WebRequest webRequest = WebRequest.GenerateRequest("General/loot",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(lootDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);

    }


    /// <summary>
    /// Reports a revenge fight against ac.enemy. The result is one letter: isWin true sends "W" and
    /// false sends "L".
    /// </summary>
    public void submitRevenge(AttackContext ac)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("victim_id", ac.enemy.id);
        parameters.Add("result", ac.isWin ? "W" : "L");
        WebRequest webRequest = WebRequest.GenerateRequest("General/submitRevenge", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Same fields as submitRevenge but posted to General/submitPvP; only errors are handled on
    /// return.
    /// </summary>
    public void submitPvP(AttackContext ac)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("victim_id", ac.enemy.id);
        parameters.Add("result", ac.isWin ? "W" : "L");
        WebRequest webRequest = WebRequest.GenerateRequest("General/submitPvP", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

     /// <summary>
     /// Reports an occupy attack on ac.landOwner, sending the bonus sum as "tax" and the attacked
     /// cell's x and y. submitOccupyDelegate then places the current player's owner on that cell in
     /// the current nation.
     /// </summary>
     public void submitOccupy(AttackContext ac)
     {
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("player_id",Account.instance.player_id);
        parameters.Add("victim_id", ac.landOwner.id);
        // The numbers are turned into strings with ToString, as every dictionary value must be a
        // string.
        parameters.Add("tax", ac.bonusSum.ToString());
        parameters.Add("x", ac.attackedCord.x.ToString());
        parameters.Add("y", ac.attackedCord.y.ToString());
        parameters.Add("result", ac.isWin ? "W" : "L");
        WebRequest webRequest = WebRequest.GenerateRequest("General/submitOccupy",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(submitOccupyDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
	}

    /// <summary>
    /// Reports an attempt to take back a land from ac.enemy. Both guid and id are sent, and
    /// recaptureCallback removes the returned player from the player's own occupiers.
    /// </summary>
    public void submitRecapture(AttackContext ac)
    {
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("player_id",Account.instance.player_id);
        parameters.Add("guid", ac.enemy.guid);
		parameters.Add("victim_id",ac.enemy.id);
		parameters.Add("result",ac.isWin?"W":"L");
		WebRequest webRequest = WebRequest.GenerateRequest("General/submitRecapture",parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.recaptureCallback);
		HTTPClientManager.instance.commitRequest(webRequest);
	}

    /// <summary>
    /// Claims a friend bonus. The xp value comes from Global.EXPLOIT and the coin value is always
    /// the literal "50", whatever the friend.
    /// </summary>
    public void submitFriendBonus(Player friend)
    {
		if(friend == null) {
			Log.DebugError("friend is null");
		}
		if(Account.instance == null) {
			Log.DebugError("Account.instance is null");
		}
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("player_id",Account.instance.player_id);
        parameters.Add("friend_id", friend.id);
        // friend.elite is passed as it stands, so it must already be a string for this Add to
        // compile.
        parameters.Add("elite", friend.elite);
        parameters.Add("xp", Global.EXPLOIT.ToString());
        parameters.Add("coin", "50");
        WebRequest webRequest = WebRequest.GenerateRequest("General/friendBonus",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
	}

    /// <summary>
    /// Saves one building's placement and level. Each value is turned into a string by joining it
    /// to an empty string, so for example s_x of 12 is sent as "12".
    /// </summary>
    public void submitModifyBuiliding(Building b)
    {
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("player_id",Account.instance.player_id);
		parameters.Add("building_id",b.uid);
		parameters.Add("x",""+b.s_x);
		parameters.Add("y",""+b.s_y);
		// s_flip is sent in the same way, so a bool would go out as "True" or "False".
		parameters.Add("f",""+b.s_flip);
		parameters.Add("level",""+b.s_lv);
		WebRequest webRequest = WebRequest.GenerateRequest("General/modifyBuilding",parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
		HTTPClientManager.instance.commitRequest(webRequest);
	}

    /// <summary>
    /// Only the building's uid is sent; the server finds the building from player_id and
    /// building_id.
    /// </summary>
    public void submitDestroyBuiliding(Building b)
    {
		Dictionary<string,string> parameters = new Dictionary<string,string>();
		parameters.Add("player_id",Account.instance.player_id);
		parameters.Add("building_id",b.uid);
		WebRequest webRequest = WebRequest.GenerateRequest("General/destroyBuilding",parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
		HTTPClientManager.instance.commitRequest(webRequest);
	}



    

    /// <summary>
    /// Shortest overload; it passes testDelegate so that errors are still logged.
    /// </summary>
    public void submitCheckNeutral()
    {
        submitCheckNeutral(new WebRequest.WebRequestFinishedDelegate(this.testDelegate));
    }

    /// <summary>
    /// Fills in the current player's id and then defers to the full overload.
    /// </summary>
    public void submitCheckNeutral(WebRequest.WebRequestFinishedDelegate checkCallback)
    {
        submitCheckNeutral(Account.instance.player_id, checkCallback);
    }

    /// <summary>
    /// Full overload: it asks General/checkNeutral about the given player id.
    /// </summary>
    public void submitCheckNeutral(string pId, WebRequest.WebRequestFinishedDelegate checkCallback)
    {
        // Outside the home view it returns before building any request, so the callback is never
        // called; callers can't count on a reply.
        if (!Game.instance.atHome())
        {
            return;
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", pId);
        WebRequest webRequest = WebRequest.GenerateRequest("General/checkNeutral", parameters);
        webRequest.finishedDelegate = checkCallback;
        HTTPClientManager.instance.commitRequest(webRequest);
    }

	/// <summary>
	/// Sets the neutral flag on the server and only logs errors from the reply.
	/// </summary>
	public void submitChangeNeutral (bool neutral)
	{
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_id", Account.instance.player_id);
		// bool.ToString gives "True" or "False", so ToLower makes the value "true" or "false".
		parameters.Add ("neutral", neutral.ToString ().ToLower ());
		WebRequest webRequest = WebRequest.GenerateRequest ("General/changeNeutral", parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate (this.testDelegate);
		HTTPClientManager.instance.commitRequest (webRequest);
	}

    /// <summary>
    /// Records a visit to player while neutral, using player.id as friend_id; the reply is only
    /// checked for errors.
    /// </summary>
    public void submitVisitNeutral(Player player)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("friend_id", player.id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/visitNeutral",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }




	/// <summary>
	/// Logs in with name, password and login code. The caller's delegate handles the reply and no
	/// state in this class changes.
	/// </summary>
	public void webLogin (Account account, WebRequest.WebRequestFinishedDelegate WebLoginDelegate)
	{
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_name", account.player_name);
        parameters.Add("player_passwd", account.player_passwd);
        parameters.Add("player_code", account.player_loginCode);
		WebRequest webRequest = WebRequest.GenerateRequest ("General/login", parameters);
		webRequest.finishedDelegate = WebLoginDelegate;
        // canAnonymous is set to true here, as on every call in this class that runs before or
        // around login and account editing.
        webRequest.canAnonymous = true;
		HTTPClientManager.instance.commitRequest (webRequest);

	}

    /// <summary>
    /// Logs in with only a Facebook id under "fid"; the reply goes straight to the caller's
    /// delegate.
    /// </summary>
    public void webLoginWithFbId(string fbid, WebRequest.WebRequestFinishedDelegate WebLoginWithFacebookDelegate)
    {
        Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("fid", fbid);
		WebRequest webRequest = WebRequest.GenerateRequest ("General/loginWithFb", parameters);
        webRequest.finishedDelegate = WebLoginWithFacebookDelegate;
        webRequest.canAnonymous = true;
		HTTPClientManager.instance.commitRequest (webRequest);
    }

	/// <summary>
	/// Registers a new player with avatar and email. It first derives a device key and stores it in
	/// account.player_key, so that later calls such as checkPlayerName send the same value.
	/// </summary>
	public void webCreatePlayer (Account account, string avatarID, WebRequest.WebRequestFinishedDelegate WebCreatePlayerDelegate)
	{
		string eudid;
		// The key is the MD5 of Unity's device identifier, so the same device always produces the
		// same eudid.
		eudid = WebUtils.md5 (SystemInfo.deviceUniqueIdentifier);
		account.player_key = eudid;

		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_name", account.player_name);
        parameters.Add("aid", avatarID);
		parameters.Add ("player_passwd", account.player_passwd);
        parameters.Add("eudid", eudid);
        parameters.Add("player_email", account.player_email);
        parameters.Add("player_code", account.player_loginCode);
		
		WebRequest webRequest = WebRequest.GenerateRequest ("General/createPlayer", parameters);
        webRequest.canAnonymous = true;
        webRequest.finishedDelegate = WebCreatePlayerDelegate;
		HTTPClientManager.instance.commitRequest (webRequest);
	}

    /// <summary>
    /// Same as webCreatePlayer but sent to General/createPlayer2, without the avatar id or email;
    /// it also sets account.player_key.
    /// </summary>
    public void webCreatePlayer2(Account account, WebRequest.WebRequestFinishedDelegate WebCreatePlayerDelegate)
    {
        string eudid;
        eudid = WebUtils.md5(SystemInfo.deviceUniqueIdentifier);
        account.player_key = eudid;

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_name", account.player_name);
        parameters.Add("player_passwd", account.player_passwd);
        parameters.Add("eudid", eudid);
        parameters.Add("player_code", account.player_loginCode);

        WebRequest webRequest = WebRequest.GenerateRequest("General/createPlayer2", parameters);
        webRequest.canAnonymous = true;
        webRequest.finishedDelegate = WebCreatePlayerDelegate;
        HTTPClientManager.instance.commitRequest(webRequest);
    }

	/// <summary>
	/// Checks whether a name is free. It sends whatever account.player_key holds at the time and
	/// does not compute it, so the key is only set if webCreatePlayer or webCreatePlayer2 has
	/// already run on this account.
	/// </summary>
	public void checkPlayerName (Account account, WebRequest.WebRequestFinishedDelegate WebCheckNicknameDelegate)
	{
		string eudid = account.player_key; 
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_name", account.player_name);
		parameters.Add ("eudid", eudid);
	
		WebRequest webRequest = WebRequest.GenerateRequest ("General/checkPlayerName", parameters);
        webRequest.canAnonymous = true;
        webRequest.finishedDelegate = WebCheckNicknameDelegate;		
		HTTPClientManager.instance.commitRequest (webRequest);
	}

    /// <summary>
    /// Renames the given player id. Unlike most calls here, the id comes from the caller and not
    /// from Account.instance.
    /// </summary>
    public void changeName(string player_id, string player_name, WebRequest.WebRequestFinishedDelegate changeNicknameDelegate)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("player_id", player_id);
		parameters.Add ("name", player_name);
		WebRequest webRequest = WebRequest.GenerateRequest ("General/changeName", parameters);
		webRequest.canAnonymous = true;
		webRequest.finishedDelegate = changeNicknameDelegate;
		HTTPClientManager.instance.commitRequest (webRequest);
	}


    /// <summary>
    /// Sends the old password and the new one twice as op, np and np2; the two copies of the new
    /// password are not compared before sending.
    /// </summary>
    public void changePassword(string player_id, string oldpasswd, string newpasswd, string newpasswd_dup, WebRequest.WebRequestFinishedDelegate ChangePassword)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", player_id);
        parameters.Add("op", oldpasswd);
        parameters.Add("np", newpasswd);
        parameters.Add("np2", newpasswd_dup);
        WebRequest webRequest = WebRequest.GenerateRequest("General/changePassword", parameters);
        webRequest.canAnonymous = true;
        webRequest.finishedDelegate = ChangePassword;
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Updates the email for the given player id; the reply goes straight to the caller's delegate.
    /// </summary>
    public void changeEmail(string player_id, string email, WebRequest.WebRequestFinishedDelegate ChangeEmail)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", player_id);
        parameters.Add("email", email);
        WebRequest webRequest = WebRequest.GenerateRequest("General/changeEmail", parameters);
        webRequest.canAnonymous = true;
        webRequest.finishedDelegate = ChangeEmail;
        HTTPClientManager.instance.commitRequest(webRequest);
    }

	/// <summary>
	/// Changes the current player's avatar; the int id is sent as its decimal string.
	/// </summary>
	public void changeAvatar (int avatarID)
	{
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_id", Account.instance.player_id);
		parameters.Add ("aid", avatarID.ToString ());
		WebRequest webRequest = WebRequest.GenerateRequest ("General/changeAvatar", parameters);
		// canAnonymous is set to false explicitly here, while the account calls above it set it to
		// true.
		webRequest.canAnonymous = false;
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate (this.testDelegate);
		HTTPClientManager.instance.commitRequest (webRequest);
	}

    /// <summary>
    /// Asks whether a daily bonus is waiting; subscribers to QueryDailyRewardsEvent hear about it
    /// through queryDailyRewarsDelegate.
    /// </summary>
    public void queryDailyBonus()
    {
        Log.Debug("--------queryDailyBonus-------start---------------");
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/queryDailyBonus",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.queryDailyRewarsDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);

    } 

    /// <summary>
    /// Claims the daily bonus. Nothing here checks that queryDailyBonus reported one first, and the
    /// reply is only checked for errors.
    /// </summary>
    public void commitDailyBonus()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/commitDailyBonus",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.testDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Reads the daily-bonus reply from the "data" element's haveBonus and continuous attributes.
    /// On a network error it logs and returns without raising the event.
    /// </summary>
    private void queryDailyRewarsDelegate(WebRequest req)
    {
        if (req.www.error != null) {
            HTTPClientManager.dumpError(req);
            return;
        }

        XmlDocument xml_doc = WebUtils.parseDoc(req.www.text); //message
        if (xml_doc == null) {
            Log.Debug("no return data");
        }
        
        XmlElement xml_data = WebUtils.getTagFromElement(xml_doc.DocumentElement, "data");
        if (xml_data == null) {
            Log.Debug("no dailyRewards data");
        }

        string haveBonus = xml_data.GetAttribute("haveBonus");
        // continuous must be an integer string. GetAttribute returns an empty string for a missing
        // attribute, and int.Parse throws on empty or non-numeric text, so the event would not be
        // raised.
        int continuous = int.Parse(xml_data.GetAttribute("continuous"));
        Log.Debug("queryDailyRewarsDelegate " + haveBonus + "    day = " + continuous);

        // The test is a case-sensitive string compare, so "true" fires the event while "True" or
        // "1" do not. With haveBonus "true" and continuous "3", subscribers get (true, 3).
        if (QueryDailyRewardsEvent != null && haveBonus == "true") 
        {
            QueryDailyRewardsEvent(true, continuous);
        }
    }

	/// <summary>
	/// Requests the building list, but the reply goes to testDelegate, so only errors are seen and
	/// the list itself is not read.
	/// </summary>
	public void testlistBuiliding ()
	{
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_id", Account.instance.player_id);
		WebRequest webRequest = WebRequest.GenerateRequest ("General/listBuilding", parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate (this.testDelegate);
		HTTPClientManager.instance.commitRequest (webRequest);
	}	

    /// <summary>
    /// First step of a chain: it sends the Facebook id list to General/createFBFriends.
    /// getFbFriendsDelegate then calls getFriendList, and getFriendsListCallback merges the result
    /// and raises CheckFbFriendsCompleteEvent.
    /// </summary>
    public void addFBFriends(string fbid_list)
    {
        Log.Debug(Account.instance.player_id + " friend " + fbid_list);
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("fbid_list", fbid_list);
        WebRequest webRequest = WebRequest.GenerateRequest("General/createFBFriends", parameters);
        // The chain goes on only after a reply with no error; on an error the friend list is not
        // reloaded.
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate (this.getFbFriendsDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Links a Facebook id to the player who owns the home nation; the caller's delegate handles
    /// the reply.
    /// </summary>
    public void fbConnect(string fbid, WebRequest.WebRequestFinishedDelegate callback)
    {
        // If the id matches the one already stored in the nation's mission group, no request is
        // sent and the callback never runs.
        if (fbid == Game.instance.myNation.s_missionGroup.fbid)
        {
            return;
        }
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // The player id comes from myNation.s_owner rather than Account.instance, unlike the other
        // calls here.
        parameters.Add("player_id", Game.instance.myNation.s_owner.id);
        parameters.Add("fbid", fbid);
        WebRequest webRequest = WebRequest.GenerateRequest("General/fbconnect", parameters);
        webRequest.finishedDelegate = callback;
        HTTPClientManager.instance.commitRequest(webRequest);
    }





    /// <summary>
    /// Loads the ranking; the players arrive through GetRankingListCompleteEvent as an array.
    /// </summary>
    public void getRankingList()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/rank", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.getRankingListDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Searches players by name; the matches arrive through GetFindResultCompleteEvent, without the
    /// current player.
    /// </summary>
    public void getFindResult(string name)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("name", name);
        WebRequest webRequest = WebRequest.GenerateRequest("General/find", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.getFindResultDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }




    /// <summary>
    /// Raised by getTopFameDelegate with a List of players rather than an array, minus the current
    /// player.
    /// </summary>
    public event httpListDelegate GetTopFameCompleteEvent;
	/// <summary>
	/// Takes a typed List, where the ranking and find events use System.Array.
	/// </summary>
	public delegate void httpListDelegate (List<Player> list);
	public void getTopFame ()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("player_id", Account.instance.player_id);
		WebRequest webRequest = WebRequest.GenerateRequest ("General/topfame", parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate (this.getTopFameDelegate);
		HTTPClientManager.instance.commitRequest (webRequest);
	}
	

    /// <summary>
    /// Loads friends through the general load endpoint with type "FRIENDS"; getFriendsListCallback
    /// merges them into SocialManager.
    /// </summary>
    public void getFriendList()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("type", "FRIENDS");
        WebRequest webRequest = WebRequest.GenerateRequest("General/load", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(getFriendsListCallback);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Asks whether the current player is banned; checkBanDelegate shows a dialog only when the
    /// reply says so.
    /// </summary>
    public void getIsBan()
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        WebRequest webRequest = WebRequest.GenerateRequest("General/checkBan", parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(checkBanDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }




    /// <summary>
    /// Parses the ranking reply: the "code" element is only logged, and every "player" element
    /// under "msg" becomes a Player, with no filtering.
    /// </summary>
    private void getRankingListDelegate(WebRequest req)
    {
        List<Player> playerList = new List<Player>();

        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text); //message
            if (xml_doc == null)
            {
                Log.Debug("no return data");
            }

            XmlElement xml_returnmessage = WebUtils.getTagFromElement(xml_doc.DocumentElement, "code");
            if (xml_returnmessage == null)
            {
                Log.Debug("no code");
            }
            Log.Debug("code=" + xml_returnmessage.InnerText);

            XmlElement xml_message = WebUtils.getTagFromElement(xml_doc.DocumentElement, "msg");
            if (xml_message == null)
            {
                Log.Debug("no msg");
            }
            // GetElementsByTagName searches all descendants of msg, not only its direct children,
            // so any nested "player" element is counted too.
            XmlNodeList playerNodeList = xml_message.GetElementsByTagName("player");
            foreach (XmlElement xml_player in playerNodeList)
            {
                Player p = new Player(xml_player);
                if (p != null)
                {
                    playerList.Add(p);
                }
            }
            // On a network error no event is raised, so subscribers get nothing at all rather than
            // an empty array.
            if (GetRankingListCompleteEvent != null)
            {
                GetRankingListCompleteEvent(playerList.ToArray());
            }

        }
    }

    /// <summary>
    /// Same parsing as getRankingListDelegate, except that the current player is dropped from the
    /// results.
    /// </summary>
    private void getFindResultDelegate(WebRequest req)
    {

        List<Player> playerList = new List<Player>();

        if (req.www.error != null) {
            HTTPClientManager.dumpError(req);
        } else {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text); //message
            if (xml_doc == null) {
                Log.Debug("no return data");
            }

            XmlElement xml_returnmessage = WebUtils.getTagFromElement(xml_doc.DocumentElement, "code");
            if (xml_returnmessage == null) {
                Log.Debug("no code");
            }
            Log.Debug("code=" + xml_returnmessage.InnerText);

            XmlElement xml_message = WebUtils.getTagFromElement(xml_doc.DocumentElement, "msg");
            if (xml_message == null) {
                Log.Debug("no msg");
            }
            XmlNodeList playerNodeList = xml_message.GetElementsByTagName("player");
            foreach (XmlElement xml_player in playerNodeList) {
                Player p = new Player(xml_player);
                // Results equal to Account.instance.player_id are skipped so that a search never
                // lists the player who made it.
                if (p != null && p.id != Account.instance.player_id) {
                    playerList.Add(p);
                }
            }
            if (GetFindResultCompleteEvent != null) {
                GetFindResultCompleteEvent(playerList.ToArray());
            }

        }
    }

    /// <summary>
    /// Same parsing as getFindResultDelegate, except that the result is passed to
    /// GetTopFameCompleteEvent as a List.
    /// </summary>
    private void getTopFameDelegate(WebRequest req)
	{
		List<Player> playerList = new List<Player> ();
		
		if (req.www.error != null) {
			HTTPClientManager.dumpError (req);
		}
		else {
			XmlDocument xml_doc = WebUtils.parseDoc (req.www.text);//message
			if (xml_doc == null) {
				Log.Debug ("no return data");
			}
			
			XmlElement xml_returnmessage = WebUtils.getTagFromElement (xml_doc.DocumentElement, "code");
			if (xml_returnmessage == null) {
				Log.Debug ("no code");
			}
			Log.Debug ("code=" + xml_returnmessage.InnerText);

			XmlElement xml_message = WebUtils.getTagFromElement (xml_doc.DocumentElement, "msg");
			if (xml_message == null) {
				Log.Debug ("no msg");
			}
			XmlNodeList playerNodeList = xml_message.GetElementsByTagName ("player");
			foreach (XmlElement xml_player in playerNodeList) {
				Player p = new Player (xml_player);
				// The current player is left out of the top-fame list, as in the search results.
				if (p != null && p.id!=Account.instance.player_id) {
					playerList.Add (p);
				}
			}
			// Raised only for a reply with no network error; an empty list means the reply held no
			// other players.
			if(GetTopFameCompleteEvent!=null){
				GetTopFameCompleteEvent(playerList);
			}
			
		}
	}

    /// <summary>
    /// Handles the createFBFriends reply by logging the raw XML and then reloading the friend list,
    /// which makes the two calls run in order.
    /// </summary>
    private void getFbFriendsDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text);
            Log.Debug("***  " + xml_doc.InnerXml);

            // This issues a new request; the final result comes later in getFriendsListCallback,
            // not here.
            getFriendList();
        }
    }

    /// <summary>
    /// Merges each friend from data/friends into SocialManager, then tells listeners through the
    /// event and through the "refreshFriendScroll" notification.
    /// </summary>
    private void getFriendsListCallback(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text);//message
            XmlElement xml_data = WebUtils.getTagFromElement(xml_doc.DocumentElement, "data");

            XmlElement xml_friends = WebUtils.getTagFromElement(xml_data, "friends");
            if(xml_friends != null) {
                
                XmlNodeList friendsList = xml_friends.ChildNodes;
                // The foreach casts each child of the friends element to XmlElement, so every
                // child must be an element.
                foreach(XmlElement xml_friend in friendsList) {
                    Player player = new Player(xml_friend);
                    // Friendship state comes from each element's "state" attribute; a missing
                    // attribute gives an empty string.
                    player.stateFriend = xml_friend.GetAttribute("state");
                    // The false argument is passed for friends, while the attack and loot
                    // callbacks pass true.
                    SocialManager.instance.mergeFromOccupyAndOccupied(player, false);
                }
            }
          
            // The event and the notification fire even when there is no friends element, so
            // listeners refresh after every reply that has no network error.
            if (CheckFbFriendsCompleteEvent != null) 
            {
                CheckFbFriendsCompleteEvent();
            }

            NotificationCenter.DefaultCenter.PostNotification(null, "refreshFriendScroll");
        }
    }

    /// <summary>
    /// Handles the recapture reply: it marks the returned player's statePvp as "nothing", merges
    /// them into SocialManager and removes them from the home nation's occupiers.
    /// </summary>
    private void recaptureCallback(WebRequest req)
    {
        Player p = null;
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text);//message
            if (xml_doc == null)
            {
                Log.Debug("no return data");
            }

            XmlElement xml_returnmessage = WebUtils.getTagFromElement(xml_doc.DocumentElement, "code");
            if (xml_returnmessage == null)
            {
                Log.Debug("no code");
            }
            Log.Debug("code=" + xml_returnmessage.InnerText);

            XmlElement xml_message = WebUtils.getTagFromElement(xml_doc.DocumentElement, "msg");
            if (xml_message == null)
            {
                Log.Debug("no msg");
            }
            XmlElement xml_player = WebUtils.getTagFromElement(xml_message, "player");
            if (xml_player == null)
            {
                Log.Debug("no player");

            }
            else
            {
                p = new Player(xml_player);
                // The state is set locally to "nothing" rather than read from the reply, as the
                // other attack callbacks do.
                p.statePvp = "nothing";
                Log.Debug("after loot player=" + p);

                SocialManager.instance.mergeFromOccupyAndOccupied(p, true);
            }


        }
        // p is still null after a network error or a reply with no player element, so in those
        // cases no occupier is removed.
        if (p == null)
            return;
        // RemoveOccupier is called only after SocialManager has the updated player.
        Game.instance.myNation.RemoveOccupier(p);
    }

    /// <summary>
    /// Handles the occupy reply by merging the victim into SocialManager and then adding the
    /// current player's owner as an occupier of the nation now being viewed.
    /// </summary>
    private void submitOccupyDelegate(WebRequest req)
    {
		
		
		if (req.www.error != null) {
			HTTPClientManager.dumpError (req);
		}
		else {
			XmlDocument xml_doc = WebUtils.parseDoc (req.www.text);//message
			if (xml_doc == null) {
				Log.Debug ("no return data");
			}
			
			XmlElement xml_returnmessage = WebUtils.getTagFromElement (xml_doc.DocumentElement, "code");
			if (xml_returnmessage == null) {
				Log.Debug ("no code");
			}
			Log.Debug ("code=" + xml_returnmessage.InnerText);
			
			XmlElement xml_message = WebUtils.getTagFromElement (xml_doc.DocumentElement, "msg");
			if (xml_message == null) {
				Log.Debug ("no msg");
			}
			XmlElement xml_player = WebUtils.getTagFromElement (xml_message, "player");
			if (xml_player == null) {
				Log.Debug ("no player");

			}
			else {
				Player p = new Player (xml_player);
				// Unlike recaptureCallback, statePvp is taken from the reply's "state" attribute.
				p.statePvp = xml_player.GetAttribute ("state");
				Log.Debug ("after loot player=" + p);

				SocialManager.instance.mergeFromOccupyAndOccupied (p, true);
                // mo refers to the home nation's s_owner object itself, so setting pos below moves
                // that shared owner to the returned position and is not a separate copy.
                Player mo = Game.instance.myNation.s_owner;
                mo.pos = p.pos;
				// The occupier goes into currentNation, the one being attacked, and not into
				// myNation.
				Game.instance.currentNation.AddOccupier (mo);
			}
			

		}
		
	}


    /// <summary>
    /// Handles the loot reply: it merges the looted player and posts "LootCallback" with the
    /// player's tax so that other code can show the result.
    /// </summary>
    private void lootDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text);//message
            if (xml_doc == null)
            {
                Log.Debug("no return data");
            }

            XmlElement xml_returnmessage = WebUtils.getTagFromElement(xml_doc.DocumentElement, "code");
            if (xml_returnmessage == null)
            {
                Log.Debug("no code");
            }
            Log.Debug("code=" + xml_returnmessage.InnerText);

            XmlElement xml_message = WebUtils.getTagFromElement(xml_doc.DocumentElement, "msg");
            if (xml_message == null)
            {
                Log.Debug("no msg");
            }
            XmlElement xml_player = WebUtils.getTagFromElement(xml_message, "player");
            if (xml_player == null)
            {
                Log.Debug("no player");

            }
            else
            {
                Player p = new Player(xml_player);
                p.statePvp = xml_player.GetAttribute("state");
                Log.Debug("after loot player=" + p);

                SocialManager.instance.mergeFromOccupyAndOccupied(p, true);
                // Listeners read the amount from the "tax" key of the Hashtable passed with the
                // notification.
                Hashtable eventArgs = new Hashtable();
                eventArgs.Add("tax", p.tax);
                NotificationCenter.DefaultCenter.PostNotification(null, "LootCallback",eventArgs);
            }


        }
    }

	/// <summary>
	/// Handles the ban check. Any code other than "0" is logged and ignored; a "msg" text of
	/// exactly "1" opens the common dialog.
	/// </summary>
	private void checkBanDelegate(WebRequest req)
	{
		if (req.www.error != null) {
			HTTPClientManager.dumpError (req);
		} else {
			XmlDocument xml_doc = WebUtils.parseDoc (req.www.text);
			XmlElement xml_returnmessage = WebUtils.getTagFromElement (xml_doc.DocumentElement, "code");
			// The code is compared as text, so only "0" counts as success.
			if (xml_returnmessage.InnerText != "0") {
				Log.Debug ("error,code=" + xml_returnmessage.InnerText);
				return;
			}

			XmlElement xml_message = WebUtils.getTagFromElement (xml_doc.DocumentElement, "msg");
			// Any other msg value, including "0" or empty, leaves the player alone without a
			// message.
			if (xml_message.InnerText == "1") {
				Hashtable ht = new Hashtable ();
				ht.Add ("title", Localization.instance.Get ("OOPS"));
                ht.Add("msg", Localization.instance.Get("BAN_TEXT"));
                ht.Add("npc", "tp0002");
                ht.Add("buttons", 1);
				// The dialog's button calls backTitle on the scene object named appRootNode, so
				// that object must exist when this reply arrives.
				GameObject msg_root = GameObject.Find ("appRootNode");
				ht.Add ("listener", msg_root.transform);
				ht.Add ("function", "backTitle");
				NotificationCenter.DefaultCenter.PostNotification (null, "ShowCommonDlg", ht);
			}
		}
	}

    /// <summary>
    /// Shared callback for calls whose reply needs no handling; it only passes network errors to
    /// HTTPClientManager.dumpError.
    /// </summary>
    private void testDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
        }
    }

	/// <summary>
	/// Asks whether the player should be occupied automatically; subscribers to
	/// QueryAutoOccupyEvent decide what happens next.
	/// </summary>
	public void queryAutoOccupy ()
	{
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("player_id", Account.instance.player_id);
		WebRequest webRequest = WebRequest.GenerateRequest ("General/queryAutoOccupy", parameters);
		webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate (this.queryAutoOccupyDelegate);
		HTTPClientManager.instance.commitRequest (webRequest);
	}

	/// <summary>
	/// Reads shouldBeOccupied from the "data" element. On a network error it dumps the error and
	/// returns without raising the event.
	/// </summary>
	private void queryAutoOccupyDelegate (WebRequest req)
	{
		if (req.www.error != null) {
			HTTPClientManager.dumpError (req);
			return;
		}
        
        XmlDocument xml_doc = WebUtils.parseDoc (req.www.text);//message
        if (xml_doc == null) {
            Log.DebugError ("no return doc");
        }
       
        XmlElement xml_datatmessage = WebUtils.getTagFromElement (xml_doc.DocumentElement, "data");
        if (xml_datatmessage == null) {
            Log.DebugError ("no data");
        }
        Log.Debug("data=" + xml_datatmessage.InnerText);

        // Only the exact string "1" triggers the event; "0", "true" or a missing attribute do not.
        string shouldBeOccupied = xml_datatmessage.GetAttribute("shouldBeOccupied");
        if (QueryAutoOccupyEvent != null && shouldBeOccupied == "1")
        {
            QueryAutoOccupyEvent();
        }
        
    }


    /// <summary>
    /// Commits an automatic occupation of ac.enemy with the tax and the attacked cell. No win or
    /// loss result is sent, unlike submitOccupy.
    /// </summary>
    public void commitAutoOccupy(AttackContext ac)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("player_id", Account.instance.player_id);
        parameters.Add("victim_id", ac.enemy.id);
        parameters.Add("tax", ac.bonusSum.ToString());
        parameters.Add("x", ac.attackedCord.x.ToString());
        parameters.Add("y", ac.attackedCord.y.ToString());
        WebRequest webRequest = WebRequest.GenerateRequest("General/commitAutoOccupy",parameters);
        webRequest.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(this.commitAutoOccupyDelegate);
        HTTPClientManager.instance.commitRequest(webRequest);
    }

    /// <summary>
    /// Handles the auto-occupy reply: the returned player is marked "occupied", merged into
    /// SocialManager and added as an occupier of the home nation.
    /// </summary>
    private void commitAutoOccupyDelegate(WebRequest req)
    {
       

        Player p = null;
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument xml_doc = WebUtils.parseDoc(req.www.text);//message
            if (xml_doc == null)
            {
                Log.Debug("no return data");
            }

            XmlElement xml_returnmessage = WebUtils.getTagFromElement(xml_doc.DocumentElement, "code");
            if (xml_returnmessage == null)
            {
                Log.Debug("no code");
            }
            Log.Debug("code=" + xml_returnmessage.InnerText);

            XmlElement xml_message = WebUtils.getTagFromElement(xml_doc.DocumentElement, "msg");
            if (xml_message == null)
            {
                Log.Debug("no msg");
            }
            XmlElement xml_player = WebUtils.getTagFromElement(xml_message, "player");
            if (xml_player == null)
            {
                Log.Debug("no player");

            }
            else
            {
                p = new Player(xml_player);
                // The state is set locally to "occupied" instead of being read from the reply.
                p.statePvp = "occupied";
                Log.Debug("after AutoOccupy player=" + p);

                SocialManager.instance.mergeFromOccupyAndOccupied(p, true);
                // The player goes into myNation, the opposite of submitOccupyDelegate, which adds
                // the player's own owner to currentNation.
                Game.instance.myNation.AddOccupier(p);
            }
        }
    }
    
}
