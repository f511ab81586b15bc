/*
 * Drives the Home scene by sending engine messages to named GameObjects, and checks the live
 * Nation model, the map and the MapController after each step. GoHome loads the scene and hands
 * back the nation that the UI goes on changing, so later asserts on it see each effect. Send,
 * Press, Menu and Friend wrap this in taps and button presses, with a short pump after each
 * message so next-frame handlers run. Each test registers its own player before going home. Most
 * tests end by asserting that EngineHost collected no errors. Reload gives a second view of what
 * was saved.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestEnv;

// Home: a registered player's map, build shop, production, speed-up, harvest, edit mode, expansion, visits.
public class HomeTests : GameTest
{
    /// <summary>
    /// Waits in two phases. The first ends when the nation is ready and a decor stands at 110,100,
    /// the tile where later tests find the starting GB0 building. The second ends when the battle
    /// loading dialog is gone and occupiers are loaded. Tests call this before touching the map.
    /// </summary>
    static Nation GoHome()
    {
        EngineHost.LoadScene("Home");
        Pump(20, () => Game.instance.myNation != null && Game.instance.myNation.isReady && MapManager.instance.getDecorAt(new Vector2(110, 100)) != null);
        Pump(5, () => GameObject.Find("LoadingBattleDlg(Clone)") == null && Game.instance.myNation.s_occupiers.Count > 0);
        return Game.instance.myNation;
    }

    // The nation as the server keeps it, loaded again as at a restart, once this session's requests are done without errors.
    static Nation Reload()
    {
        // Gives pending requests time to finish before the error log is checked, so a failed save
        // fails the test here rather than showing up as a wrong value after the reload.
        Pump(2);
        Assert.Empty(EngineHost.Errors);
        EngineHost.LoadScene("EmptyScene");
        return LoadNation();
    }

    /// <summary>
    /// GameObject.Find takes a hierarchy path and returns null for a missing object, so a wrong
    /// path ends in a NullReferenceException rather than a silent no-op.
    /// </summary>
    static void Send(string obj, string method, object arg = null)
    {
        GameObject.Find(obj).SendMessage(method, arg);
        Pump(0.1);
    }

    /// <summary>
    /// A tap is a down message then an up message, each followed by Send's short pump.
    /// </summary>
    static void Press(string button) { Send(button, "OnMouseDown"); Send(button, "OnMouseUp"); }

    // The main menu from the tool bar's up button, then one of its buttons.
    static void Menu(string button)
    {
        Press("Anchor_LR_mainToolbar/upBtn");
        Press("MainMenuDlg(Clone)/" + button);
        // The extra half pump lets the chosen dialog open before the caller looks for its
        // children.
        Pump(0.5);
    }

    // The social dialog from the tool bar, the friends tab's cell of that player brought to the centre, and the tab's button pressed.
    static void Friend(string id, string button)
    {
        Press("Anchor_LR_mainToolbar/socialBtn");
        Pump(0.5);
        // Sends the index of the SocialCell whose player id matches. FindIndex gives -1 when no
        // cell matches, and that -1 is sent unchanged.
        Send("SocialDlg(Clone)/friendsUI/scrollView", "FloatToByIndex", Array.FindIndex(SocialDlg.instance().friendsUI.scrollView.GetComponentsInChildren<SocialCell>(), c => c.player.id == id));
        Pump(0.5);
        // The button is found under friendsUI and acts on the cell the scroll view has just
        // centred.
        Press("SocialDlg(Clone)/friendsUI/" + button);
    }

    [Fact]
    public void MapIsBuiltZoomedAndPanned()
    {
        Register("homer8");
        GoHome();
        TMXMapRender render = MapManager.instance.GetComponent<TMXMapRender>();
        Assert.Single(render.layers);
        // Reads the GeoType of three fixed tiles of the starting map. The expected 1, 2 and 4 come
        // from the map data.
        Assert.Equal(new[] { 1, 2, 4 }, new[] { new Vector2(105, 95), new Vector2(99, 88), new Vector2(100, 90) }.Select(c => MapManager.instance.getTileAt(c).GeoType));
        float scale = render.transform.localScale.x;
        Send("MapManager", "ZoomOut");
        Assert.True(render.transform.localScale.x < scale);
        float x = render.transform.position.x;
        // A drag of 100000 pixels is far wider than the map. The assert lets the x position move
        // by at least one unit but no further than the map's pixel width.
        Send("MapController", "OnDrag", "100000,0");
        Assert.InRange(render.transform.position.x, x + 1, render.tmx.mapWidthInPixel);
    }

    [Fact]
    public void BuyAndPlaceABuilding()
    {
        Register("homer1");
        Nation n = GoHome();
        int coins = n.s_basicInfo.s_coins, count = n.s_buildings.Count;
        Menu("buildBtn");
        // Picks the gov tab. Cell 0 is its first item, and picking it moves MapController from
        // state 0 to 2 before OK.
        Press("Shop(Clone)/govBtn");
        Send("Shop(Clone)", "onCellClicked", 0);
        Assert.Equal(2, MapController.instance.state);
        Press("group_Level_2/btnOK");
        Pump(1);
        Assert.Equal(count + 1, n.s_buildings.Count);
        Assert.True(n.s_basicInfo.s_coins < coins);
        // New buildings are appended, so Last() is the purchase, and a non-empty uid shows an id
        // was assigned to it.
        Assert.Equal("GB0", n.s_buildings.Last().s_typeID);
        Assert.False(string.IsNullOrEmpty(n.s_buildings.Last().uid));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BuyingAtTheMapsEdgePlacesAndChargesNothing()
    {
        Register("edger");
        Nation n = GoHome();
        int coins = n.s_basicInfo.s_coins, count = n.s_buildings.Count;
        // Drags toward the far corner so the shop's default placement lands at the map's edge. The
        // purchase there must change neither the building count nor the coins.
        Send("MapController", "OnDrag", "100000,100000");
        Menu("buildBtn");
        Send("Shop(Clone)", "onCellClicked", 0);
        Press("group_Level_2/btnOK");
        Pump(1);
        Assert.Equal(count, n.s_buildings.Count);
        Assert.Equal(coins, n.s_basicInfo.s_coins);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void OrderStoppedRefundsWhatItTook_OrderSpeedUpAndHarvest()
    {
        Register("homer2");
        Nation n = GoHome();
        Building farm = n.s_buildings.First(b => b.s_typeID == "RB4");
        int before = n.s_basicInfo.s_coins;
        // Tile 106,96 holds the RB4 farm. An idle building opens ProducingDlg, while one with an
        // order opens SpeedUpDlg.
        Send("MapController", "OnTap", "106,96");
        Send("ProducingDlg(Clone)", "onCellClicked", 0);
        // A non-empty seq_id marks the order as taken, and only after that does a second tap open
        // the speed-up dialog.
        Pump(5, () => !string.IsNullOrEmpty(farm.s_productionState.seq_id));
        Send("MapController", "OnTap", "106,96");
        Press("SpeedUpDlg(Clone)/btnStop");
        Pump(5, () => farm.state == Building.STATE.IDLE);
        Assert.Equal(before, n.s_basicInfo.s_coins);   // a crop order takes no coins, so Stop gives none back
        Send("MapController", "OnTap", "106,96");
        Send("ProducingDlg(Clone)", "onCellClicked", 0);
        // The state turns PRODUCTING at once on the click, before the seq_id comes back.
        Assert.Equal(Building.STATE.PRODUCTING, farm.state);
        Pump(5, () => !string.IsNullOrEmpty(farm.s_productionState.seq_id));
        int cash = n.s_basicInfo.s_cash, coins = n.s_basicInfo.s_coins;
        Send("MapController", "OnTap", "106,96");
        // Paying to finish the order takes cash and leaves the farm MATURE. The next tap then
        // harvests it.
        Press("SpeedUpDlg(Clone)/_btnOk");
        Pump(0.5);
        Assert.True(n.s_basicInfo.s_cash < cash);
        Assert.Equal(Building.STATE.MATURE, farm.state);
        Send("MapController", "OnTap", "106,96");
        Pump(10, () => n.s_basicInfo.s_coins != coins);
        // One harvest of this crop adds exactly 15 coins, and the farm is idle again.
        Assert.Equal(coins + 15, n.s_basicInfo.s_coins);
        Assert.Equal(Building.STATE.IDLE, farm.state);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BuildingUpgradedSpedUpAndKeptAtItsNewLevel()
    {
        Register("homer10");
        Nation n = GoHome();
        Building farm = n.s_buildings.First(b => b.s_typeID == "RB4");
        Send("MapController", "OnTap", "106,96");
        Press("ProducingDlg(Clone)/upgradeBtn");
        // An upgrade sets s_buildState's seq_id rather than s_productionState's, so that is the
        // field waited on.
        Pump(5, () => !string.IsNullOrEmpty(farm.s_buildState.seq_id));
        Send("MapController", "OnTap", "106,96");
        Press("SpeedUpDlg(Clone)/_btnOk");
        Pump(5, () => farm.state == Building.STATE.IDLE);
        // The building is looked up by uid in the reloaded nation. s_lv must be 1 after one
        // upgrade.
        Building after = Reload().getBuildingByID(farm.uid);
        Assert.Equal(1, after.s_lv);
        Assert.Equal(Building.STATE.IDLE, after.state);
    }

    [Fact]
    public void TrainingATankAdvancesMission1002AndUnlocks1003()
    {
        Register("trainer");
        Nation n = GoHome();
        // Two crop orders at the farm, then cell 1 of the building at 114,104. Each pass orders,
        // speeds up and collects.
        foreach ((string tile, int cell) in new[] { ("106,96", 0), ("106,96", 0), ("114,104", 1) })
        {
            Send("MapController", "OnTap", tile);
            Send("ProducingDlg(Clone)", "onCellClicked", cell);
            // activeDecor is the building just tapped, so the same wait works for both tiles.
            Pump(5, () => !string.IsNullOrEmpty(((Building)MapController.instance.activeDecor.model).s_productionState.seq_id));
            Send("MapController", "OnTap", tile);
            Press("SpeedUpDlg(Clone)/_btnOk");
            Send("MapController", "OnTap", tile);
            Pump(1);
            // The rewards dialog shows only on passes that finish a mission, so it is closed only
            // if present.
            if (GameObject.Find("MissionRewardsDlg(Clone)")) Press("MissionRewardsDlg(Clone)/okBtn");
        }
        // The finished list keeps the missions in order.
        Assert.Equal(new[] { "1001", "1002" }, n.s_missionGroup.finished);
        Assert.NotNull(n.s_missionGroup.getMissionByID("1003"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TrainedUnitShowsInTheBackpackAndIsPlacedOnTheMap()
    {
        Register("homer9");
        Nation n = GoHome();
        Send("MapController", "OnTap", "114,104");
        Send("ProducingDlg(Clone)", "onCellClicked", 0);
        // 114,104 is the MB0_0 building. Its cell 0 trains the unit that later shows as Rifle
        // Bunny.
        Pump(5, () => !string.IsNullOrEmpty(n.s_buildings.First(b => b.s_typeID == "MB0_0").s_productionState.seq_id));
        Send("MapController", "OnTap", "114,104");
        Press("SpeedUpDlg(Clone)/_btnOk");
        Send("MapController", "OnTap", "114,104");
        // Collecting puts exactly one unit in the backpack.
        Pump(5, () => n.s_bPack.s_units.Count == 1);
        Menu("inventoryBtn");
        BpackCell cell = GameObject.Find("BpackDlg(Clone)").GetComponent<BpackDlg>().unitsPage.GetComponentsInChildren<BpackCell>()[0];
        Assert.Equal("Rifle Bunny", cell.nameText.Text);
        Press("BpackCell_PlaceUnit(Clone)/placeBtn");
        // Tapping the producing building's own tile and pressing OK must leave s_fightUnits empty.
        // The free tile 102,97 is accepted next.
        Send("MapController", "OnTap", "114,104");
        Press("group_Level_2/btnOK");
        Assert.Empty(n.s_fightUnits);
        Send("MapController", "OnTap", "102,97");
        Press("group_Level_2/btnOK");
        Assert.Equal(new Vector2(102, 97), n.s_fightUnits.Single().pos);
        // Once placed, the unit is no longer in the saved backpack.
        Assert.Empty(Reload().s_bPack.s_units);
    }

    [Fact]
    public void TenthStartAsksForARating_LaterClosesItAndItAsksAgainFiveStartsOn()
    {
        Register("rater");
        // Starts into Home, each loading the nation from the server, until the prompt shows; how many it took.
        int Starts()
        {
            // Clearing both nation references makes GoHome wait for a fresh load each round. After
            // 20 starts without the prompt it returns 0, which fails the asserts.
            for (int i = 1; i <= 20; i++)
            {
                Game.instance.myNation = Game.instance.currentNation = null;
                GoHome();
                if (GameObject.Find("RateItNowDlg_New(Clone)")) return i;
            }
            return 0;
        }
        Assert.Equal(10, Starts());
        Press("RateItNowDlg_New(Clone)/laterBtn");
        Assert.Null(GameObject.Find("RateItNowDlg_New(Clone)"));
        // Lets the Later choice settle before the count of starts begins again.
        Pump(0.5);
        Assert.Equal(5, Starts());
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void MoveAndSellABuilding()
    {
        Register("homer3");
        Nation n = GoHome();
        Building house = n.s_buildings.First(b => b.s_typeID == "GB0");
        Menu("editBtn");
        // In edit mode the first tap selects the GB0 at 110,100, and the second picks 110,98 as
        // its new tile for OK to confirm.
        Send("MapController", "OnTap", "110,100");
        Send("MapController", "OnTap", "110,98");
        Press("group_Level_2/btnOK");
        Pump(1);
        Assert.Equal(new Vector2(110, 98), house.pos);
        int coins = n.s_basicInfo.s_coins;
        Send("MapController", "OnTap", "110,98");
        Press("group_Level_2/btnSell");
        Press("MainToolBar/doneBtn");
        Pump(1);
        Assert.DoesNotContain(house, n.s_buildings);
        // Selling pays exactly the sale value of the building's current level, and Done returns
        // MapController to state 0.
        Assert.Equal(coins + house.level.sale, n.s_basicInfo.s_coins);
        Assert.Null(MapManager.instance.getDecorAt(new Vector2(110, 98)));
        Assert.Equal(0, MapController.instance.state);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ExpandLand()
    {
        Register("homer4");
        Nation n = GoHome();
        Menu("buildBtn");
        Press("Shop(Clone)/expansionBtn");
        Press("Shop(Clone)/expandBtn");
        Assert.Equal(5, MapController.instance.state);
        // The indicator's anchor tile is read before OK so it can be checked against the new
        // expansion list.
        Vector2 plot = MapController.instance.indicator.anchorTileCord;
        Press("group_Level_2/btnOK");
        // One expansion brings the new player to 7 plots and leaves exactly 0 coins.
        Assert.Equal(7, n.s_expands.Count);
        Assert.True(n.isInExpands(plot));
        Assert.Equal(0, n.s_basicInfo.s_coins);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TooLittleCashShowsTheNotEnoughDialog()
    {
        Register("homer5");
        Nation n = GoHome();
        // Only the client's copy is lowered to 1 cash. The fifth decor cell costs more, so the
        // not-enough dialog opens, nothing is placed and the cash stays 1.
        n.s_basicInfo.s_cash = 1;
        Menu("buildBtn");
        Press("Shop(Clone)/dectorsBtn");
        Send("Shop(Clone)", "onCellClicked", 4);
        Assert.NotNull(GameObject.Find("CommonDlg(Clone)"));
        Assert.Equal(0, MapController.instance.state);
        Assert.Equal(1, n.s_basicInfo.s_cash);
    }

    [Fact]
    public void FriendPickedInTheListVisitedItsRipeOrderHelpedAndRemoved()
    {
        // Bob registers last and is the player in session until the account is switched to alice.
        string alice = Register("alice7"), bob = Register("bob7");
        GoHome();
        Send("MapController", "OnTap", "106,96");
        Send("ProducingDlg(Clone)", "onCellClicked", 0);
        Pump(5, () => !string.IsNullOrEmpty(Game.instance.myNation.s_buildings.First(b => b.s_typeID == "RB4").s_productionState.seq_id));
        Send("MapController", "OnTap", "106,96");
        Press("SpeedUpDlg(Clone)/_btnOk");
        // Before leaving, bob has a ripe farm order at 106,96 and has invited alice.
        HTTPHelper.instance.inviteFriend(new Player { id = alice });
        Pump(1);
        EngineHost.LoadScene("EmptyScene");
        Pump(0.2);
        Account.instance.player_id = alice;
        Account.instance.player_name = "alice7";
        Game.instance.myNation = Game.instance.currentNation = null;
        // Clearing the nation references and SocialManager.instance makes GoHome and the friends
        // list load afresh for alice before she confirms bob.
        SocialManager.instance = null;
        HTTPHelper.instance.confirmFriend(new Player { id = bob });
        Pump(1);
        Nation me = GoHome();
        int coins = me.s_basicInfo.s_coins;
        Friend(bob, "visitBtn");
        // The visit is done when the current nation belongs to bob and the loading dialog has
        // closed.
        Pump(5, () => Game.instance.currentNation.s_owner.id == bob && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        Send("MapController", "OnTap", "106,96");
        Pump(10, () => me.s_basicInfo.s_coins > coins);
        // Helping bob's ripe farm pays alice exactly 50 coins and counts one social action toward
        // bob.
        Assert.Equal(coins + 50, me.s_basicInfo.s_coins);
        Assert.Equal(1, SocialLocalDataManager.instance.getSocialCount(bob));
        Friend(bob, "removeBtn");
        Pump(3, () => !SocialManager.instance.getFriends().Exists(p => p.id == bob));
        // Removal is checked in alice's saved server file, where no friend entry for bob may
        // remain.
        Assert.DoesNotContain("friend id=\"" + bob + "\"", System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.DataPath, "server", alice + ".xml")));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PlacingOverABuildingIsAConflictAndOkDoesNothing()
    {
        Register("homer9");
        Nation n = GoHome();
        int coins = n.s_basicInfo.s_coins, count = n.s_buildings.Count;
        Menu("buildBtn");
        Send("Shop(Clone)", "onCellClicked", 0);
        // 110,100 already holds GB0, so the indicator shows a conflict, OK adds nothing and only
        // Cancel leaves placement.
        Send("MapController", "OnTap", "110,100");
        Assert.Equal(MapIndicator.IndicatorState.STATE_CONFLICT, MapController.instance.indicator.state);
        Press("group_Level_2/btnOK");
        Assert.Equal(count, n.s_buildings.Count);
        Press("group_Level_2/btnCancel");
        Assert.Equal(0, MapController.instance.state);
        Assert.Equal(coins, n.s_basicInfo.s_coins);
        // Assert.Same checks that the same GB0 instance still owns that tile.
        Assert.Same(n.s_buildings.First(b => b.s_typeID == "GB0"), MapManager.instance.getDecorAt(new Vector2(110, 100)).model);
    }
}
