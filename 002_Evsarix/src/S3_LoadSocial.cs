/*
 * Loads the player's social lists and merges them into SocialManager. run sends General/load with
 * the given type list. pullSocialDelegate then reads the friends, occupy and occupied sections of
 * the reply's data element. Each child element becomes a Player tagged by its section and goes to
 * mergeFromOccupyAndOccupied, with false for friends and true for the two occupation lists.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;


public class S3_LoadSocial : Task
{
    string playerID;
    string loadType;
    public S3_LoadSocial(string playerID, string loadType)
    {
        name = "S3_LoadSocial";
        this.playerID = playerID;
        this.loadType = loadType;
    }

    public override void run()
    {
        Dictionary<string, string> args = new Dictionary<string, string>()
        { {"player_id", playerID},{"type",loadType}};
        WebRequest req = WebRequest.GenerateRequest("General/load", args);
        req.finishedDelegate = pullSocialDelegate;
        // If no HTTPClientManager exists, the request is never sent, the delegate never runs and
        // the task does not complete.
        if (HTTPClientManager.instance)
        {
            HTTPClientManager.instance.commitRequest(req);
        }
    }

    void pullSocialDelegate(WebRequest req)
    {
        // A transport error is only logged; complete() below still runs on this path, so the task
        // chain goes on.
        if (req.www.error != null)
        {
            HTTPClientManager.dumpError(req);
        }
        else
        {
            XmlDocument doc = WebUtils.parseDoc(req.www.text);
            XmlElement data = WebUtils.getTagFromElement(doc.DocumentElement, "data");
            XmlElement friends = WebUtils.getTagFromElement(data, "friends");
            XmlElement occupy = WebUtils.getTagFromElement(data, "occupy");
            XmlElement occupied = WebUtils.getTagFromElement(data, "occupied");
            XmlNodeList nodelist;
            // Each section is optional, and a missing one is skipped.
            if (friends != null)
            {
                nodelist = friends.ChildNodes;
                foreach (XmlElement p in nodelist)
                {
                    Player pf = new Player(p);
                    // Friends take their state from the element's state attribute, while players
                    // in the occupation lists get a fixed statePvp named after their section.
                    pf.stateFriend = p.GetAttribute("state");
                    SocialManager.instance.mergeFromOccupyAndOccupied(pf, false);
                }
            }
            Player p2;
            if (occupy != null)
            {
                nodelist = occupy.ChildNodes;
                foreach (XmlElement p in nodelist)
                {
                    p2 = new Player(p);
                    p2.statePvp = "occupy";
                    SocialManager.instance.mergeFromOccupyAndOccupied(p2, true);
                }
            }
            if (occupied != null)
            {
                nodelist = occupied.ChildNodes;
                foreach (XmlElement p in nodelist)
                {
                    p2 = new Player(p);
                    p2.statePvp = "occupied";
                    SocialManager.instance.mergeFromOccupyAndOccupied(p2, true);
                }
            }


        }
        complete();
    }

}
