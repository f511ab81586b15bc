using System.Collections.Generic;

/// <summary>
/// A call to the game server: the form fields posted to Config.SERVER_URL + route, and, once
/// HTTPClientManager has sent it, the reply in www and the reply's code.
/// </summary>
public class WebRequest
{
    public delegate void WebRequestFinishedDelegate(WebRequest req);

    /// <summary>
    /// The reply, read as www.text / www.error and as www.Response.DataAsText / IsSuccess.
    /// </summary>
    public class Reply
    {
        public string text;
        public string error;

        public Reply Response
        {
            get { return this; }
        }

        public string DataAsText
        {
            get { return text; }
        }

        public bool IsSuccess
        {
            get { return error == null; }
        }
    }

    static int lastSeq;

    public string route;
    public Dictionary<string, string> param;
    public int seq;
    public WebRequestFinishedDelegate finishedDelegate;
    public Reply www;
    /// <summary>
    /// The text of the reply's unique code element, for commonFormat replies.
    /// </summary>
    public string code;
    /// <summary>
    /// False: only sent for a signed-in player (Account.player_id set).
    /// </summary>
    public bool canAnonymous;
    /// <summary>
    /// True: the reply is the common &lt;code&gt;/&lt;msg&gt;/&lt;data&gt; document; false: a raw body.
    /// </summary>
    public bool commonFormat = true;

    public static WebRequest GenerateRequest(string route, Dictionary<string, string> param)
    {
        WebRequest req = new WebRequest();
        req.route = route;
        req.param = param;
        req.seq = ++lastSeq;
        return req;
    }
}
