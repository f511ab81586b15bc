using System;
using System.IO;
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
        Game.instance.attackContext = null;
        Definations.instance.inited = false;
        SocialManager.instance = null;
        MsgManager.instance.reset();
        typeof(LoadingManager).GetField("showing", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(MissionContainerManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.Register();
        return server;
    }
}
