using System;
using System.IO;
using System.Threading;
using Xunit;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class TestEnv
{
    public static string RepoRoot { get; } = FindRoot();

    static string FindRoot()
    {
        var d = new DirectoryInfo(AppContext.BaseDirectory);
        while (d != null && !File.Exists(Path.Combine(d.FullName, "Game.csproj"))) d = d.Parent;
        return d?.FullName ?? Directory.GetCurrentDirectory();
    }

    public static void Init()
    {
        EngineHost.Reset();
        EngineHost.ResourcesRoot = Path.Combine(RepoRoot, "Resources");
        EngineHost.DataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"))).FullName;
    }

    // The server stand-in on this test's data folder, the game pointed at it, and its singletons as at a fresh start.
    public static GameServer.Server StartGame()
    {
        Init();
        var server = new GameServer.Server(Path.Combine(EngineHost.DataPath, "server"), EngineHost.ResourcesRoot);
        server.Start();
        Config.SERVER_URL = server.Url;
        Account.reset();
        Game.instance.myNation = Game.instance.currentNation = null;
        Game.instance.attackContext = null; Game.instance.homeSceneContext = null;
        Definations.instance.inited = false;
        SocialManager.instance = null;
        EvsarixManager.getInstance().blockAds = false; EvsarixManager.getInstance().shouldShowAds = true;
        MsgManager.instance.reset();
        typeof(LoadingManager).GetField("showing", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false); LoadingManager.levelName = null;
        typeof(MissionContainerManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
        return server;
    }

    // The nation as the server keeps it, loaded again by the start-up steps.
    public static Nation LoadNation()
    {
        Game.instance.myNation = Game.instance.currentNation = null;
        StartUpManager.instance.startUpLoad();
        Pump(10, () => Game.instance.myNation != null && Game.instance.myNation.isReady);
        return Game.instance.myNation;
    }

    // Runs frames until done (asserted) or, without one, for the given real seconds.
    public static void Pump(double secs, Func<bool> done = null)
    {
        for (var end = DateTime.UtcNow.AddSeconds(secs); (done == null || !done()) && DateTime.UtcNow < end; Thread.Sleep(1)) EngineHost.Frame();
        if (done != null) Assert.True(done());
    }

    // A player registered through the game's own request, signed in on this device.
    public static string Register(string name, int state = 3, string email = "")
    {
        string id = null;
        Account a = Account.instance;
        a.player_name = name; a.player_passwd = "secret1"; a.player_loginCode = "dayumi"; a.player_email = email;
        HTTPHelper.instance.webCreatePlayer(a, "100", r => id = WebUtils.getFieldFromXML(r.www.text, "player_id"));
        Pump(10, () => id != null);
        a.player_id = id;
        a.state = state;
        a.save();
        return id;
    }
}

// A test class whose every test starts on a fresh game with its own server stand-in.
public abstract class GameTest : IDisposable
{
    protected readonly GameServer.Server server = TestEnv.StartGame();
    public void Dispose() => server.Stop();
}
