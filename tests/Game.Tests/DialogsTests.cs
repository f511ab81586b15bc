/*
 * Drives a registered player's Home through its dialogs by sending OnMouseDown and OnMouseUp
 * messages to scene objects found by path, pumping the engine host between steps, and then checks
 * the nation's coins, cash, missions, friends and messages. Each test registers and loads Home
 * through GoHome. LoginAs acts as a restart into an account: it resets the host and clears the
 * singletons that would carry the last session's data before Home loads again. Found, Friends and
 * Friend open and close the social dialog themselves so tests can chain them, and NoErrors asserts
 * the host logged no error.
 */
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestEnv;

// Dialogs: missions, tutorial, backpack, store, rewards, social, inbox, from a registered player's Home.
public class DialogsTests : GameTest
{
    /// <summary>
    /// Acts as a restart into another account. The host is reset, the account's id, name and state
    /// are set, and the social, message, tutorial, mission and nation singletons are cleared so
    /// Home rebuilds them for this player. State 3 is the value StartTests sees after a
    /// registration. MissionContainerManager's instance field is not public, so it is cleared by
    /// reflection; otherwise the previous player's container would still be there.
    /// </summary>
    protected static Nation LoginAs(string id, string name)
    {
        EngineHost.Reset();
        Account.instance.player_id = id; Account.instance.player_name = name; Account.instance.state = 3;
        SocialManager.instance = null; MsgManager.instance.reset(); SocialLocalDataManager.instance = null;
        TotrialCenter.instance = null; MissionManager._instance = null; Game.instance.myNation = Game.instance.currentNation = null;
        typeof(MissionContainerManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        return GoHome();
    }

    /// <summary>
    /// Sends a GET to the test server with both ids and blocks until the answer arrives, so the
    /// server has changed before the test goes on. The raid test passes further parameters through
    /// friend, starting with an ampersand, which leaves friend_id empty:
    /// "...&amp;friend_id=&amp;result=W&amp;tax=12...".
    /// </summary>
    void Call(string route, string me, string friend) => new System.Net.Http.HttpClient().GetStringAsync(server.Url + route + "?player_id=" + me + "&friend_id=" + friend).Wait();

    /// <summary>
    /// A press as the buttons take it, down then up, with no frame between them.
    /// </summary>
    static void Press(string button) { Send(button, "OnMouseDown"); Send(button, "OnMouseUp"); }

    // The main menu from the tool bar's up button, then one of its buttons.
    static void Menu(string button)
    {
        Press("Anchor_LR_mainToolbar/upBtn");
        Press("MainMenuDlg(Clone)/" + button);
        // Half a second lets the chosen dialog open before the caller looks for it.
        Pump(0.5);
    }

    // Players listed from the social dialog's buttons: found by a name typed in, the top fame (no name), or the ranking;
    // the first cell's button pressed (its invite; its visit closes the list), and the list closed with its button.
    static SocialCell[] Found(string name, string button = "findBtn", string cellButton = null)
    {
        // The social dialog is opened only when not already showing, so consecutive calls reuse
        // it.
        if (!SocialDlg.instance()) Press("Anchor_LR_mainToolbar/socialBtn");
        Press("SocialDlg(Clone)/" + button);
        // Only the find button opens the inviting dialog with its name field; the frame lets the
        // field exist before it is looked up, and a null name presses moreFBtn instead of the
        // search.
        if (button == "findBtn")
        {
            EngineHost.Frame();
            GameObject.Find("InvitingDlg(Clone)/txtFindName").GetComponent<UITextField>().SetInputText(name);
            Press(name == null ? "InvitingDlg(Clone)/moreFBtn" : "InvitingDlg(Clone)/searchBtn");
        }
        // Waits up to three seconds for the list, then a tenth more so its cells are built before
        // they are read.
        Pump(3, () => PlayerListUI.instance != null);
        Pump(0.1);
        // Cells are taken before any press, because the visit and the close button both make the
        // list go away.
        var cells = PlayerListUI.instance.GetComponentsInChildren<SocialCell>();
        // Found by name, so this presses the first PlayerInfoCell the scene returns.
        if (cellButton != null) Press("PlayerInfoCell(Clone)/" + cellButton);
        // The visit leaves for the other player's nation, so there is no list to close then.
        if (cellButton != "visitFBtn") Press(PlayerListUI.instance.name + "/closeBtn");
        // Waits for the list to go, so the next call starts from the social dialog alone.
        Pump(0.5, () => !PlayerListUI.instance);
        return cells;
    }

    /// <summary>
    /// Reopens the social dialog so the friends tab is rebuilt from current data. It returns the
    /// sorted names of the cells whose friend state equals state, leaving out the governor friend
    /// from Definations. The tests use pending, invite and friend.
    /// </summary>
    static string[] Friends(string state)
    {
        if (SocialDlg.instance()) Press("SocialDlg(Clone)/backBtn");
        Pump(0.5, () => !SocialDlg.instance());
        Press("Anchor_LR_mainToolbar/socialBtn");
        Pump(0.5);
        var names = SocialDlg.instance().friendsUI.scrollView.GetComponentsInChildren<SocialCell>().Where(c => c.player.stateFriend == state && c.player.id != Definations.instance.govfriend.id).Select(c => c.player._name).OrderBy(n => n).ToArray();
        return names;
    }

    /// <summary>
    /// Loads Home and waits up to 20 seconds until the player's nation is ready and the mission
    /// manager has initialised. It then waits a further 1.5 seconds before the first press and
    /// returns the nation, so tests can read its coins, cash and missions directly.
    /// </summary>
    protected static Nation GoHome()
    {
        EngineHost.LoadScene("Home");
        Pump(20, () => Game.instance.myNation != null && Game.instance.myNation.isReady && MissionManager._instance != null && MissionManager._instance.isInited);
        Pump(1.5);
        return Game.instance.myNation;
    }

    /// <summary>
    /// If no active object has that path, GameObject.Find gives null and the SendMessage call
    /// throws, ending the test there.
    /// </summary>
    protected static void Send(string obj, string method, object arg = null) => GameObject.Find(obj).SendMessage(method, arg);
    /// <summary>
    /// Presses the nth common-dialog button, counted from one in the order FindAll returns them;
    /// which choice an index means depends on the dialog shown. The frame before lets the dialog
    /// build its buttons, and the frame after lets the press take effect.
    /// </summary>
    static void Press(int nth) { EngineHost.Frame(); GameObject b = EngineHost.FindAll("CommonDlgButton(Clone)").ElementAt(nth - 1); b.SendMessage("OnMouseDown"); b.SendMessage("OnMouseUp"); EngineHost.Frame(); }

    // The friends tab's cell of that name brought to the centre, and the tab's button pressed.
    static void Friend(string name, string button)
    {
        // The index is the cell's place among the tab's cells, and it is -1 if no cell has that
        // name. The pause lets the scroll arrive before the button is pressed.
        Send("SocialDlg(Clone)/friendsUI/scrollView", "FloatToByIndex", Array.FindIndex(SocialDlg.instance().friendsUI.scrollView.GetComponentsInChildren<SocialCell>(), c => c.player._name == name));
        Pump(1);
        Press("SocialDlg(Clone)/friendsUI/" + button);
        Pump(1);
    }

    /// <summary>
    /// Fails the test if the host recorded any error while it ran.
    /// </summary>
    static void NoErrors() => Assert.Empty(EngineHost.Errors);

    // The rewards dialog's OK once it shows.
    static void Reward()
    {
        // Waits up to five seconds for the dialog, then a tenth more before pressing OK.
        Pump(5, () => GameObject.Find("MissionRewardsDlg(Clone)") != null);
        Pump(0.1);
        Press("MissionRewardsDlg(Clone)/okBtn");
    }

    // The mission bar's cell of that mission tapped as its scroll hands a tap on: down, click, up.
    static void TapMission(Mission m)
    {
        // findIndexByMission with a null mission finds the ad cell, as the first test uses.
        int at = MissionBar.instance.findIndexByMission(m);
        Send("MissionBar", "CellClick_Down", at);
        Send("MissionBar", "CellSelected", at);
        Send("MissionBar", "CellClick_Up");
    }

    [Fact]
    public void HarvestedGiftAdvancesTheRightMissionItsRewardIsCreditedAndKeptAndTheNextOpensBehindTheAdCell()
    {
        // Register returns the new player's id, which the restart at the end needs.
        string me = Register("misser");
        Nation n = GoHome();
        MissionData g = n.s_missionGroup;
        // A new player starts with missions 1001 and 2001, sorted so the order of the list does
        // not matter.
        Assert.Equal(new[] { "1001", "2001" }, g.s_missions.Select(m => m.s_ID).OrderBy(x => x));
        Press("NewbieBonusManager(Clone)/newbieBtn");
        Press("NewbieBonusDlg(Clone)/okBtn");   // its 50 coins count as a harvest
        // The harvest finishes 1001, while 2001's first target still reads 30.
        Assert.True(g.getMissionByID("1001").isFinished);
        Assert.Equal(30, g.getMissionByID("2001").s_targets[0].s_count);
        // Coins are read after the gift, so the 50 checked below is 1001's reward alone.
        int coins = n.s_basicInfo.s_coins;
        Reward();
        Assert.Equal(coins + 50, n.s_basicInfo.s_coins);
        Assert.Equal(new[] { "1001" }, g.finished);
        // 1001 moves to finished, and 1002 takes its place beside 2001.
        Assert.Equal(new[] { "1002", "2001" }, g.s_missions.Select(m => m.s_ID).OrderBy(x => x));
        Pump(1);
        Assert.Null(GameObject.Find("MissionRewardsDlg(Clone)"));
        int at = MissionBar.instance.findIndexByMission(g.getMissionByID("1002"));
        // The ad cell, found by a null mission, sits somewhere before 1002's cell.
        Assert.InRange(MissionBar.instance.findIndexByMission(null), 0, at - 1);
        TapMission(g.getMissionByID("1002"));
        Assert.Equal("An army", MisUI_Ditailed.instance.title.Text);
        NoErrors();
        // LoginAs reloads the nation, so equal coins show the reward was saved.
        Assert.Equal(coins + 50, LoginAs(me, "misser").s_basicInfo.s_coins);   // after a restart
    }

    [Fact]
    public void TwoMissionsFinishedBeforeARestartAreRewardedInTurnAndTheBackKeyTakesTheSecond()
    {
        string me = Register("twice1");
        Nation n = GoHome();
        TapMission(n.s_missionGroup.getMissionByID("1001"));
        // skipAllBtn and the first dialog button finish the shown mission outright, and the wait
        // shows the detail moving on to Oil rush.
        Press("MissionUI(Clone)/ditailed/skipAllBtn");
        Press(1);
        Pump(3, () => MisUI_Ditailed.instance.title.Text == "Oil rush");
        Press("MissionUI(Clone)/ditailed/skipAllBtn");
        Press(1);
        Pump(1);
        // Neither reward has been claimed, and the restart must offer both.
        n = LoginAs(me, "twice1");
        int coins = n.s_basicInfo.s_coins;
        Pump(3);   // both fly out to the rewards dialog
        Press("MissionRewardsDlg(Clone)/okBtn");
        Pump(0.5);
        // The first OK claims one reward, and the dialog stays open for the second.
        Assert.Single(n.s_missionGroup.finished);
        Assert.NotNull(GameObject.Find("MissionRewardsDlg(Clone)"));
        // The back key claims the second one as OK would.
        EngineHost.PressKey(KeyCode.Escape);
        Pump(0.5);
        Assert.Equal(new[] { "1001", "2001" }, n.s_missionGroup.finished.OrderBy(x => x));
        // Together the two add 150 coins: 1001's 50, seen in the first test, plus 100 for 2001.
        Assert.Equal(coins + 150, n.s_basicInfo.s_coins);
        Assert.Null(GameObject.Find("MissionRewardsDlg(Clone)"));
        NoErrors();
    }

    [Fact]
    public void GuideOfACoinTargetOpensTheIndustryShop()
    {
        Register("guider");
        Nation n = GoHome();
        TapMission(n.s_missionGroup.getMissionByID("1001"));
        Pump(0.5);
        Assert.NotNull(MissionUI.instance);
        // The guide of 1001's coin target leaves the mission dialog for the shop.
        Press("targetCell(Clone)/guideBtn");
        Pump(1);
        Assert.Null(GameObject.Find("MissionUI(Clone)"));
        Assert.NotNull(GameObject.Find("Shop(Clone)"));
        NoErrors();
    }

    [Fact]
    public void GuideOfTheVisitTargetVisitsTheGovernorAsAFriend()
    {
        Register("visitor");
        Nation n = GoHome();
        TapMission(n.s_missionGroup.getMissionByID("2001"));
        Pump(0.5);
        Press("targetCell(Clone)/guideBtn");   // the visit's: the oil target has none
        // Waits until the current nation is the one owned by id 98 and is ready.
        Pump(5, () => Game.instance.currentNation.s_owner.id == "98" && Game.instance.currentNation.isReady);
        Assert.True(Game.instance.currentNation.canSocial());
        Assert.False(SocialIndicator.instance.stateInvateFriend.activeSelf);
        // After the guide alone, the visit target's count is still 0.
        Assert.Equal(0, n.s_missionGroup.getMissionByID("2001").s_targets[1].s_count);
        NoErrors();
    }

    [Fact]
    public void TutorialAdvancesAsThePlayerDoesEachStepAndResumesAfterARestart()
    {
        // With this second argument, Home shows the welcome dialog awaited below.
        Register("tutor", 5);
        Nation n = GoHome();
        Pump(3, () => GameObject.Find("WelcomeDlg(Clone)") != null);
        // s_totrial holds the tutorial step: 1 at the welcome, 2 after the mission tap, 3 after
        // leaving the mission's detail.
        Assert.Equal(1, n.s_missionGroup.s_totrial);
        Press("WelcomeDlg(Clone)/continueBtn");
        Assert.True(TotrialCenter.instance.objStep1.activeSelf);
        TapMission(n.s_missionGroup.getMissionByID("1001"));
        Assert.Equal(2, n.s_missionGroup.s_totrial);
        Press("MissionUI(Clone)/ditailed/backBtn");
        Assert.Equal(3, n.s_missionGroup.s_totrial);
        Assert.True(TotrialCenter.instance.objStep3.activeSelf);
        NoErrors();
        // A restart within the same account, clearing only the tutorial, mission and nation
        // singletons, unlike LoginAs, which also sets the account's fields.
        EngineHost.Reset();
        TotrialCenter.instance = null; MissionManager._instance = null; Game.instance.myNation = Game.instance.currentNation = null;
        typeof(MissionContainerManager).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        n = GoHome();
        // Step 3 was saved, and the tutorial resumes there.
        Assert.Equal(3, n.s_missionGroup.s_totrial);
        Assert.True(TotrialCenter.instance.objStep3.activeSelf);
    }

    [Fact]
    public void TutorialSkippedFromTheWelcomeDialogStaysFinished()
    {
        Register("skipper", 5);
        Nation n = GoHome();
        Pump(3, () => GameObject.Find("WelcomeDlg(Clone)") != null);
        Press("WelcomeDlg(Clone)/skipBtn");
        Assert.True(TotrialCenter.instance.isFinished());
        // Skipping leaves the step past 37, where isFinished already agrees, and the account's
        // state stays 3.
        Assert.True(n.s_missionGroup.s_totrial > 37);
        Assert.Equal(3, Account.instance.state);
    }

    [Fact]
    public void StorePurchaseEndsUnpaidUnlessTheStoreAnswersPaid()
    {
        Register("buyer");
        Nation n = GoHome();
        TapMission(n.s_missionGroup.getMissionByID("1001"));
        Press("MissionUI(Clone)/ditailed/skipAllBtn");
        Press(1);
        Assert.True(n.s_missionGroup.getMissionByID("1001").isFinished);
        // Skipping 1001 leaves 18 cash.
        Assert.Equal(18, n.s_basicInfo.s_cash);
        Reward();
        Pump(3, () => MisUI_Ditailed.instance.title.Text == "Oil rush");
        // Cash of 1 cannot pay for skipping Oil rush, so the confirmation leads to the super
        // carrots dialog.
        n.s_basicInfo.s_cash = 1;
        Press("MissionUI(Clone)/ditailed/skipAllBtn");
        Press(1);
        Pump(0.5);
        Press("SuperCarrotsDlg(Clone)/buyBtn1");
        Press(1);
        Pump(1);
        // With no paid answer from the store, the purchase changes nothing.
        Assert.Equal(1, n.s_basicInfo.s_cash);
        try
        {
            // TestAnswersPaid is static, so the finally block sets it back for later tests even
            // when an assertion fails.
            Evsarix.VirtualStore.VirtualStore.TestAnswersPaid = true;
            Press("SuperCarrotsDlg(Clone)/buyBtn2");
            Press(1);
            Pump(1);
            // The second pack adds 55 to the 1 left, giving 56.
            Assert.Equal(56, n.s_basicInfo.s_cash);
        }
        finally { Evsarix.VirtualStore.VirtualStore.TestAnswersPaid = false; }
        Press(1);   // the purchase's notice
        Press("SuperCarrotsDlg(Clone)/backBtn");
        Press("MissionUI(Clone)/ditailed/skipAllBtn");   // the bought cash pays for Oil rush
        Press(1);
        Reward();
        Pump(3, () => MisUI_Ditailed.instance.title.Text == "An army");
        Press("MissionUI(Clone)/ditailed/skipAllBtn");
        Press(1);
        Reward();
        // Finished keeps the order in which the missions were done.
        Assert.Equal(new[] { "1001", "2001", "1002" }, n.s_missionGroup.finished);
        NoErrors();
    }

    [Fact]
    public void FriendFoundByNameIsInvitedConfirmedOrRejectedAndInvitedAgainOnAVisit()
    {
        // GoHome opens as the last player registered; the friends lists below are read from that
        // player's side.
        string bob = Register("bob"), carol = Register("carol"), alice = Register("alice");
        GoHome();
        // A name that no player has gives an empty list.
        Assert.Empty(Found("nobody"));
        Found("bob", cellButton: "btn");
        Found("carol", cellButton: "btn");
        EngineHost.PressKey(KeyCode.Escape);   // with the found list closed, the back key closes the social dialog under it
        Pump(0.5, () => !SocialDlg.instance());
        Assert.Equal("Home", Application.loadedLevelName);
        Pump(1);
        // Invites the player sent show as pending on the sender's side.
        Assert.Equal(new[] { "bob", "carol" }, Friends("pending"));
        LoginAs(bob, "bob");
        // The same invite shows as invite on the receiver's side.
        Assert.Equal(new[] { "alice" }, Friends("invite"));
        Friend("alice", "confirmBtn");
        Assert.Equal(new[] { "alice" }, Friends("friend"));
        LoginAs(carol, "carol");
        Friends("invite");
        Friend("alice", "rejectBtn");
        Assert.Empty(Friends("invite"));
        LoginAs(alice, "alice");
        // After one confirm and one reject, the sender has nothing pending and one friend.
        Assert.Empty(Friends("pending"));
        Assert.Equal(new[] { "bob" }, Friends("friend"));
        // The ranking lists all three players, and top fame lists the two others.
        Assert.Equal(3, Found(null, "rankingBtn").Length);
        Assert.Equal(new[] { "bob", "carol" }, Found(null).Select(c => c.player._name).OrderBy(n => n));
        EngineHost.PressKey(KeyCode.Escape);   // with the top fame closed, the back key closes the social dialog under it
        Pump(0.5, () => !SocialDlg.instance());
        Assert.Equal("Home", Application.loadedLevelName);
        Found("carol", cellButton: "visitFBtn");
        // The visited player is not a friend, so the indicator offers an invite once the nation
        // loads.
        Pump(5, () => Game.instance.currentNation.s_owner.id == carol && GameObject.Find("SocialIndicator/stateInvateFriend/inviteBtn") != null);
        Press("SocialIndicator/stateInvateFriend/inviteBtn");
        Pump(1);
        // The invite is read from the visited player's save file on the server, with the inviter
        // written there in state invite.
        Assert.Contains("<friend id=\"" + alice + "\" state=\"invite\"", System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.DataPath, "server", carol + ".xml")));
        NoErrors();
    }

    [Fact]
    public void PlayerOccupiedByARaidIsLootedForItsTaxOnceTillTheNextLoot()
    {
        string victim = Register("victim"), raider = Register("raider");
        Call("General/submitOccupy", raider, "&result=W&tax=12&x=100&y=100&victim_id=" + victim);   // the raid's end, as BattleEndDlg sends it
        Nation n = GoHome();
        int coins = n.s_basicInfo.s_coins;
        Press("Anchor_LR_mainToolbar/socialBtn");
        Pump(0.5);
        Press("SocialDlg(Clone)/histListBtn");
        Press("SocialDlg(Clone)/hitListUI/lootBtn");
        // Waits until the first loot has paid before pressing again.
        Pump(3, () => n.s_basicInfo.s_coins != coins);
        Press("SocialDlg(Clone)/hitListUI/lootBtn");
        Pump(1);
        // Only the 12 tax was paid; the second press added nothing.
        Assert.Equal(coins + 12, n.s_basicInfo.s_coins);
        Assert.Equal(3, SocialDlg.instance().hitListUI.curPlayer.loots);
        NoErrors();
    }

    [Fact]
    public void InboxShowsUnreadFirstKeepsReadMarksAndDeletes()
    {
        string bob = Register("bob"), carol = Register("carol"), alice = Register("alice");
        Call("General/inviteFriend", alice, bob);
        LoginAs(bob, "bob");
        // The invite sent through the server arrives as one unread message.
        Pump(3, () => MsgManager.instance.unreadMsgCount == 1);
        SpriteText text = GameObject.Find("Anchor_LR_mainToolbar/msgCount").GetComponent<SpriteText>();
        Pump(0.1);
        Assert.Equal("1", text.Text);
        Menu("inboxBtn");
        // Opening the inbox clears the tool bar's unread count.
        Assert.Equal("", text.Text);
        Press("MsgSystemDlg(Clone)/inviteBtn");
        Transform all = GameObject.Find("MsgSystemDlg(Clone)/views/allScroll").transform, invites = GameObject.Find("MsgSystemDlg(Clone)/views/inviteScroll").transform;
        // The invites tab sits at x 0, and the all list is moved out to -2000.
        Assert.Equal(new[] { -2000f, 0f }, new[] { all.localPosition.x, invites.localPosition.x });
        Assert.Equal("alice", invites.Find("Cells").GetComponentsInChildren<MsgCell>().Single().gameMsg.player._name);
        Press("MsgSystemDlg(Clone)/views/inviteScroll");   // a touch on the list
        NoErrors();
        MsgManager.instance.reset();
        // After a reset the messages are read again, and the first one has kept its read mark.
        Assert.True(MsgManager.instance.getAllEvents()[0].read);
        Call("General/inviteFriend", carol, bob);
        // pullMessage fetches the second invite without a restart.
        MsgManager.instance.pullMessage();
        Pump(3, () => text.Text == "1");
        Press("MsgSystemDlg(Clone)/closeBtn");
        Pump(0.1);
        Menu("inboxBtn");
        MsgCell[] cells = GameObject.Find("MsgSystemDlg(Clone)").GetComponent<MsgSystemDlg>().allScroll.GetComponentsInChildren<MsgCell>();
        // The unread message is listed first.
        Assert.Equal(new[] { "carol", "alice" }, cells.Select(c => c.gameMsg.player._name));
        // The second cell's button, on the earlier invite, deletes it, so only the later one is
        // left after a reset.
        cells[1].btn.SendMessage("OnMouseDown"); cells[1].btn.SendMessage("OnMouseUp");
        MsgManager.instance.reset();
        Assert.Equal(new[] { "carol" }, MsgManager.instance.getAllEvents().Select(m => m.player._name));
        NoErrors();
    }

    [Fact]
    public void SocialAndBackpackTabsSwitchWhenPressed()
    {
        Register("tabber");
        GoHome();
        // A local Press that hides the class's Press in this test and adds a tenth of a second
        // after each press.
        void Press(string b) { Send(b, "OnMouseDown"); Send(b, "OnMouseUp"); Pump(0.1); }
        Press("Anchor_LR_mainToolbar/socialBtn");
        SocialDlg social = SocialDlg.instance();
        Press("SocialDlg(Clone)/pvpBtn");
        // The shown tab sits at y 0, and the hidden one at -2000.
        Assert.Equal(new[] { 0f, -2000f }, new[] { social.pvpUI.transform.localPosition.y, social.friendsUI.transform.localPosition.y });
        Press("SocialDlg(Clone)/backBtn");
        Menu("inventoryBtn");
        Press("BpackDlg(Clone)/dectorsBtn");
        BpackDlg pack = GameObject.Find("BpackDlg(Clone)").GetComponent<BpackDlg>();
        // The backpack's shown page sits at y 308, and the hidden one at -2000.
        Assert.Equal(new[] { 308f, -2000f }, new[] { pack.dectorsPage.transform.localPosition.y, pack.unitsPage.transform.localPosition.y });
        Press("BpackDlg(Clone)/backBtn");
        Assert.Null(GameObject.Find("BpackDlg(Clone)"));
        NoErrors();
    }

    [Fact]
    public void HotSaleCancelledBoughtIntoTheBackpackRefusedWithTooLittleThenSoldAndPlacedFromTheBackpack()
    {
        Register("saler");
        Nation n = GoHome();
        // The building count is kept to check the placement at the end.
        int count = n.s_buildings.Count;
        Press("ActivityManager(Clone)/saleBtn");
        Pump(0.2);
        Press("HotSaleDlg(Clone)/buyBtn");
        Press(2);
        // The second choice leaves cash at 20.
        Assert.Equal(20, n.s_basicInfo.s_cash);
        Press("HotSaleDlg(Clone)/buyBtn");
        Press(1);
        Press("HotSaleDlg(Clone)/buyBtn");
        Press(1);
        // Two buys at 2 cash each take 20 to 16 and put two OB0041 in the backpack.
        Assert.Equal(16, n.s_basicInfo.s_cash);
        Assert.Equal(2, n.s_bPack.Find("OB0041").s_count);
        n.s_basicInfo.s_cash = 1;
        Pump(0.2);
        Press("HotSaleDlg(Clone)/buyBtn");
        // With 1 cash, the buy opens the not-enough dialog instead of buying.
        Assert.Equal(Localization.instance.Get("NOT_ENOUGH_SUPER_CARROTS"), CommonDlg.instance.c_Title.Text);
        Press(2);
        Assert.Equal(1, n.s_basicInfo.s_cash);
        Press("HotSaleDlg(Clone)/backBtn");
        Pump(0.2);
        Assert.Null(GameObject.Find("HotSaleDlg(Clone)"));
        int coins = n.s_basicInfo.s_coins;
        Menu("inventoryBtn");
        Press("BpackDlg(Clone)/dectorsBtn");
        Pump(0.5);
        BpackCell cell = GameObject.Find("BpackDlg(Clone)").GetComponent<BpackDlg>().dectorsPage.GetComponentsInChildren<BpackCell>()[0];
        Send("BpackDlg(Clone)", "onCellClick", cell.transform);
        // The first decor cell's dialog and its second choice sell one OB0041 for 5 coins.
        Press(2);
        Assert.Equal(1, n.s_bPack.Find("OB0041").s_count);
        Assert.Equal(coins + 5, n.s_basicInfo.s_coins);
        cell.placeBtn.SendMessage("OnMouseDown"); cell.placeBtn.SendMessage("OnMouseUp");
        Pump(0.5);
        // Confirming the spot takes the last OB0041 out of the backpack and adds one building.
        Press("MainToolBar/group_Level_2/btnOK");
        Pump(1);
        Assert.Null(n.s_bPack.Find("OB0041"));
        Assert.Equal(count + 1, n.s_buildings.Count);
        NoErrors();
    }

    [Fact]
    public void NewbieGiftsComeAfterTheirWaitsAcrossRestartsThenTheDailyReward()
    {
        string id = Register("giftee");
        GoHome();
        Press("NewbieBonusManager(Clone)/newbieBtn");
        Press("NewbieBonusDlg(Clone)/okBtn");
        Nation n = LoginAs(id, "giftee");
        // The first gift leaves step 1 and 550 coins, and after the restart its button stays
        // hidden while the next gift waits.
        Assert.Equal(new[] { 1, 550 }, new[] { n.s_nbData.s_step, n.s_basicInfo.s_coins });
        Assert.False(NewbieBonusManager.getInstance().newbieBtn.gameObject.activeSelf);
        for (int gift = 2; gift <= 3; gift++)
        {
            n.s_nbData.s_till = DateTime.UtcNow;   // the gift's wait is over
            Pump(1, () => GameObject.Find("NewbieBonusManager(Clone)/newbieBtn") != null);
            Press("NewbieBonusManager(Clone)/newbieBtn");
            Pump(0.1);
            // Gift 3 lists 200 coins and 20 each of the second and third resources.
            if (gift == 3) Assert.Equal(new[] { "+200", "+0", "+20", "+20", "+0" }, new[] { "coinObj", "res0Obj", "res1Obj", "res2Obj", "res3Obj" }.Select(o => GameObject.Find("NewbieBonusDlg(Clone)/" + o + "/text").GetComponent<SpriteText>().Text));
            Press("NewbieBonusDlg(Clone)/okBtn");
        }
        // 850 coins is 550 plus 100 from gift 2 and 200 from gift 3.
        Assert.Equal(new[] { 850, 110, 120, 120 }, new[] { n.s_basicInfo.s_coins, n.s_basicInfo.s_res0, n.s_basicInfo.s_res1, n.s_basicInfo.s_res2 });
        n = LoginAs(id, "giftee");
        Pump(3, () => GameObject.Find("NewbieBonusManager(Clone)/newbieBtn") != null);
        Press("NewbieBonusManager(Clone)/newbieBtn");
        Pump(0.1);
        Press("DailyRewardsDlg(Clone)/getBtn");
        // The daily reward adds 100 coins, taking 850 to 950.
        Assert.Equal(950, n.s_basicInfo.s_coins);
        Press("DailyRewardsDlg(Clone)/okBtn");
        Pump(0.1);
        Assert.Null(GameObject.Find("DailyRewardsDlg(Clone)"));
        LoginAs(id, "giftee");
        Pump(1);
        // Once claimed, a new login offers no daily reward.
        Assert.False(NewbieBonusManager.getInstance().isDailyTime);
        NoErrors();
    }

    [Fact]
    public void FacebookConnectWithoutASignInShowsTheFailure()
    {
        Register("faced");
        Nation n = GoHome();
        Press("Anchor_LR_mainToolbar/socialBtn");
        Pump(0.5);
        Press("SocialDlg(Clone)/findBtn");
        Pump(0.1);
        // With no sign-in available, connecting shows the failure dialog, leaves no loading
        // overlay and stores no id.
        Press("InvitingDlg(Clone)/connectBtn");
        Pump(1);
        Assert.Equal(Localization.instance.Get("fb_login_failed"), GameObject.Find("OopsDlg(Clone)").GetComponent<OopsDlg>().text.Text);
        Assert.Null(GameObject.Find("loadingPrefab(Clone)"));
        Assert.True(string.IsNullOrEmpty(n.s_missionGroup.fbid));
        NoErrors();
    }
}
