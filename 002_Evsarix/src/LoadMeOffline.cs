/*
 * Loads the player's own nation, preferring the encrypted file saved on this device and otherwise
 * requesting the default nation from the server. Either source sets both currentNation and
 * myNation. It then raises the mission group's lgTimes by one while it is below 10, so the count
 * stops at 10, and completes. A failed local read ends with error and does not fall back to the
 * server. A server transport error or a parse failure also ends with error.
 */
using plyCommon;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/* 
 * 先尝试在本地读取，如果没有的话，就直接和服务器请求获取
 */ 
public class LoadMeOffline : Task
{
    public override void run()
    {
        if (File.Exists(Game.instance.getMyNationXMLPath()))
        {
            Nation n = null;
            try
            {
                // A failed read ends the step with an error before the lgTimes update below.
                n = SaveUtils.DecryptAndDeserialize<Nation>(Game.instance.getMyNationXMLPath());
            }
            catch (Exception e1)
            {
                Log.DebugError(e1);
                error();
                return;
            }
            Log.Debug("==LLL=== Load complete from local temp nation");
            Game.instance.currentNation = Game.instance.myNation = n;
            // For example, 9 becomes 10, while 10 gets 0 added and stays 10.
            Game.instance.myNation.s_missionGroup.s_lgTimes += (Game.instance.myNation.s_missionGroup.s_lgTimes < 10 ? 1 : 0);
            Log.DebugError(string.Format("** lgTimes is {0}, const is {1}", Game.instance.myNation.s_missionGroup.s_lgTimes, 10));
            complete();
        }
        else{
            Log.Debug("Load from server");
            Dictionary<string, string> dic = new Dictionary<string, string>{
               {"player_id", Account.instance.player_id},                  //玩家ID 必须发
            };
            var req = WebRequest.GenerateRequest("General/LoadDefaultNation", dic);
            req.finishedDelegate = LoadWebDelegate;
            req.canAnonymous = true;
            // With commonFormat off, the callback parses the whole response text as Nation XML
            // instead of extracting a field from it.
            req.commonFormat = false;
            HTTPClientManager.instance.commitRequest(req);
        }
    }

    //载入来至服务器返回的数据
    void LoadWebDelegate(WebRequest req)
    {
        // Callback for the server path; on success it applies the same state updates as the local
        // path.
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
            error();  //如果失败就退出了
            return;
        }

        try
        {
            // The using block closes the stream even when Deserialize throws.
            using (Stream s = WebUtils.GenerateStreamFromString(req.www.text))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Nation));
                Nation n = (Nation)serializer.Deserialize(s);
                Log.Debug("==LLL=== Load complete from server defaultNation");
                Game.instance.currentNation = Game.instance.myNation = n;
                Game.instance.myNation.s_missionGroup.s_lgTimes += (Game.instance.myNation.s_missionGroup.s_lgTimes < 10 ? 1 : 0);
                Log.DebugError(string.Format("** lgTimes is {0}, const is {1}", Game.instance.myNation.s_missionGroup.s_lgTimes, 10));
                complete();
            }
        }
        catch (Exception e)
        {
            Log.DebugError(e);
            error();
        }
    }
}
