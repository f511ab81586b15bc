using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestEnv;

// Battle: campaign stages, a PvP raid and a social PvP fight, from the attack chosen through setup, turns, result and rewards to
// Home; the damage, AI and energy rules under them.
public class BattleTests : GameTest
{
    /// <summary>
    /// Finds the object by its hierarchy path and sends it a message; a null arg is passed on as
    /// the message's argument.
    /// </summary>
    static void Send(string obj, string method, object arg = null) => GameObject.Find(obj).SendMessage(method, arg);
    /// <summary>
    /// nth is 1-based among all objects of that name, so Press(x, 2) takes the second match. A
    /// press is a down followed by an up, as a real tap delivers it.
    /// </summary>
    static void Press(string button, int nth = 1) { GameObject b = EngineHost.FindAll(button).ElementAt(nth - 1); b.SendMessage("OnMouseDown"); b.SendMessage("OnMouseUp"); }
    /// <summary>
    /// Presses the first common-dialog button, then runs one frame before the caller goes on.
    /// </summary>
    static void Ok() { Press("CommonDlgButton(Clone)"); EngineHost.Frame(); }

    // A registered player (befriended by the given one) in Home, its nation loaded by the start-up steps, with the given units.
    Nation Nation(string[] units, string friend = null)
    {
        // The new player's id goes into both friendship routes below.
        string me = Register("fighter");
        // With a friend, the player invites it and the friend confirms, so both sides are friends
        // before Home loads. Without one, the array is empty and no request is made.
        var http = new System.Net.Http.HttpClient();
        foreach (var (route, a, b) in friend == null ? new (string, string, string)[0] : new[] { ("inviteFriend", me, friend), ("confirmFriend", friend, me) })
            http.GetStringAsync(server.Url + "General/" + route + "?player_id=" + a + "&friend_id=" + b).Wait();
        EngineHost.LoadScene("Home");
        // Besides a ready nation, this waits for a decoration at (110,100), the tile the raid test
        // later taps on the friend's map.
        Pump(20, () => Game.instance.myNation != null && Game.instance.myNation.isReady && MapManager.instance.getDecorAt(new Vector2(110, 100)) != null);
        Pump(5, () => GameObject.Find("LoadingBattleDlg(Clone)") == null);
        // The units are added to the nation that has just loaded, and that same object is
        // returned, so tests can read its values after the battle.
        foreach (string u in units) Game.instance.myNation.addFightUnit(new FightUnit(u));
        return Game.instance.myNation;
    }

    // The campaign map from the tool bar, and a press on its first plate.
    static void Campaign()
    {
        Press("MainToolBar/mainToolbar/Anchor_LR_mainToolbar/btnBattle");
        Press("PveMapDlg(Clone)/MAP_1/button");
    }

    // A raid on a land of the victim's, as MapController.confirmAttack sets it up.
    static void Raid(string victim, int count)
    {
        // The enemy is both the attacked player and the land's owner, and the land is the one at
        // (100,100).
        AttackContext ac = new AttackContext { purpose = AttackContext.PURPOSE.RAID, attackedCord = new Vector2(100, 100), bonusSum = 10 };
        ac.enemy = ac.landOwner = new Player { id = victim };
        // The enemy gets two groups of count units each, one of FU200 and one of FU230. The damage
        // test relies on the FU200 group being among the enemy units.
        foreach (string u in new[] { "FU200", "FU230" }) ac.fuContexts.Add(new FightUnitContext(new FightUnit(u), count));
        ac.pvpBonus = Definations.instance.getPvpBonusByLv();
        // The context is stored before the Battle scene loads, so the scene finds it already in
        // place.
        Game.instance.attackContext = ac;
        LoadingManager.LoadLevel("Battle");
    }

    /// <summary>
    /// Reads the tagged units again on every call, so a count reflects the moment it is taken.
    /// isPlayer splits the player's side from the enemy's.
    /// </summary>
    static BattleUnitRender[] Units(bool player) => GameObject.FindGameObjectsWithTag("unit").Select(g => g.GetComponent<BattleUnitRender>()).Where(r => r.unit.isPlayer == player).ToArray();

    // Waits for the Battle scene, confirms the land tab, picks the units of the given lineup cells and starts.
    static void Setup(params int[] cells)
    {
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        // The land tab is confirmed and a frame is run before the lineup cells are clicked.
        Press("scenePanel/landBtn");
        EngineHost.Frame();
        // Clicking the same cell again places another group of that cell's unit. Setup(0, 0) puts
        // two groups on the field, as the campaign test asserts.
        foreach (int i in cells) Send("lineupPanel/selectionUI", "onCellClickd", i);
        Press("lineupPanel/selectionUI/btnOk");
        // A confirmation dialog shows up only in some cases after OK, so it is closed only if it
        // is there.
        if (GameObject.Find("CommonDlg(Clone)") != null) Ok();
    }

    // Player turns: the next skill while its button is enabled, else a tap on the first enemy; until the result shows.
    static BattleEndDlg Fight(params int[] skills)
    {
        // The queue holds skill cell numbers used in order. Fight(5, 5) uses skill 5 on two of the
        // player's turns.
        var queue = new System.Collections.Generic.Queue<int>(skills);
        Pump(30, () =>
        {
            // Nothing is done unless the player's turn text is shown.
            if (GameObject.Find("BattleManagerObject/YourTurnInfoText") != null)
            {
                string cell = queue.Count > 0 ? "fightingPanel/skillPanel/cell" + queue.Peek() + "/btn" : null;
                // If the skill at the head of the queue is disabled, it stays queued and this turn
                // taps the first enemy instead. With an empty queue, every turn taps an enemy.
                if (cell != null && !GameObject.Find(cell).GetComponent<tk2dButton>().disabled) { queue.Dequeue(); Press(cell); }
                else if (Units(false).Length > 0) Send("BattleManagerObject", "onUnitSelected", Units(false)[0]);
            }
            // The lambda is the condition given to Pump and also plays the turns: each evaluation
            // may press or tap, and it returns true once the end dialog exists.
            return GameObject.Find("BattleEndDlg(Clone)") != null;
        });
        return GameObject.Find("BattleEndDlg(Clone)").GetComponent<BattleEndDlg>();
    }

    static string ServerFile(string id) => File.ReadAllText(Path.Combine(EngineHost.DataPath, "server", id + ".xml"));

    [Fact]
    public void CampaignStage_TwoGroupsAnEnemyTappedAndMissiles_WonUnitAndPlayerLevelUpsRewardsSavedAndHome()
    {
        // Twenty tanks, so that Setup(0, 0) can place two groups.
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray());
        int coins = n.s_basicInfo.s_coins;
        // 15 XP and 145 exploit put the player and the FU230 class just short of a level. The
        // win's rewards push both over, which brings up the unit's level-up dialog and then the
        // player's level 2 dialog.
        n.s_basicInfo.s_xp = 15;
        n.getFUClassByID("FU230").s_exploit = 145;
        Campaign();
        Setup(0, 0);
        Assert.Equal(2, Units(true).Length);
        Fight(5, 5);
        Press("BattleEndDlg(Clone)/okBtn");
        FULevelUpDlg fu = GameObject.Find("FULevelUpDlg(Clone)").GetComponent<FULevelUpDlg>();
        // The unit dialog names the class "Tank" and shows level 1.
        Assert.Equal(new[] { "Tank", "1" }, new[] { fu._unitsText.Text, fu._levelText.Text });
        Press("FULevelUpDlg(Clone)/okBtn");
        Pump(1);
        Press("BattleRewardsDlg(Clone)/okBtn");
        Pump(1);
        Assert.Equal("2", GameObject.Find("XPLevelUpDlg(Clone)").GetComponent<LevelUpDlg>()._txtLevel.Text);
        Press("XPLevelUpDlg(Clone)/okBtn");
        // The wait ends only once the reward voucher has reached the player's server file, so the
        // asserts below read saved data.
        Pump(10, () => Application.loadedLevelName == "Home" && ServerFile(Account.instance.player_id).Contains("<item typeID=\"Voucher\" count=\"1\" />"));
        Assert.Equal(2, n.s_basicInfo.lv);
        Assert.True(Game.instance.attackContext.isWin);
        Assert.Equal(1, n.s_owner.campainProgress);
        // The battle spends all the player's energy: it is 0 afterwards.
        Assert.Equal(0, n.s_basicInfo.Energy);
        Assert.True(n.s_basicInfo.s_coins >= coins + 50);
        // C="1" is asserted in the saved XML alongside the in-memory campaign progress of 1.
        Assert.Contains(" C=\"1\"", ServerFile(Account.instance.player_id));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CampaignStage_Lost_ReviveOneThenAllForCash_TheArmyKept()
    {
        // All three FU200 units are in one cell, and Setup(0) places them as one group. They fight
        // only by tapping, and the asserts show the battle is lost with all three lost.
        Nation n = Nation(new[] { "FU200", "FU200", "FU200" });
        int cash = n.s_basicInfo.s_cash;
        Campaign();
        Setup(0);
        Fight();
        KIAUnitCell cell = GameObject.Find("BattleEndDlg(Clone)/cellContainer/PLayedUnitCell(Clone)").GetComponent<KIAUnitCell>();
        Assert.Equal(3, cell.lossCount);
        // Reviving one lost unit costs 1 cash after its confirmation, leaving 2 losses.
        Press("BattleEndDlg(Clone)/cellContainer/PLayedUnitCell(Clone)/buyBtn");
        Ok();
        Assert.Equal(2, cell.lossCount);
        Assert.Equal(cash - 1, n.s_basicInfo.s_cash);
        // Restoring all brings back the other two for 2 more cash, so 3 cash is spent in total and
        // all three units remain afterwards.
        Press("BattleEndDlg(Clone)/restoreAllBtn");
        Ok();
        Assert.Equal(cash - 3, n.s_basicInfo.s_cash);
        Press("BattleEndDlg(Clone)/okBtn");
        Pump(10, () => Application.loadedLevelName == "Home");
        Assert.False(Game.instance.attackContext.isWin);
        // A lost stage leaves season 0 marked -1, not done.
        Assert.Equal(-1, n.s_pveMap.getSeasonByID(0).done);
        Assert.Equal(3, n.s_fightUnits.Count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PvpRaid_OnAVisitedFriend_Won_OccupationSubmittedAndBackToTheFriendsCity()
    {
        // The victim is registered first so that Nation can make it the new player's friend.
        string victim = Register("victim");
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray(), victim);
        string me = Account.instance.player_id;
        Press("MainToolBar/mainToolbar/Anchor_LR_mainToolbar/socialBtn");
        Pump(0.5);
        // Scrolls the friends list to the victim's cell by its index, so that visitBtn acts on
        // that friend.
        Send("SocialDlg(Clone)/friendsUI/scrollView", "FloatToByIndex", Array.FindIndex(SocialDlg.instance().friendsUI.scrollView.GetComponentsInChildren<SocialCell>(), c => c.player.id == victim));
        Pump(0.5);
        Press("SocialDlg(Clone)/friendsUI/visitBtn");
        Pump(5, () => Game.instance.currentNation.s_owner.id == victim && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        Press("SocialIndicator/stateAttack/fightBtn");
        // Taps the map tile that Nation waited for, which picks the land to attack before the
        // confirmation.
        Send("MapController", "OnTap", "110,100");
        EngineHost.Frame();
        Press("SocialIndicator/stateAttackConfirm/confirmBtn");
        Setup(0, 0);
        Fight();
        Press("BattleEndDlg(Clone)/okBtn");
        Pump(1);
        Press("BattleRewardsDlg(Clone)/okBtn");
        // The raid's result is confirmed by an occ element with the attacker's id in the victim's
        // saved file.
        Pump(10, () => Application.loadedLevelName == "Home" && ServerFile(victim).Contains("<occ by=\"" + me + "\""));
        Pump(5, () => MapManager.instance.isReady && MapManager.instance.getDecorAt(new Vector2(110, 100)) != null && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        // After the raid the game returns to the friend's city, not to the player's own.
        Assert.Equal(victim, Game.instance.currentNation.s_owner.id);
        Assert.Contains("victim", SocialIndicator.instance._txtName.Text);
        Assert.Equal(AttackContext.PURPOSE.RAID, Game.instance.attackContext.purpose);
        Assert.Equal("occupy", Game.instance.attackContext.enemy.statePvp);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void NpcOccupier_FoughtOffFromHome_RecaptureSubmitted()
    {
        // Waits for the occupier icon that the new player's home gets from an NPC. The asserts
        // below check that the occupier is one of Config.NPC_ID_LIST and that it is saved in the
        // player's file.
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray());
        Pump(5, () => GameObject.Find("OccupierIcon(Clone)") != null);
        Player npc = n.s_occupiers[0];
        Assert.Contains(npc.id, Config.NPC_ID_LIST);
        Assert.Contains("<occ by=\"" + npc.id + "\"", ServerFile(Account.instance.player_id));
        Press("OccupierIcon(Clone)/avatar");
        Press("OccupierIcon(Clone)/detail/attackBtn");
        // Attacking from the occupier's detail panel sets the retake purpose before any battle
        // setup.
        Assert.Equal(AttackContext.PURPOSE.AUTORETAKE, Game.instance.attackContext.purpose);
        Setup(0, 0);
        Fight(5, 5);
        Press("BattleEndDlg(Clone)/okBtn");
        // A win removes the NPC's occ element from the player's saved file and removes the NPC
        // from the nation's occupiers.
        Pump(10, () => Application.loadedLevelName == "Home" && !ServerFile(Account.instance.player_id).Contains("<occ by=\"" + npc.id + "\""));
        Assert.DoesNotContain(npc, n.s_occupiers);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SocialPvp_Surrendered_IsALossCountedForTheDay()
    {
        string victim = Register("victim");
        Nation n = Nation(new[] { "FU200", "FU200" });
        int today = LocalData.instance.todayPvpCount;
        Press("MainToolBar/mainToolbar/Anchor_LR_mainToolbar/pvpBtn");
        // The PvP tab must have picked an opponent with its PvP context before the attack button
        // is pressed.
        Pump(3, () => SocialDlg.instance() != null && SocialDlg.instance().pvpUI.curPlayer?.pvpContext != null);
        Press("SocialDlg(Clone)/pvpUI/attackBtn");
        Assert.Equal(AttackContext.PURPOSE.PVP_DEFENSE, Game.instance.attackContext.purpose);
        Setup(0);
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        // The lineup's back button during a turn, once confirmed, is a surrender: the end dialog
        // shows the defeat text.
        Press("lineupPanel/_btnBack");
        Ok();
        Pump(5, () => GameObject.Find("BattleEndDlg(Clone)") != null);
        Assert.Equal(Localization.instance.Get("defeat_desc"), GameObject.Find("BattleEndDlg(Clone)").GetComponent<BattleEndDlg>().greetingText.Text);
        Press("BattleEndDlg(Clone)/okBtn");
        Pump(10, () => Application.loadedLevelName == "Home");
        // A surrender writes no occupation into the victim's file. It still adds one to today's
        // PvP count and leaves both units.
        Assert.DoesNotContain("<occ", ServerFile(victim));
        Assert.Equal(today + 1, LocalData.instance.todayPvpCount);
        Assert.Equal(0, n.s_owner.pvpBatlesWon);
        Assert.Equal(2, n.s_fightUnits.Count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void BackKey_BeforeTheLineupsOkLeavesForHome_AfterItAsksToAbortAndItsOkEndsTheBattleLost()
    {
        Nation(new[] { "FU200" });
        Campaign();
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        // Escape before the lineup's OK leaves the battle straight for Home, with no dialog.
        EngineHost.PressKey(KeyCode.Escape);
        Pump(10, () => Application.loadedLevelName == "Home" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        Campaign();
        Setup(0);
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        // The same key after the lineup's OK asks first: a dialog titled ABORT, whose OK ends the
        // battle as a defeat.
        EngineHost.PressKey(KeyCode.Escape);
        Pump(1, () => GameObject.Find("CommonDlg(Clone)") != null);
        Assert.Equal(Localization.instance.Get("ABORT"), GameObject.Find("CommonDlg(Clone)/c_Title").GetComponent<SpriteText>().Text);
        Ok();
        Pump(5, () => GameObject.Find("BattleEndDlg(Clone)") != null);
        Assert.Equal(Localization.instance.Get("defeat_desc"), GameObject.Find("BattleEndDlg(Clone)").GetComponent<BattleEndDlg>().greetingText.Text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ArmySetup_TerrainTabsPickersAndPlacingBack()
    {
        // 60 FU200 and 2 FU100: the counts asserted below show FU200 under land and FU100 under
        // sea, with nothing under sky.
        Nation(Enumerable.Repeat("FU200", 60).Concat(new[] { "FU100", "FU100" }).ToArray());
        Campaign();
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        Assert.Equal(new[] { "60", "2", "0" }, new[] { "txtCountLand", "txtCountSea", "txtCountSky" }.Select(t => GameObject.Find("scenePanel/" + t).GetComponent<SpriteText>().Text));
        Press("scenePanel/airBtn");
        // The air tab sets the player's battle type to SKY.
        Assert.Equal(Global.BattleType.SKY, GameObject.Find("BattleManagerObject").GetComponent<BattleManager>().battleTypePlayer);
        Press("scenePanel/seeBtn");
        EngineHost.Frame();
        FightUnitCell cell = GameObject.Find("lineupPanel/selectionUI/cells").transform.GetChild(0).GetComponent<FightUnitCell>();
        Assert.Equal("FU100", cell.originalFightUnit.s_typeID);
        Press("scenePanel/landBtn");
        EngineHost.Frame();
        // Pressed twice, each time followed by a frame, before cells are clicked.
        Press("scenePanel/landBtn");
        EngineHost.Frame();
        // Six clicks place five groups and leave 10 in the cell: 60 units in groups of 10 give 50
        // on the field. The sixth click places nothing more.
        for (int i = 0; i < 6; i++) Send("lineupPanel/selectionUI", "onCellClickd", 0);
        cell = GameObject.Find("lineupPanel/selectionUI/cells").transform.GetChild(0).GetComponent<FightUnitCell>();
        Assert.Equal(5, Units(true).Length);
        Assert.Equal(10, cell.count);
        // Selecting one of the player's own placed groups takes it back: 4 groups on the field and
        // 20 in the cell.
        Send("BattleManagerObject", "onUnitSelected", Units(true)[0]);
        Pump(0.1);
        Assert.Equal(4, Units(true).Length);
        Assert.Equal(20, cell.count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Energy_BoughtWithCash_TooLittleCashOpensTheStoreThatClosesByItsBack()
    {
        Nation n = Nation(new[] { "FU200" });
        Campaign();
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        // The values are set after the scene loads, so the purchase starts from 3 energy and 20
        // cash.
        n.s_basicInfo.Energy = 3;
        n.s_basicInfo.s_cash = 20;
        Press("fightingPanel/energyBtn");
        Ok();
        // One purchase brings energy to 10 for 2 cash.
        Assert.Equal(new[] { 10, 18 }, new[] { n.s_basicInfo.Energy, n.s_basicInfo.s_cash });
        n.s_basicInfo.Energy = 0;
        n.s_basicInfo.s_cash = 0;
        // With no cash, the same purchase opens the cash store with its top bar. The store's back
        // button closes both and leaves energy at 0.
        Press("fightingPanel/energyBtn");
        Ok();
        Pump(0.1);
        Assert.NotNull(GameObject.Find("TopBar(Clone)"));
        Press("SuperCarrotsDlg(Clone)/backBtn");
        Pump(0.1);
        Assert.Null(GameObject.Find("SuperCarrotsDlg(Clone)"));
        Assert.Null(GameObject.Find("TopBar(Clone)"));
        Assert.Equal(0, n.s_basicInfo.Energy);
    }

    [Fact]
    public void Damage_GreatAndPoorTargets_ScaledByGroupSize()
    {
        string victim = Register("victim");
        Nation(Enumerable.Repeat("FU230", 3).ToArray());
        // Three tanks in one group against the raid's groups of two units each.
        Raid(victim, 2);
        Setup(0);
        FightUnit tank = Units(true)[0].unit, bunny = Units(false).First(r => r.unit.s_typeID == "FU200").unit;
        BattleDamageData great = new BattleDamageData(tank, bunny), poor = new BattleDamageData(bunny, tank);
        // Restraint is 1 for tank on bunny and -1 the other way round.
        Assert.Equal(new[] { 1f, -1f }, new[] { great.restraint, poor.restraint });
        // 18 attack x 3 tanks x 0.8 x 2 - 4 defence x 0.8 x 2 bunnies
        Assert.Equal(80f, great.baseDamage, 3);
        // A critical hit triples the base damage: 80 becomes 240.
        Assert.Equal(great.isCritical ? 240f : 80f, great.finalDamage, 3);
        Assert.Equal(0f, poor.baseDamage);
        // A zero base damage still gives a final damage between 1 and 3.
        Assert.InRange(poor.finalDamage, 1f, 3f);
    }

    [Fact]
    public void BuffSkill_CostsEnergy_RaisesCrits_AndTheEnemyTurnHitsOneGroup()
    {
        string victim = Register("victim");
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray());
        // Enemy groups of one unit, so their turn does little.
        Raid(victim, 1);
        Setup(0, 0);
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        int energy = n.s_basicInfo.Energy;
        // Skill cell 1 costs 3 energy and sets every player unit's critical rate to 0.2.
        Press("fightingPanel/skillPanel/cell1/btn");
        Pump(5, () => GameObject.Find("BattleManagerObject/OpponentTurnInfoText") != null);
        Assert.Equal(energy - 3, n.s_basicInfo.Energy);
        Assert.All(Units(true), r => Assert.Equal(0.2f, r.unit.ability.criticleHitRate, 3));
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        // The enemy's turn that follows hurts exactly one of the player's groups.
        Assert.Single(Units(true), r => r._fuCurHp < r._fuTotalHp);
        Assert.Empty(EngineHost.Errors);
    }
}
