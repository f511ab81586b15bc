/*
 * Keeps the signed-in user's Facebook profile and friend list in a scene singleton, fetching both
 * through fbWrapper queries. On each physics tick with a session available, FixedUpdate requests
 * the profile first. It requests the friend list only once the profile has arrived, and skips a
 * query whose flag marks it in flight. Both queries share queryCB, which routes the result by
 * those flags and then clears both, whether the query succeeded or failed. Logout drops the cached
 * data so the next session fetches it again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FacebookHelper_v3 : MonoBehaviour {
    #region static fields
    /// <summary>
    /// Set in Awake, so the most recently awakened component wins.
    /// </summary>
    public static FacebookHelper_v3 instance;
    #endregion

    #region private fiels
    private Dictionary<string, object> user;
    private List<object> friendList;
    
    private bool isDuringRequestMe;
    private bool isDuringRequestFriendList;
    #endregion
    #region properties
    public string Nickname {
        get {
            if (user != null) {
                // Throws if the profile row has no name key; stays empty until requestMe succeeds.
                return user["name"].ToString();
            }
            else {
                return string.Empty;
            }
        }
    }
    public string Id {
        get {
            if (user != null) {
                return user["uid"].ToString();
            }
            else {
                return string.Empty;
            }
        }
    }
    #endregion
    void Awake() {
        instance = this;
    }
    void Start () {
        fbWrapper.inst.init("com.example.google.bunnyempires", "YOUR_FACEBOOK_APP_ID");
    }
	
    void FixedUpdate () {
        if (fbWrapper.inst.isSessionAvailable() 
            && user == null
            && !isDuringRequestMe) {
            requestMe();
        }
        else if(fbWrapper.inst.isSessionAvailable() 
            && user != null
            && friendList == null
            && !isDuringRequestFriendList) {
            requestFriendList();
        }
    }
    #region public API
    public void Login() {
        fbWrapper.inst.login();
    }   
    public void Logout() {
        fbWrapper.inst.logout();
        // Clearing both caches lets FixedUpdate fetch them again after the next login.
        user = null;
        friendList = null;
    }
    public bool isSessionAvailable() {
        return fbWrapper.inst.isSessionAvailable();
    }
    public void requestMe() {
        if(!fbWrapper.inst.isSessionAvailable()) {
            return;
        }
        isDuringRequestMe = true;
        // Shares queryCB with the friend query; the flag set above tells the callback which
        // handler to run.
        fbWrapper.inst.invokeQuery("SELECT uid, name FROM user WHERE uid = me()", new fbWrapper.queryCBFunc(queryCB));
        Log.Debug("Begin requestMe: Auto");
    }
    public void requestFriendList() {
        if(!fbWrapper.inst.isSessionAvailable()) {
            return;
        }
        isDuringRequestFriendList = true;
        fbWrapper.inst.invokeQuery("SELECT uid, name, is_app_user FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 =me())",
            new fbWrapper.queryCBFunc(queryCB)
            );
        Log.Debug("Begin requestMe: Auto");
    }
    public void SendRequest() {
        if(!fbWrapper.inst.isSessionAvailable())
            return;
        fbWrapper.inst.sendRequest("check out my app !");
    }
    public string getInvitingIds() {
        if(friendList == null) {
            return string.Empty;
        }
        string ret = string.Empty;
        foreach(Dictionary<string, object> dic in friendList) {
            // Lower-casing makes a boolean True and the string "true" both count; for example, app
            // users with uids 5 and 9 yield "5,9".
            if("true".Equals(dic["is_app_user"].ToString().ToLower())) {
                if(!string.IsNullOrEmpty(ret)) {
                    ret += ",";
                }
                ret += dic["uid"];
            }
        }
        return ret;
    }
    #endregion
    
    #region private methods
    /// <summary>
    /// A failed query only clears the flags, so FixedUpdate retries it on the next tick.
    /// </summary>
    private void queryCB(bool ret, object data) {
        if(ret) {
            if(isDuringRequestMe) {
                queryCBMe(data);
            }
            if(isDuringRequestFriendList) {
                queryCBFriendList(data);
            }
        }
        isDuringRequestMe = false;
        isDuringRequestFriendList = false;
    }
    private void queryCBMe(object data) {
        string ret = string.Empty;
        List<object> datas = (List<object>)data;
        for(int i=0;i<datas.Count;i++) {
            // Keeps only the last row; an empty result leaves user null, which triggers another
            // request.
            user = (Dictionary<string, object>)datas[i];
        }
    }
    private void queryCBFriendList(object data) {
        string ret = string.Empty;
        List<object> datas = (List<object>)data;
        if(friendList == null) {
            friendList = new List<object>();
        }
        // Replaces the list rather than appending, so a repeated fetch cannot duplicate friends.
        friendList.Clear();
        for(int i=0;i<datas.Count;i++) {
            friendList.Add(datas[i]);
        }
    }
    #endregion
}
