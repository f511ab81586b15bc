/*
 * Drives the game's own requests against a GameServer.Server that GameTest starts fresh for each
 * test: guest creation, the start-up load of definitions, nation, production orders and social
 * data, and saving. Guest creates a player with an empty name and password and returns its id. The
 * tests change state through requests, then call LoadNation again. That way each assertion reads
 * what the server kept rather than what is still in memory.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestEnv;

// The game's own requests (HTTPHelper, StartUpManager, Game.save) against the server stand-in.
public class ServerTests : GameTest
{
    static string Code(WebRequest r) { return WebUtils.getFieldFromXML(r.www.text, "code"); }

    /// <summary>
    /// Creates a guest through webCreatePlayer2 on the given account. The callback writes both the
    /// answer code and player_id into it. The code stays null until that callback runs, which is
    /// what Pump waits on for up to 10 seconds. The test requires the code to be "0".
    /// </summary>
    static string Guest(Account a)
    {
        string code = null;
        a.player_name = a.player_passwd = "";
        a.player_loginCode = "dayumi";
        HTTPHelper.instance.webCreatePlayer2(a, r => { code = Code(r); a.player_id = WebUtils.getFieldFromXML(r.www.text, "player_id"); });
        Pump(10, () => code != null);
        Assert.Equal("0", code);
        a.state = Account.State.TEST;
        return a.player_id;
    }

    [Fact]
    public void GuestStartUpLoadsDefinitionsNationOrdersAndSocial()
    {
        // The friend is made on a throwaway Account and "me" on Account.instance, so
        // Account.instance ends up holding me's id.
        string friend = Guest(new Account()), me = Guest(Account.instance);
        // The invite is sent while Account.instance carries the friend's id, then the id is
        // switched back, so the invite goes from friend to me.
        Account.instance.player_id = friend;
        HTTPHelper.instance.inviteFriend(new Player { id = me });
        Account.instance.player_id = me;
        // With the manager cleared, the SocialManager.instance read at the end is the one the
        // start-up load produced.
        SocialManager.instance = null;
        LoadNation();
        Assert.True(Definations.instance.inited);
        Assert.NotNull(PveMapDef.instance);
        Assert.Equal(me, Game.instance.myNation.s_owner.id);
        Building farm = Game.instance.myNation.s_buildings.First(b => b.s_typeID == "RB4");
        farm.s_productionState.building = farm;
        farm.s_productionState.produce("RO400");
        // The reload below must give back this seq_id, order and end tick.
        Pump(10, () => !string.IsNullOrEmpty(farm.s_productionState.seq_id));

        LoadNation();
        ProductionState ps = Game.instance.myNation.getBuildingByID(farm.uid).s_productionState;
        Assert.Equal(farm.s_productionState.seq_id, ps.seq_id);
        Assert.Equal("RO400", ps.s_orderID);
        Assert.Equal(farm.s_productionState.s_productTill_ticks, ps.s_productTill_ticks);
        Assert.Equal("invite", SocialManager.instance.getPlayerByID(friend).stateFriend);
        Assert.Contains(MsgManager.instance.allEventsList, m => m.type == GameMsg.MSG_FRND_INVITE && m.player.id == friend);
    }

    [Fact]
    public void SaveOfOnlineAccountIsReadBackByLaterLoad()
    {
        Guest(Account.instance);
        LoadNation();
        Game.instance.myNation.s_basicInfo.s_coins = 4321;
        Game.instance.myNation.s_expands.Add(new MyVector2(new Vector2(122, 95)));
        // Pump without a condition just runs frames for half a second, giving the save's request
        // time before the reload.
        Game.instance.save(true);
        Pump(0.5);
        LoadNation();
        Assert.Equal(4321, Game.instance.myNation.s_basicInfo.s_coins);
        Assert.Contains(Game.instance.myNation.s_expands, e => e.x == 122 && e.y == 95);
    }
}
