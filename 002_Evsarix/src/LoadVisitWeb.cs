/*
 * Fetches another player's nation for a visit and makes it the current nation, leaving myNation
 * unchanged. run posts the player id, the visited owner's id and the load type. The callback takes
 * the data field of the response, wraps it in a Nation root and deserializes it. It then copies
 * the owner's avatar, PvP and friend states onto the result. A transport error, a nonzero response
 * code or any parse failure ends the task with error.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using plyCommon;

public class LoadVisitWeb : Task
{
    string loadType;
    Player owner;
    public LoadVisitWeb(Player owner, String loadType)
    {
        this.loadType = loadType;
        this.owner = owner;
        
        Log.Debug("LoadVisitWeb " + this.owner.avatarId);
    }

    public override void run()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>{
               {"player_id", Account.instance.player_id},
               {"visit_id", owner.id},
               {"type",loadType}
        };

        var req = WebRequest.GenerateRequest("General/visit", dic);
        req.finishedDelegate = LoadWebDelegate;
        HTTPClientManager.instance.commitRequest(req);
    }

    //载入来至服务器返回的数据
    void LoadWebDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
            // A transport error signals error and returns.
            error();
            return ;
        }

        // A nonzero code calls error and stops before parsing.
        if (req.code != "0") 
        {
            error();
            return;
        }  

        XmlSerializer serializer = new XmlSerializer(typeof(Nation));
        try
        {
            String xml = WebUtils.getFieldFromXML(req.www.text, "data");

            // Every N="" in the payload, on any element, is replaced, so an empty value reaches
            // the serializer as false.
            if (xml.IndexOf("N=\"\"") != -1)
            {
                xml = xml.Replace("N=\"\"", "N=\"false\"");
            }

            // The data field holds only the Nation's inner content, so a Nation root element is
            // wrapped around it.
            Stream s = WebUtils.GenerateStreamFromString("<Nation>" + xml + "</Nation>");
            Nation n = (Nation)serializer.Deserialize(s);
            s.Close();
            // These states come from the Player passed to the constructor and overwrite whatever
            // the payload held.
            n.s_owner.avatarId = owner.avatarId;
            n.s_owner.statePvp = owner.statePvp;
            n.s_owner.stateFriend = owner.stateFriend;
            Game.instance.currentNation = n;
            complete();
        }
        catch (Exception e)
        {
            Log.DebugError(e);
            error();
        }

        // Logged after both success and a parse failure; the transport-error and code checks
        // return before reaching this.
        Log.Debug("==LLL=== Load complete from web");
    }
}
