using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The start: boot, register and log in through the game's own scenes, into Home.
public class StartTests : IDisposable
{
    readonly GameServer.Server server;

    public StartTests()
    {
        TestEnv.Init();
        server = new GameServer.Server(Path.Combine(EngineHost.DataPath, "server"), EngineHost.ResourcesRoot);
        server.Start();
        Config.SERVER_URL = server.Url;
    }

    public void Dispose() => server.Stop();

    class Watch : MonoBehaviour
    {
        public List<string> seen = new List<string>();
        void startUpComplete() => seen.Add("startUpComplete");
    }

    [Fact]
    public void Scratch002Chain()
    {
        var w = new GameObject("w").AddComponent<Watch>();
        NotificationCenter.DefaultCenter.AddObserver(w, "startUpComplete");
        Account.instance.player_name = "alice1"; Account.instance.player_passwd = "secret1"; Account.instance.player_loginCode = "dayumi";
        HTTPHelper.instance.webCreatePlayer(Account.instance, "100", r =>
        {
            Account.instance.player_id = WebUtils.getFieldFromXML(r.www.text, "player_id");
            Account.instance.state = 3;
            StartUpManager.instance.startUpLoad();
        });
        for (int i = 0; i < 200 && w.seen.Count == 0; i++) EngineHost.Frame();
        Assert.Empty(EngineHost.Errors);
        Assert.Contains("startUpComplete", w.seen);
    }
}
