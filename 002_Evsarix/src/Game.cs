/*
 * A lazily created singleton holding the player's own nation, the nation currently shown and the
 * scene contexts, and saving the own nation. Saving first copies xp and player id into the
 * nation's owner. It then either writes an encrypted local file or, in test and corruption account
 * states, serializes to XML, splits it into named sections and posts the selected ones to the
 * server. Web posts are throttled to one per minute unless forced, and by default nothing is saved
 * while another nation is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

public class Game {

	private static bool loaded = false;

	public Nation myNation;
	public Nation currentNation;   // maybe is an enemy's nation for visit & attack
	public AttackContext attackContext;
    public HomeSceneContext homeSceneContext;
    public bool isReturnFromBattle = false;

    private const int WEB_SAVE_INTERVAL_SEC = 60;
    /// <summary>
    /// Starts at construction time, so a non-forced web save within the first minute is also
    /// skipped.
    /// </summary>
    private DateTime lastWebSaveUtc = DateTime.UtcNow;

	private static Game _instance = null;
    public static Game instance
    {
        get
        {
            if (_instance == null) {
                _instance = new Game();
            }
            return _instance;
        }
    }

    public string getMyNationXMLPath() {
        return Utility.basePath +"/NationLocal.xml";
    }

    public void save() {
        save (false);
    }

    public void save(bool force) {
        // The default field list covers every section WebSaveMyNation can send.
        save(force, "INFO,HOME,FIGHTUNITS,FUCLASSES,BPACK,BATTLE", true);
    }
    
    public void save(bool force, string fields, bool athomeOnly)
    {
        // currentNation may be another player's nation; only callers passing false, such as
        // Mission.IsNew, save while away.
        if (!atHome() && athomeOnly)
        {
            return;
        }
        instance.myNation.s_owner.xp = instance.myNation.s_basicInfo.s_xp;
        instance.myNation.s_owner.id = Account.instance.player_id;
        if (Account.instance.state != Account.State.TEST && Account.instance.state != Account.State.CORRUPTION) {
            SaveUtils.EncryptAndSerialize<Nation>(instance.getMyNationXMLPath(), instance.myNation);
        } else {
            StringWriter strWriter = new StringWriter();
            XmlWriterSettings writerSettings = new XmlWriterSettings();
            writerSettings.Indent = true;
            writerSettings.OmitXmlDeclaration = true;

            XmlWriter xmlWriter = XmlWriter.Create (strWriter, writerSettings);
            XmlSerializer xmlSerializer = new XmlSerializer (typeof(Nation));
            xmlSerializer.Serialize (xmlWriter, instance.myNation);

            string xmlstr = strWriter.ToString ();
            strWriter.Close ();
            TimeSpan interval = DateTime.UtcNow - lastWebSaveUtc;
            // Example: if the last web save was 30 s ago and this one is not forced, it is skipped
            // and nothing is queued for later.
            if (force || interval.TotalSeconds > WEB_SAVE_INTERVAL_SEC)
            {
                // The timestamp moves before the request is sent, so a failed request still starts
                // a new minute.
                lastWebSaveUtc = DateTime.UtcNow;
                WebSaveMyNation(xmlstr, fields);
            }
            else
            {
                Log.Debug("save skiped");
            }
        }
    }
    
    private void WebSaveMyNation(string s, string fields) {
        
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(s);
        string infoStr = WebUtils.getFieldFromXML(doc, "info");
        // Only the info section is wrapped in its element here; the others are sent as
        // getFieldFromXML returns them.
        infoStr = "<info>" + infoStr + "</info>";
        string homeStr = WebUtils.getFieldFromXML(doc, "home");
        string fightUnitsStr = WebUtils.getFieldFromXML(doc, "fightunits");

		string fuclassesStr = WebUtils.getFieldFromXML (doc, "fuclasses");

        string sfStr = WebUtils.getFieldFromXML(doc, "bpack");
        string battleStr = WebUtils.getFieldFromXML(doc, "battle");

		Dictionary<string, string> req_params = new Dictionary<string, string>() {
			{"player_id", Account.instance.player_id},
            {"type", fields}
		};

        // Field names are matched by substring within the comma-separated list.
        if (fields.Contains("INFO"))
        {
            req_params.Add("info", infoStr);
        }
        if (fields.Contains("HOME"))
        {
            req_params.Add("home", homeStr);
        }
        if (fields.Contains("FIGHTUNITS"))
        {
            // An empty fight-unit section is still sent, as an empty element.
            if (string.Empty == fightUnitsStr)
            {
                fightUnitsStr = "<fightunits/>";
            }
            req_params.Add("fightunits", fightUnitsStr);
        }
        if (fields.Contains("FUCLASSES"))
        {
            req_params.Add("fuclasses", fuclassesStr);
        }
        if (fields.Contains("BPACK"))
        {
            req_params.Add("bpack", sfStr);
        }
        if (fields.Contains("BATTLE"))
        {   
            req_params.Add("battle", battleStr);
        }

		WebRequest webRequest = WebRequest.GenerateRequest("General/save", req_params);
		webRequest.finishedDelegate = WebSaveMyNationDelegate;
		// Without a client manager instance, the request is dropped without notice.
		if (HTTPClientManager.instance) HTTPClientManager.instance.commitRequest(webRequest);
	}
	
	private void WebSaveMyNationDelegate(WebRequest req)
	{
		// Errors are only logged, with no retry, and success needs no handling.
		if (null != req.www.error) {
			HTTPClientManager.dumpError(req);
			return;
		}
	}

    public bool atHome() {
        // Reference comparison, true only while the shown nation is the same object as the
        // player's own.
        return myNation == currentNation;
    }
}
