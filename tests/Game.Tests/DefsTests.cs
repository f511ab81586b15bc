/*
 * Tests that load the game's definitions and a nation through the game's own start-up steps, and
 * that check rules read from the shipped static definitions. Run chains steps under a parent game
 * task and drives engine frames until its completion delegate fires. Unload clears the loaded flag
 * and the PvE definitions singleton so that the next Run loads them again. The constructor unloads
 * first, so every test starts with nothing loaded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The definitions: S0/S05 loading them from the server stand-in and from their cache, a nation
// saved and read back offline, and the rules read off the shipped _StaticDef2.xml.
public class DefsTests : GameTest
{
    public DefsTests()
    {
        Unload();
    }

    static void Unload()
    {
        // Only the flag and the PveMapDef singleton are cleared; the Definations instance itself
        // is kept.
        Definations.instance.inited = false;
        typeof(PveMapDef).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    static void Run(params Task[] steps)
    {
        // This Task is the game's chained-step class with addTask and start, not the .NET task
        // type.
        Task t = new Task();
        foreach (Task s in steps) t.addTask(s);
        bool done = false;
        t.taskCompleteDelegate = x => done = true;
        t.start();
        // Runs a frame every 2 ms until the chain reports completion or 10 seconds pass, then
        // fails if it never completed.
        for (DateTime end = DateTime.UtcNow.AddSeconds(10); !done && DateTime.UtcNow < end; Thread.Sleep(2)) EngineHost.Frame();
        Assert.True(done);
    }

    static string Cache(Type step)
    {
        // Each loading step keeps its cache file's path in a private static field named path.
        return (string)step.GetField("path", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    }

    static void Use(string text)
    {
        Definations.instance.setDefinationString(text);
    }

    [Fact]
    public void S0_S05_LoadFromServerThenFromTheirCache()
    {
        Run(new S0_LoadDefination(), new S05_LoadPvEDefination());
        Assert.Equal("Governor", Definations.instance.govfriend.name);
        Assert.Equal(3, PveMapDef.instance.getDefsBySeason(0).Count);
        // The cache files' bytes are captured after the first, server-fed run for comparison after
        // the reload.
        byte[] defs = File.ReadAllBytes(Cache(typeof(S0_LoadDefination))), pve = File.ReadAllBytes(Cache(typeof(S05_LoadPvEDefination)));

        Unload();
        Run(new S0_LoadDefination(), new S05_LoadPvEDefination());
        // local_cache_ok: filled from the cache, which is not written again (a new write has a new IV).
        Assert.True(Definations.instance.inited);
        Assert.NotNull(Definations.instance.getBuildingDef("MB1_0"));
        Assert.Equal(2, PveMapDef.instance.getDefsBySeason(1).Count);
        Assert.Equal(defs, File.ReadAllBytes(Cache(typeof(S0_LoadDefination))));
        Assert.Equal(pve, File.ReadAllBytes(Cache(typeof(S05_LoadPvEDefination))));
    }

    [Fact]
    public void NationFromDefinitions_SavedAndReadBackOffline()
    {
        // State 1 with player id 7 lets LoadMeOffline build the nation without a server.
        Account.instance.state = 1;
        Account.instance.player_id = "7";
        Run(new S0_LoadDefination(), new S05_LoadPvEDefination(), new LoadMeOffline());
        Nation n = Game.instance.myNation;
        Assert.True(n.s_bPack.addBuilding("MB1_0"));
        // An unknown unit id is refused.
        Assert.False(n.s_bPack.addUnit("FU999"));
        n.s_expands.Add(new MyVector2(new Vector2(122, 95)));
        n.s_pveMap = new PveMap();
        n.s_pveMap.finishEp(0, 1);
        n.s_nbData.GoNext();
        Game.instance.save(true);

        Game.instance.myNation = null;
        Run(new LoadMeOffline());
        n = Game.instance.myNation;
        Assert.Equal(1, n.s_bPack.Find("MB1_0").s_count);
        // Seven expansions after adding one: the nation has six to begin with, and the added one
        // is at index 6 with x 122.
        Assert.Equal(7, n.s_expands.Count);
        Assert.Equal(122f, n.s_expands[6].x);
        Assert.Equal(1, n.s_pveMap.getSeasonByID(0).done);
        Assert.Equal(1, n.s_nbData.s_step);
        // The nation is created with 500 coins.
        Assert.Equal(500, n.s_basicInfo.s_coins);
    }

    [Fact]
    public void LevelsEnergyAndVersion()
    {
        Use(File.ReadAllText(Path.Combine(TestEnv.RepoRoot, "Resources/_StaticDef2.xml")));
        Definations d = Definations.instance;
        // XP from 0 to 19 gives level 1, 20 gives level 2, and a very large XP stops at level 6.
        Assert.Equal(new[] { 1, 1, 2, 6 }, new[] { d.getLevelByXP(0), d.getLevelByXP(19), d.getLevelByXP(20), d.getLevelByXP(99999) });
        Assert.Equal(20, d.getLevelXpNeed(1));
        Assert.Equal(14, d.getMaxEnergyByXP(60));
        Assert.Equal("OK", d.checkVersion());
        // Minimal definitions with only the version fields: a newer version with a minimum of 1.0
        // gives WARNING, a minimum of 2.0 gives FORCE.
        Use("<_StaticDef2 version='1.1' minVersion='1.0' GeoType='1' difficultyFactors='1'/>");
        Assert.Equal("WARNING", Definations.instance.checkVersion());
        Use("<_StaticDef2 version='2.0' minVersion='2.0' GeoType='1' difficultyFactors='1'/>");
        Assert.Equal("FORCE", Definations.instance.checkVersion());
    }

    [Fact]
    public void OrdersOfALevelAndTheirCropRule()
    {
        Use(File.ReadAllText(Path.Combine(TestEnv.RepoRoot, "Resources/_StaticDef2.xml")));
        BuildingLevelDef lv = Definations.instance.getBuildingDef("RB0").levels[1];
        // RO010 is at index 2 of RB0's level 1, and RO400 is not in that level, so -1.
        Assert.Equal(2, lv.getIndexById("RO010"));
        Assert.Equal(-1, lv.getIndexById("RO400"));
        Assert.Equal("res0", lv.orders[2].getResType());
        ResOrderDef crop = Definations.instance.getResOrderDef("RO400");
        ProductionState ps = new ProductionState();
        Assert.True(ps.isCrop(crop._cost, crop._output));
        // RO400's cost and output count as a crop, and its reset output is 15 coins.
        Assert.Equal(15, ps.resetOutput(crop._cost, crop._output).coin);
        Assert.Null(Definations.instance.getMissionDef("9999"));
    }
}
