/*
 * Keeps a per-player inbox of game messages and saves it to an encrypted XML file named after the
 * player id. The singleton loads lazily from that file and falls back to an empty inbox when the
 * file is missing or unreadable. pullMessage asks the server for messages from lastID on, and the
 * callback deserializes each GameMsg element, applies its side effects through processMsg, inserts
 * it at the front of the list, and advances lastID. Those side effects update social state, the
 * nation's occupiers and building timers, and raise onMissionupUpByMsgEvent so mission progress
 * can follow. GameMsg turns a numeric type into localized text and a category, and the filter
 * methods use that category to split the inbox.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Carries the reward data attached to a message; the elite string is split on '_' when it is
/// processed, and its first part is taken as a unit id.
/// </summary>
public class BonusInMsg
{
    [XmlAttribute("elite")]
    public string elite;
    [XmlAttribute("xp")]
    public int xp;
    [XmlAttribute("coin")]
    public int coin;

    public BonusInMsg() {

    }

    public override string ToString() {
        return "elite=" + elite + " xp=" + xp + " coin=" + coin;
    }
}

/// <summary>
/// Represents one inbox message deserialized from XML, where type holds one of the MSG_ constants
/// below.
/// </summary>
public class GameMsg
{
    public const int MSG_RECAPTURED = 10;
    public const int MSG_ROBBERED = 11;
    public const int MSG_REVENGE = 12;
    public const int MSG_OCCUPIED = 20;
    public const int MSG_OCCUPY_RETREAT = 21;
    public const int MSG_LOOTED_ONCE = 22;
    public const int MSG_FRND_INVITE = 30;
    public const int MSG_FRND_CONFIRM = 31;
    public const int MSG_SPEEDUP = 40;
    public const int MSG_ELITE = 41;

    /// <summary>
    /// read records that the user has seen the message, and process records that its side effects
    /// have already been applied.
    /// </summary>
    [XmlAttribute("read")]
    public bool read;
    [XmlAttribute("process")]
    public bool process;
    [XmlAttribute("messageId")]
    public int messageId;
    [XmlAttribute("type")]
    public int type;
    [XmlElement("msg")]
    public string msgBody;
    [XmlElement("player")]
    public Player player;
    [XmlElement("order")]
    public OrderInMsg order;
    [XmlElement("bonus")]
    public BonusInMsg bonus;
    [XmlAttribute("topic")]
    public string topic = string.Empty;
    [XmlAttribute("senderId")]
    public string senderId = string.Empty;
    [XmlAttribute("senderName")]
    public string senderName = string.Empty;

    public GameMsg() {

    }

    private string playerNameOrSomebody()
    {
        // Falls back to the localized word for "somebody" followed by a space when the message has
        // no player.
        return player == null ? Localization.instance.Get("somebody") + " " : player._name;
    }

    [XmlIgnore]
    public string formattedString
    {
        get
        {
            // Each known type fills its localized template with the player name; MSG_REVENGE and
            // unknown types fall back to the debug ToString.
            switch (type)
            {
                case MSG_RECAPTURED:
                    return string.Format(Localization.instance.Get("msg_recaptured"), playerNameOrSomebody());
                case MSG_ROBBERED:
                    return string.Format(Localization.instance.Get("msg_retreated_by_3rd"), playerNameOrSomebody());
                case MSG_OCCUPIED:
                    return string.Format(Localization.instance.Get("msg_occupied"), playerNameOrSomebody());
                case MSG_OCCUPY_RETREAT:
                    return string.Format(Localization.instance.Get("msg_retreated"), playerNameOrSomebody());
                case MSG_LOOTED_ONCE:
                    return string.Format(Localization.instance.Get("msg_loot"), playerNameOrSomebody());
                case MSG_FRND_INVITE:
                    return string.Format(Localization.instance.Get("msg_invited"), playerNameOrSomebody());
                case MSG_FRND_CONFIRM:
                    return string.Format(Localization.instance.Get("msg_invited_accepted"), playerNameOrSomebody());
                case MSG_SPEEDUP:
                    return string.Format(Localization.instance.Get("msg_accelerated"), playerNameOrSomebody());
                case MSG_ELITE:
                    // Elite messages name the sender from senderName rather than from the player
                    // element.
                    string sender = string.IsNullOrEmpty(senderName) ? Localization.instance.Get("somebody") : senderName;
                    return string.Format(Localization.instance.Get("msg_elite_force"), sender);
                default:
                    return ToString();
            }
        }
    }

    [XmlIgnore]
    public Category category
    {
        get
        {
            // Fight covers recapture, revenge, occupation and elite messages, and invite covers
            // friend invites and confirmations; every other type counts as SYSTEM.
            switch (type)
            {
                case MSG_RECAPTURED:
                case MSG_REVENGE:
                case MSG_OCCUPIED:
                case MSG_ELITE:
                    return Category.FIGHT;
                case MSG_FRND_INVITE:
                case MSG_FRND_CONFIRM:
                    return Category.INVITE;
                default:
                    return Category.SYSTEM;
            }
        }
    }

    public override string ToString() {
        return "[MSG]type=" + type + " senderName=" + senderName + " messageId=" + messageId + " msg=" + msgBody + "\n player=" + player;
    }

    public enum Category
    {
        SYSTEM = 0,
        FIGHT = 1,
        INVITE = 2,
        VISIT = 3,
    }
}

public class MsgManager
{
    private static MsgManager _instance;

    /// <summary>
    /// Raised with a mission type, a target name and a signed count change; it is invoked without a
    /// null check, so a handler must be subscribed before any message that raises it is handled.
    /// </summary>
    public event MissionHandlerDelegate onMissionupUpByMsgEvent;

    [XmlElement("lastId")]
    public int lastID;

    [XmlArray("all"), XmlArrayItem("GameMsg")]
    public List<GameMsg> allEventsList = new List<GameMsg>();

    private static string path()
    {
        // Each player id gets its own file under the base path, so accounts do not share messages.
        return Utility.basePath + "/localMsges_" + Account.instance.player_id + ".xml";
    }
                
    public static MsgManager instance
    {
        get
        {
            if (_instance == null)
            {
                if (File.Exists(MsgManager.path()))
                {
                    try
                    {
                        // A file that cannot be decrypted or deserialized is logged and replaced
                        // by an empty inbox, which also resets lastID to 0.
                        _instance = SaveUtils.DecryptAndDeserialize<MsgManager>(MsgManager.path());
                    }
                    catch (Exception e)
                    {
                        Log.DebugError(e);
                        _instance = new MsgManager();
                    }
                }
                else
                {
                    _instance = new MsgManager();
                }
            }
            return _instance;
        }
    }

    public void reset() {
        // Dropping the cached instance makes the next access reload from the file for the current
        // player id.
        _instance = null;
    }

    private void save()
    {
        // Rewrites the whole inbox file, and every read, add and remove calls it.
        SaveUtils.EncryptAndSerialize<MsgManager>(MsgManager.path(), this);

    }

    public void read(GameMsg m)
    {
        m.read = true;
        save();
    }

    public void processUnreadMsgs()
    {
        foreach (GameMsg gm in this.allEventsList)
        {
            // Only messages that are both unprocessed and unread trigger actions here: elite
            // bonuses, and an AddFriend mission step for friend confirmations.
            if (gm.process == false && gm.read == false)
            {
                switch (gm.type)
                {
                    case GameMsg.MSG_ELITE:
                        processMsgElite(gm);
                        break;
                    case GameMsg.MSG_FRND_CONFIRM:
                        this.onMissionupUpByMsgEvent("AddFriend", string.Empty, 1);
                        break;
                } // switch
            } // if

            // Every message is marked processed afterwards whether or not it matched, so a later
            // pass never acts on it again; nothing is saved here.
            gm.process = true;
            
        }//foreach
    }

    /**
    * return all message count.
    */
    public int msgCount
    {
        get
        {
            int count = 0;
            // Counts read and unread messages alike.
            count += this.allEventsList.Count;
            return count;
        }
    }

    /**
    * return unread message count.
    */
    public int unreadMsgCount
    {
        get
        {
            int count = 0;
            foreach (GameMsg gm in this.allEventsList)
            {
                if (gm.read == false)
                    count++;
            }
            return count;
        }
    }

    //this is the only place to add insert new items
    public void addMsg(GameMsg m)
    {
        // New messages go to index 0, so the list stays newest-first.
        this.allEventsList.Insert(0,m);
        save();
    }
    
    //this is the only place to remove item.
    public void removeMsg(GameMsg m)
    {
        this.allEventsList.Remove(m);

        save();
    }

    /**
    * Get the register's list.
    * return an list contain all GameMsg which you have.
    */
    public List<GameMsg> getAllEvents()
    {
        // Returns the live list, so any change a caller makes alters the manager's inbox directly.
        return this.allEventsList;
    }

    //filter for some tyoe msg.
    public List<GameMsg> getSysEvents()
    {
        // Each filter returns a new list holding the messages whose computed category matches.
        List<GameMsg> messeges = allEventsList.FindAll(inSystem);
        return messeges;
    }

    public List<GameMsg> getFightEvents()
    {
        List<GameMsg> messeges = allEventsList.FindAll(inFight);
        return messeges;
    }

    public List<GameMsg> getInviteEvents()
    {
        List<GameMsg> messeges = allEventsList.FindAll(inInvite);
        return messeges;
    }

    public List<GameMsg> getVisitEvents()
    {
        List<GameMsg> messeges = allEventsList.FindAll(inVisit);
        return messeges;
    }

    
    private static bool inSystem(GameMsg msg)
    {

        return (msg.category == GameMsg.Category.SYSTEM);

    }

    private static bool inFight(GameMsg msg)
    {
        return (msg.category == GameMsg.Category.FIGHT);
    }

    private static bool inInvite(GameMsg msg)
    {
        return (msg.category == GameMsg.Category.INVITE);
    }

    private static bool inVisit(GameMsg msg)
    {
        return (msg.category == GameMsg.Category.VISIT);
    }

    public void pullMessage()
    {
        // start_id is lastID as a string, so a fresh inbox starts from 0.
        var para = new Dictionary<string, string>(){
           {"player_id",Account.instance.player_id},
           {"start_id",  lastID+string.Empty}
           };

        WebRequest req = WebRequest.GenerateRequest("Message/pull", para);

        // The response is handled asynchronously in pullMessageDelegate.
        req.finishedDelegate = pullMessageDelegate;

        HTTPClientManager.instance.commitRequest(req);
    }

    //int lastID needs to keep increasing.
    private void pullMessageDelegate(WebRequest req)
    {
        //get the response xml.
        //========================deal with the repsonse=================================   

        if (req.www.error != null)
        {
            // On a transport error nothing is parsed and lastID stays the same, so the next pull
            // asks for the same range again.
            HTTPClientManager.dumpError(req);
            return;
        }

        //deserialize the response
        //follow is the factory of Msg class.
        XmlDocument doc = WebUtils.parseDoc(req.www.text);
        XmlNodeList nodeList = doc.DocumentElement.GetElementsByTagName("GameMsg");
        // Each GameMsg element is deserialized on its own from its outer XML.
        XmlSerializer ser = new XmlSerializer(typeof(GameMsg));

        foreach (XmlElement ele in nodeList)
        {
            Stream stream = WebUtils.GenerateStreamFromString(ele.OuterXml);
            GameMsg msg = ser.Deserialize(stream) as GameMsg;
            if (msg != null)
            {
                // Side effects run before the message is stored, so processMsg can mark it
                // processed before addMsg saves it.
                processMsg(msg);

                addMsg(msg);

                // lastID takes the id of the last message in response order.
                if (msg.messageId != lastID)
                    lastID = msg.messageId;
            }
            stream.Close();
        }

        // A final save also records lastID when the response contained no messages.
        save();
    }
    private void processMsg(GameMsg msg)
    {
        // When the nation is missing or not ready the message is left unprocessed, so
        // processUnreadMsgs can still act on elite or friend-confirm messages later.
        if (Game.instance.myNation == null || Game.instance.myNation.isReady == false)
        {
            return;
        }

        string evt = "unknown";
        string log = string.Empty + msg;

        switch (msg.type)
        {
            case GameMsg.MSG_RECAPTURED:
                if (msg.player != null)
                {
                    // Recapture clears the player's PvP state in the social data and reports one
                    // fewer held occupation to missions.
                    msg.player.statePvp = "nothing";

                    SocialManager.instance.mergeFromOccupyAndOccupied(msg.player, true);

                    this.onMissionupUpByMsgEvent("Occupied", string.Empty, -1);

                    evt = "MSG_RECAPTURED";
                    log = "recaptured by " + msg.player._name;
                }

                break;
            case GameMsg.MSG_ROBBERED:
                if (msg.player != null)
                {
                    msg.player.statePvp = "nothing";

                    SocialManager.instance.mergeFromOccupyAndOccupied(msg.player, true);

                    evt = "MSG_ROBBERED";
                    log = "Robbered by " + msg.player._name;
                }

                break;
            case GameMsg.MSG_REVENGE:
                if (msg.player != null)
                {
                    msg.player.statePvp = "nothing";

                    SocialManager.instance.mergeFromOccupyAndOccupied(msg.player, true);

                    evt = "MSG_REVENGE";
                    log = "Revenged by " + msg.player._name;
                }
                break;
            case GameMsg.MSG_OCCUPIED:
                if (msg.player != null)
                {
                    // Being occupied marks the player as "occupied", records them as an occupier
                    // on the nation, and adds one to BeOccupied missions.
                    msg.player.statePvp = "occupied";

                    SocialManager.instance.mergeFromOccupyAndOccupied(msg.player, true);
                    Game.instance.myNation.AddOccupier(msg.player);

                    this.onMissionupUpByMsgEvent("BeOccupied", string.Empty, 1);

                    evt = "MSG_OCCUPIED";
                    log = "OCCUPIED by " + msg.player._name;
                }
                break;
            case GameMsg.MSG_OCCUPY_RETREAT:
                if (msg.player != null)
                {
                    msg.player.statePvp = "nothing";

                    SocialManager.instance.mergeFromOccupyAndOccupied(msg.player, true);
                    // The BeOccupied count drops only when the nation actually had this player as
                    // an occupier, so repeated retreat messages do not lower it twice.
                    if (Game.instance.myNation.RemoveOccupier(msg.player))
                    {
                        this.onMissionupUpByMsgEvent("BeOccupied", string.Empty, -1);
                    }


                    evt = "MSG_OCCUPY_RETREAT";
                    log = "RETREAT by " + msg.player._name;
                }
                break;

            case GameMsg.MSG_LOOTED_ONCE:
                // This case uses msg.player without a null check and expects SocialManager to
                // already know the player, since the looked-up entry is updated directly.
                msg.player.statePvp = "occupied";

                evt = "Loot once";
                log = "loot by " + msg.player._name;

                Player tempPlayer = SocialManager.instance.getPlayerByID(msg.player.id);
                tempPlayer.loots = msg.player.loots;

                break;
            case GameMsg.MSG_FRND_INVITE:
                if (msg.player != null)
                {
                    evt = "MSG_FRND_INVITE";
                    log = "Invited by " + msg.player._name;
                }
                // The player is added as an invite even when the message carries no player; the
                // friend list is then told to refresh.
                SocialManager.instance.Add(msg.player, "invite");
                NotificationCenter.DefaultCenter.PostNotification(null, "refreshFriendScroll");
                break;
            case GameMsg.MSG_FRND_CONFIRM:
                evt = "MSG_FRND_CONFIRM";
                log = "Confirmed by " + msg.player._name;
                //save m.player.lv to SocialManager.
                SocialManager.instance.Add(msg.player, "friend");
                //Mission
                
                Log.DebugError("AddFriend"); 
                this.onMissionupUpByMsgEvent("AddFriend", string.Empty, 1);
                //Mission
                break;
            case GameMsg.MSG_SPEEDUP:
                //update your producting id there
                NotificationCenter.DefaultCenter.PostNotification(null, "UpdateProducting");

                evt = "MSG_SPEEDUP";
                log = "Speedup by " + msg.player._name + " building:" + msg.order.building_uid + " order:" + msg.order.seq_id;

                bool succeed_find = false;



                // Finds the first building whose production or construction order has the
                // message's seq_id, checking production before construction, and speeds that order
                // up by the given time.
                foreach (Building building in Game.instance.myNation.s_buildings)
                {
                    if (building.s_productionState.seq_id == msg.order.seq_id)
                    {
                        building.s_productionState.socialAccelerate(msg.order.time);
                        succeed_find = true;
                        break;
                    }
                    if (building.s_buildState.seq_id == msg.order.seq_id)
                    {
                        building.s_buildState.socialAccelerate(msg.order.time);
                        succeed_find = true;
                        break;
                    }
                }

                if (!succeed_find) Log.DebugError("order not found " + msg.order.seq_id);

                break;
            case GameMsg.MSG_ELITE:
                evt = "Elite upgrade";
                log = "Your "+msg.messageId+" Win the battle!!!";
                processMsgElite(msg);
                break;
            default:
                Log.Debug("Message not processed :" + msg);
                break;
        }

        msg.process = true;

    }


    private void processMsgElite(GameMsg msg) {
        // Requires msg.bonus and its elite string; the text before the first '_' picks the unit.
        string[] items = msg.bonus.elite.Split('_');
        string unitId = items[0];

        FightUnit elite = new FightUnit(unitId);


        int originalLevel = elite.lv;
        // Adds Global.EXPLOIT to the unit's exploit and compares its level before and after to see
        // whether the gain caused a level-up.
        elite.exploitReal += Global.EXPLOIT;

        if (originalLevel < elite.lv)
        {
        }

    }


    private void proccessPlayerData(GameMsg msg)
    {
    }

    public void dump()
    {
        Log.Debug("==============");
        foreach (GameMsg gm in this.allEventsList)
            Log.Debug(gm);
    }

    /// <summary>
    /// count is a signed change: +1 for a gain such as a new friend and -1 when an occupation is
    /// lost.
    /// </summary>
    public delegate void MissionHandlerDelegate(string type, string targetName, int count);
}//class
