/*
 * Loads pending build and production orders and copies them onto the current nation's buildings.
 * With only a player id, run asks General/listProduce; with a friend id it asks
 * General/viewProduce, and both replies go to loadProduceDelegate. The delegate checks the code
 * element and logs each order. It then applies each order to the building whose uid equals the
 * order's buildingId. It reads Game.instance.currentNation, so that nation must already be set, as
 * S1_LoadMeWeb does before this task in StartUpManager.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;


public class S2_LoadProduce : Task
{
    string playerID;
    string friendID;
    public S2_LoadProduce(string playerID)
    {
        name = "S2_LoadProduce";
        this.playerID = playerID;
    }

    /// <summary>
    /// A non-null friendID switches run to the friend view request.
    /// </summary>
    public S2_LoadProduce(string playerID, string friendID)
    {
        this.playerID = playerID;
        this.friendID = friendID;
    }

    public override void run()
    {
        if (friendID == null)
        {
            Dictionary<string, string> orderArgs = new Dictionary<string, string>() { { "player_id", playerID } };
            WebRequest reqOrder = WebRequest.GenerateRequest("General/listProduce", orderArgs);
            reqOrder.finishedDelegate = loadProduceDelegate;
            HTTPClientManager.instance.commitRequest(reqOrder);
        }
        else
        {
            Dictionary<string, string> orderArgs = new Dictionary<string, string>()
            { { "player_id", playerID }, { "friend_id", friendID } };
            WebRequest reqOrder = WebRequest.GenerateRequest("General/viewProduce", orderArgs);
            reqOrder.finishedDelegate = loadProduceDelegate;
            HTTPClientManager.instance.commitRequest(reqOrder);
        }
    }

    void loadProduceDelegate(WebRequest req)
    {
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
            error();
        }
        else
        {
            XmlDocument doc = WebUtils.parseDoc(req.www.text);
            XmlElement codeElement = WebUtils.getTagFromElement(doc.DocumentElement,"code");
            string code = codeElement.InnerXml;
            if (code != "0")
            {
                Log.DebugError ("error");
                error();
            }
            else
            {

                XmlNodeList orders = doc.DocumentElement.GetElementsByTagName("order");
                // dbgBuf only feeds the debug log and does not affect the buildings.
                string dbgBuf = "ORDERS:";
                foreach (XmlElement order in orders)
                {
                    dbgBuf += "\n <order>"+order.GetAttribute("seq_id") +" "+order.GetAttribute("typeID")+" "+order.GetAttribute("time") + " "+ order.GetAttribute("buildingId");
                }
                Log.Debug(dbgBuf);
                // Every building is checked against every order, so when several orders name one
                // building, the last match in document order overwrites the state set by earlier
                // ones.
                foreach (Building building in Game.instance.currentNation.s_buildings)
                {
                    foreach (XmlElement order in orders)
                    {
                        if (building.uid != order.GetAttribute("buildingId"))
                            continue;
						string seqID = order.GetAttribute("seq_id");
                        string orderTypeID = order.GetAttribute("typeID");
                        // Type ids with these four prefixes set the building's build state; any
                        // other type id is stored as a production order.
                        if (orderTypeID.StartsWith ("MB") || orderTypeID.StartsWith ("RB") || orderTypeID.StartsWith ("GB") || orderTypeID.StartsWith ("DB")) {
                            building.s_buildState.seq_id = seqID;
                            // time is parsed as a tick count; a missing or non-numeric value makes
                            // long.Parse throw, and nothing here turns that into error().
                            building.s_buildState.s_buildTill_ticks = long.Parse (order.GetAttribute ("time"));
                            building.s_buildState.state = BuildState.STATE.BUILDING;
                        } else {
                            building.s_productionState.seq_id = seqID;
                            building.s_productionState.s_productTill_ticks = long.Parse (order.GetAttribute ("time"));
                            building.s_productionState.s_orderID = order.GetAttribute ("typeID");
                        }
                    }
                }
                complete();
            }
        }
    }
}
