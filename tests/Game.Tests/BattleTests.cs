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
    static void Send(string obj, string method, object arg = null) => GameObject.Find(obj).SendMessage(method, arg);
    static void Press(string button) { Send(button, "OnMouseDown"); Send(button, "OnMouseUp"); }
    static void Ok() { Send("CommonDlg(Clone)", "onClick", ButtonType.OK); EngineHost.Frame(); }

    // A registered player's nation loaded by the start-up steps, its missions loaded as Home does, the tutorial done, with the given units.
    static Nation Nation(params string[] units)
    {
        Register("fighter");
        Account.instance.state = 3;
        Task t = new Task();
        foreach (Task s in new Task[] { new S0_LoadDefination(), new S05_LoadPvEDefination(), new LoadMeOffline() }) t.addTask(s);
        bool done = false;
        t.taskCompleteDelegate = x => done = true;
        t.start();
        Pump(10, () => done);
        TotrialCenter.instanceFirstCall().skip();
        MissionManager.getInstance().Load();
        foreach (string u in units) Game.instance.myNation.addFightUnit(new FightUnit(u));
        return Game.instance.myNation;
    }

    // The campaign map's first plate, as a tap on it.
    static void Campaign()
    {
        UnityEngine.Object.Instantiate(Resources.Load("pelrotoPrefab/PveMapDlg"));
        Send("PveMapDlg(Clone)/MAP_1", "mapPlateClicked");
    }

    // A raid on a land of the victim's, as MapController.confirmAttack sets it up (or the social PvP fight, PVP_DEFENSE).
    static void Raid(string victim, int count, AttackContext.PURPOSE purpose = AttackContext.PURPOSE.RAID)
    {
        AttackContext ac = new AttackContext { purpose = purpose, attackedCord = new Vector2(100, 100), bonusSum = 10 };
        ac.enemy = ac.landOwner = new Player { id = victim };
        foreach (string u in new[] { "FU200", "FU230" }) ac.fuContexts.Add(new FightUnitContext(new FightUnit(u), count));
        ac.pvpBonus = Definations.instance.getPvpBonusByLv();
        Game.instance.attackContext = ac;
        LoadingManager.LoadLevel("Battle");
    }

    static BattleUnitRender[] Units(bool player) => GameObject.FindGameObjectsWithTag("unit").Select(g => g.GetComponent<BattleUnitRender>()).Where(r => r.unit.isPlayer == player).ToArray();

    // Waits for the Battle scene, confirms the land tab, picks the units of the given lineup cells and starts.
    static void Setup(params int[] cells)
    {
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        Send("scenePanel", "onResetSession", GameObject.Find("scenePanel/landBtn").GetComponent<tk2dButton>());
        EngineHost.Frame();
        foreach (int i in cells) Send("lineupPanel/selectionUI", "onCellClickd", i);
        Send("lineupPanel", "onOkBtnClicked");
        if (GameObject.Find("CommonDlg(Clone)") != null) Ok();
    }

    // Player turns: the next skill while its button is enabled, else a tap on the first enemy; until the result shows.
    static BattleEndDlg Fight(params int[] skills)
    {
        var queue = new System.Collections.Generic.Queue<int>(skills);
        Pump(30, () =>
        {
            if (GameObject.Find("BattleManagerObject/YourTurnInfoText") != null)
            {
                string cell = queue.Count > 0 ? "fightingPanel/skillPanel/cell" + queue.Peek() + "/btn" : null;
                if (cell != null && !GameObject.Find(cell).GetComponent<tk2dButton>().disabled) { queue.Dequeue(); Press(cell); }
                else if (Units(false).Length > 0) BattleManager.findInstance().onUnitSelected(Units(false)[0]);
            }
            return GameObject.Find("BattleEndDlg(Clone)") != null;
        });
        return GameObject.Find("BattleEndDlg(Clone)").GetComponent<BattleEndDlg>();
    }

    [Fact]
    public void CampaignStage_WonWithMissiles_ProgressRewardsAndHome()
    {
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray());
        int coins = n.s_basicInfo.s_coins;
        n.s_basicInfo.s_xp = 15;
        Campaign();
        Setup(0, 0);
        Fight(5, 5).onOkBtn();
        Pump(1);
        Send("BattleRewardsDlg(Clone)", "onOkBtn");
        Pump(1);
        Send("XPLevelUpDlg(Clone)", "DestroyLevelUp");
        Pump(10, () => Application.loadedLevelName == "Home");
        Assert.Equal(2, n.s_basicInfo.lv);
        Assert.True(Game.instance.attackContext.isWin);
        Assert.Equal(0, n.s_pveMap.getSeasonByID(0).done);
        Assert.Equal(1, n.s_owner.campainProgress);
        Assert.Equal(0, n.s_basicInfo.Energy);
        Assert.True(n.s_basicInfo.s_coins >= coins + 50);
        Assert.Equal(1, n.s_bPack.Find("Voucher").s_count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void CampaignStage_Lost_ReviveCostsCashAndTheRestOfTheFallenLeave()
    {
        Nation n = Nation("FU200", "FU200", "FU200");
        int cash = n.s_basicInfo.s_cash;
        Campaign();
        Setup(0);
        BattleEndDlg end = Fight();
        KIAUnitCell cell = GameObject.Find("BattleEndDlg(Clone)/cellContainer/PLayedUnitCell(Clone)").GetComponent<KIAUnitCell>();
        Assert.Equal(3, cell.lossCount);
        cell.onBuyBtn();
        Ok();
        Assert.Equal(2, cell.lossCount);
        Assert.Equal(cash - 1, n.s_basicInfo.s_cash);
        end.onOkBtn();
        Pump(10, () => Application.loadedLevelName == "Home");
        Assert.False(Game.instance.attackContext.isWin);
        Assert.Equal(-1, n.s_pveMap.getSeasonByID(0).done);
        Assert.Single(n.s_fightUnits);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void PvpRaid_Won_OccupationSubmittedAndPvpBonusGiven()
    {
        string victim = Register("victim");
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray());
        int coins = n.s_basicInfo.s_coins;
        n.getFUClassByID("FU230").s_exploit = 145;
        Raid(victim, 1);
        Setup(0, 0);
        Fight().onOkBtn();
        Pump(1);
        Send("FULevelUpDlg(Clone)", "OnClickDown");
        Pump(1);
        Send("BattleRewardsDlg(Clone)", "onOkBtn");
        Pump(10, () => Application.loadedLevelName == "Home" && File.ReadAllText(Path.Combine(EngineHost.DataPath, "server", victim + ".xml")).Contains("<occ by=\"" + Account.instance.player_id + "\""));
        Assert.Equal("occupy", Game.instance.attackContext.enemy.statePvp);
        Assert.True(n.s_basicInfo.s_coins >= coins + 40);
        Assert.Equal(1, new FightUnit("FU230").lv);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SocialPvp_Surrendered_IsALossCountedForTheDay()
    {
        string victim = Register("victim");
        Nation n = Nation("FU200", "FU200");
        int today = LocalData.instance.todayPvpCount;
        Raid(victim, 1, AttackContext.PURPOSE.PVP_DEFENSE);
        Setup(0);
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        Press("lineupPanel/_btnBack");
        Ok();
        Pump(5, () => GameObject.Find("BattleEndDlg(Clone)") != null);
        Assert.Equal(Localization.instance.Get("defeat_desc"), GameObject.Find("BattleEndDlg(Clone)").GetComponent<BattleEndDlg>().greetingText.Text);
        Send("BattleEndDlg(Clone)", "onOkBtn");
        Pump(10, () => Application.loadedLevelName == "Home");
        Assert.DoesNotContain("<occ", File.ReadAllText(Path.Combine(EngineHost.DataPath, "server", victim + ".xml")));
        Assert.Equal(today + 1, LocalData.instance.todayPvpCount);
        Assert.Equal(0, n.s_owner.pvpBatlesWon);
        Assert.Equal(2, n.s_fightUnits.Count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void ArmySetup_TerrainTabsPickersAndPlacingBack()
    {
        Nation(Enumerable.Repeat("FU200", 60).Concat(new[] { "FU100", "FU100" }).ToArray());
        Campaign();
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        Assert.Equal(new[] { "60", "2", "0" }, new[] { "txtCountLand", "txtCountSea", "txtCountSky" }.Select(t => GameObject.Find("scenePanel/" + t).GetComponent<SpriteText>().Text));
        tk2dButton sea = GameObject.Find("scenePanel/seeBtn").GetComponent<tk2dButton>(), land = GameObject.Find("scenePanel/landBtn").GetComponent<tk2dButton>();
        Send("scenePanel", "onStartSeaBattle", sea);
        EngineHost.Frame();
        FightUnitCell cell = GameObject.Find("lineupPanel/selectionUI/cells").transform.GetChild(0).GetComponent<FightUnitCell>();
        Assert.Equal("FU100", cell.originalFightUnit.s_typeID);
        Send("scenePanel", "onResetSession", land);
        EngineHost.Frame();
        Send("scenePanel", "onResetSession", land);
        EngineHost.Frame();
        for (int i = 0; i < 6; i++) Send("lineupPanel/selectionUI", "onCellClickd", 0);
        cell = GameObject.Find("lineupPanel/selectionUI/cells").transform.GetChild(0).GetComponent<FightUnitCell>();
        Assert.Equal(5, Units(true).Length);
        Assert.Equal(10, cell.count);
        BattleManager.findInstance().onUnitSelected(Units(true)[0]);
        Pump(0.1);
        Assert.Equal(4, Units(true).Length);
        Assert.Equal(20, cell.count);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void Energy_BoughtWithCash_TooLittleCashOpensTheStore()
    {
        Nation n = Nation("FU200");
        Campaign();
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        n.s_basicInfo.Energy = 3;
        n.s_basicInfo.s_cash = 20;
        Send("fightingPanel", "onEnergyBtn");
        Ok();
        Assert.Equal(new[] { 10, 18 }, new[] { n.s_basicInfo.Energy, n.s_basicInfo.s_cash });
        n.s_basicInfo.Energy = 0;
        n.s_basicInfo.s_cash = 0;
        Send("fightingPanel", "onEnergyBtn");
        Ok();
        Pump(0.1);
        Assert.NotNull(GameObject.Find("SuperCarrotsDlg(Clone)"));
        Assert.Equal(0, n.s_basicInfo.Energy);
    }

    [Fact]
    public void Damage_GreatAndPoorTargets_ScaledByGroupSize()
    {
        string victim = Register("victim");
        Nation(Enumerable.Repeat("FU230", 3).ToArray());
        Raid(victim, 2);
        Setup(0);
        FightUnit tank = Units(true)[0].unit, bunny = Units(false).First(r => r.unit.s_typeID == "FU200").unit;
        BattleDamageData great = new BattleDamageData(tank, bunny), poor = new BattleDamageData(bunny, tank);
        Assert.Equal(new[] { 1f, -1f }, new[] { great.restraint, poor.restraint });
        // 18 attack x 3 tanks x 0.8 x 2 - 4 defence x 0.8 x 2 bunnies
        Assert.Equal(80f, great.baseDamage, 3);
        Assert.Equal(great.isCritical ? 240f : 80f, great.finalDamage, 3);
        Assert.Equal(0f, poor.baseDamage);
        Assert.InRange(poor.finalDamage, 1f, 3f);
    }

    [Fact]
    public void BuffSkill_CostsEnergy_RaisesCrits_AndTheEnemyTurnHitsOneGroup()
    {
        string victim = Register("victim");
        Nation n = Nation(Enumerable.Repeat("FU230", 20).ToArray());
        Raid(victim, 1);
        Setup(0, 0);
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        int energy = n.s_basicInfo.Energy;
        Press("fightingPanel/skillPanel/cell1/btn");
        Pump(5, () => GameObject.Find("BattleManagerObject/OpponentTurnInfoText") != null);
        Assert.Equal(energy - 3, n.s_basicInfo.Energy);
        Assert.All(Units(true), r => Assert.Equal(0.2f, r.unit.ability.criticleHitRate, 3));
        Pump(5, () => GameObject.Find("BattleManagerObject/YourTurnInfoText") != null);
        Assert.Single(Units(true), r => r._fuCurHp < r._fuTotalHp);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TerrainTabsSwitchTheBattleWhenPressed()
    {
        Nation("FU200");
        Campaign();
        Pump(10, () => Application.loadedLevelName == "Battle" && GameObject.Find("LoadingBattleDlg(Clone)") == null);
        BattleManager mgr = GameObject.Find("BattleManagerObject").GetComponent<BattleManager>();
        Press("scenePanel/seeBtn");
        Assert.Equal(Global.BattleType.SEA, mgr.battleTypePlayer);
        Press("scenePanel/airBtn");
        Assert.Equal(Global.BattleType.SKY, mgr.battleTypePlayer);
        Assert.Empty(EngineHost.Errors);
    }
}
