/*
 * Fetches the player's whole nation from General/load and installs it as the game's own and
 * current nation. run builds the request and hands it to HTTPClientManager, and LoadWebDelegate
 * runs when the reply arrives. The delegate fills empty attributes through correctXmlString,
 * deserializes a Nation and then copies account fields from it. The task reaches complete() only
 * if every step succeeds; a transport error, a nonzero code or any exception while parsing ends it
 * in error().
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class S1_LoadMeWeb : Task{

    string playerID;
    string loadType;
    /// <summary>
    /// loadType is sent as the type argument of the request; StartUpManager passes "ALL".
    /// </summary>
    public S1_LoadMeWeb(string playerID, string loadType) 
    {
        this.playerID = playerID;
        this.loadType = loadType;
        name = "S1_LoadMeWeb";
    }

    public override void run()
    {
        Dictionary<string,string> wareHouseArgs = new Dictionary<string,string>()
        { {"player_id", playerID},{"type",loadType}};
        WebRequest reqWareHouse = WebRequest.GenerateRequest("General/load",wareHouseArgs);
        reqWareHouse.finishedDelegate = LoadWebDelegate;
        HTTPClientManager.instance.commitRequest(reqWareHouse);
    }

    void LoadWebDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
            error();
        }
        else
        {
            // code is the server's status field, and only "0" counts as success.
            if (req.code != "0")
            {
                error();
            }
            else
            {
                XmlSerializer bldgSerializer = new XmlSerializer(typeof(Nation));
                try
                {
                    string bldgDoc = WebUtils.getFieldFromXML(req.www.text, "data");
                    bldgDoc = correctXmlString(bldgDoc);
                    // The extracted data is the nation's inner content, so it is wrapped in a
                    // Nation root element to match what XmlSerializer expects for typeof(Nation).
                    Stream s = WebUtils.GenerateStreamFromString("<Nation>" + bldgDoc + "</Nation>");
                    XmlReaderSettings readerSettings = new XmlReaderSettings();
                    // With no resolver set, the reader does not fetch external DTDs or entities
                    // that the payload may reference.
                    readerSettings.XmlResolver = null;
                    XmlReader reader = XmlReader.Create(s, readerSettings);
                    Nation nation = (Nation)bldgSerializer.Deserialize(reader);
                    reader.Close();
                    s.Close();
                    Game.instance.currentNation = Game.instance.myNation = nation;
                    // Adds one login only while the count is below LOGIN_TIMES_TO_RATE, so the
                    // count stops at that limit: with a limit of 3, a count of 2 becomes 3 and a
                    // count of 3 stays 3.
                    Game.instance.myNation.s_missionGroup.s_lgTimes += Game.instance.myNation.s_missionGroup.s_lgTimes<Nation.LOGIN_TIMES_TO_RATE ? 1 : 0;
                    Log.DebugError(string.Format("** lgTimes is {0}, const is {1}", Game.instance.myNation.s_missionGroup.s_lgTimes, Nation.LOGIN_TIMES_TO_RATE));
                    // Copies the owner's xp into basic info so both fields hold the same value.
                    Game.instance.myNation.s_basicInfo.s_xp = Game.instance.myNation.s_owner.xp;
                    // Only a missing local name is filled, and save() runs only in that case; an
                    // existing name is kept.
                    if (string.IsNullOrEmpty(Account.instance.player_name))
                    {
                        Account.instance.player_name = Game.instance.myNation.s_owner.name;
                        Account.instance.save();
                    }
                    // An account with no stored password whose nation carries an fbid is flagged
                    // isLoginedByFb.
                    if (string.IsNullOrEmpty(Account.instance.player_passwd) && !string.IsNullOrEmpty(Game.instance.myNation.s_missionGroup.fbid))
                    {
                        Account.instance.isLoginedByFb = true;
                    }
                    complete();
                }
                catch (Exception e)
                {
                    Log.DebugError(e);
                    error();
                }
            }               
        }
    }

    /// <summary>
    /// Attributes that arrive empty are rewritten to fixed defaults before deserialization, so the
    /// serializer gets parseable values.
    /// </summary>
    string correctXmlString(string payload)
    {
        if (payload.IndexOf("N=\"\"") != -1)
        {
            payload = payload.Replace("N=\"\"", "N=\"false\"");
        }
        // Replace matches substrings, so SC="" is already turned into SC="0" here by the C rule.
        payload = payload.Replace("C=\"\"","C=\"0\"");
        payload = payload.Replace("P=\"\"","P=\"0\"");
        payload = payload.Replace("N=\"\"","N=\"0\"");
        payload = payload.Replace("A=\"\"", "A=\"106\"");
        payload = payload.Replace("SC=\"\"","SC=\"0\"");
        payload = payload.Replace("res0=\"\"","res0=\"100\"");
        payload = payload.Replace("res1=\"\"","res1=\"100\"");
        payload = payload.Replace("res2=\"\"","res2=\"100\"");
        payload = payload.Replace("res3=\"\"","res3=\"100\"");
        payload = payload.Replace("population=\"\"","population=\"100\"");
        payload = payload.Replace("energy=\"\"","energy=\"6\"");
        payload = payload.Replace("popularity=\"\"","popularity=\"0\"");
        return payload;
    }
}
