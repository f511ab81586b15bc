using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends each WebRequest as a form post to Config.SERVER_URL + route through the engine's WWW and
/// hands the reply to its finishedDelegate. When the server cannot be reached, the app's network
/// dialog is shown; its OK goes to App.netErrorHandler (network down, back to the boot scene).
/// </summary>
public class HTTPClientManager : MonoBehaviour
{
    static HTTPClientManager _instance;

    public static HTTPClientManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject holder = new GameObject("HTTPClientManager");
                DontDestroyOnLoad(holder);
                _instance = holder.AddComponent<HTTPClientManager>();
            }
            return _instance;
        }
    }

    public void commitRequest(WebRequest req)
    {
        commitRequest(req, false);
    }

    /// <summary>
    /// anonymousAllowed sends a request not marked canAnonymous even before a player has signed in.
    /// </summary>
    public void commitRequest(WebRequest req, bool anonymousAllowed)
    {
        StartCoroutine(send(req, anonymousAllowed));
    }

    IEnumerator send(WebRequest req, bool anonymousAllowed)
    {
        Log.Debug("REQ #" + req.seq + " " + req.route);
        req.www = new WebRequest.Reply();
        bool unreachable = false;
        if (!req.canAnonymous && !anonymousAllowed && string.IsNullOrEmpty(Account.instance.player_id))
        {
            req.www.error = "no player signed in";
        }
        else
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> field in req.param)
            {
                form.AddField(field.Key, field.Value ?? "");
            }
            WWW www = new WWW(Config.SERVER_URL + req.route, form);
            yield return www;
            req.www.error = www.error;
            req.www.text = www.error == null ? www.text : "";
            unreachable = www.error != null;
            if (www.error == null && req.commonFormat)
            {
                try
                {
                    req.code = WebUtils.getFieldFromXML(req.www.text, "code");
                }
                catch (Exception e)
                {
                    Log.DebugError(e);
                }
            }
        }
        if (req.finishedDelegate != null)
        {
            req.finishedDelegate(req);
        }
        if (unreachable)
        {
            showNetworkError();
        }
    }

    /// <summary>
    /// One dialog at a time, through App's ShowCommonDlg observer on appRootNode.
    /// </summary>
    static void showNetworkError()
    {
        GameObject app = GameObject.Find("appRootNode");
        if (app == null || GameObject.Find("CommonDlg(Clone)") != null)
        {
            return;
        }
        Hashtable ht = new Hashtable();
        ht.Add("title", "Network Error");
        ht.Add("msg", "The server cannot be reached. Please check the connection and try again.");
        ht.Add("npc", "tp0002");
        ht.Add("buttons", 1);
        ht.Add("listener", app.transform);
        ht.Add("function", "netErrorHandler");
        NotificationCenter.DefaultCenter.PostNotification(null, "ShowCommonDlg", ht);
    }

    public static void dumpError(WebRequest req)
    {
        Log.DebugError("REQ #" + req.seq + " " + req.route + " failed: " + req.www.error);
    }
}
