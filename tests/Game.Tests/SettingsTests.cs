using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// Settings and account (name, password, e-mail, avatar, logout, reset), the test scenes and the dev tool.
public class SettingsTests : IDisposable
{
    readonly GameServer.Server server;

    public SettingsTests()
    {
        TestEnv.Init();
        server = new GameServer.Server(Path.Combine(EngineHost.DataPath, "server"), EngineHost.ResourcesRoot);
        server.Start();
        Config.SERVER_URL = server.Url;
        Account.reset();
        Game.instance.myNation = Game.instance.currentNation = null;
        Scenes.Register();
    }

    public void Dispose() => server.Stop();

    static void Pump(double secs, Func<bool> done)
    {
        for (var end = DateTime.UtcNow.AddSeconds(secs); !done() && DateTime.UtcNow < end; Thread.Sleep(1)) EngineHost.Frame();
        Assert.True(done());
    }

    // As Register does: General/createPlayer, then the reply's id in the account, state 3.
    static void Register(string name, string passwd = "secret1")
    {
        string id = null;
        Account.instance.player_name = name; Account.instance.player_passwd = passwd; Account.instance.player_loginCode = "dayumi";
        HTTPHelper.instance.webCreatePlayer(Account.instance, "100", r => id = WebUtils.getFieldFromXML(r.www.text, "player_id"));
        Pump(10, () => id != null);
        Account.instance.player_id = id;
        Account.instance.state = 3;
        Account.instance.save();
    }

    [Fact]
    public void TestbedMainLoadsDefinitionsAndNation()
    {
        Register("tester1");
        EngineHost.LoadScene("TestbedMain");
        Pump(20, () => Game.instance.myNation != null && Game.instance.myNation.isReady);
        Assert.True(Definations.instance.inited);
        Assert.Equal("tester1", Game.instance.myNation.s_owner._name);
    }

    [Fact]
    public void XmlAndRtfWritesTheDefinitionsCsvToTheDataFolder()
    {
        EngineHost.LoadScene("XmlAndRtf");
        EngineHost.Frame();
        EngineHost.PressGuiButton("xmlToText");
        EngineHost.Frame();
        string[] csv = File.ReadAllLines(Path.Combine(EngineHost.DataPath, "output.txt"));
        Assert.Equal("type,typeId,name,desc/summary", csv[0]);
        Assert.Contains(csv, l => l.StartsWith("fightUnit,FU0,Biplane,"));
        Assert.Contains("CampainDef,0_0_bossName,Farmer Fox,", csv);
        Assert.Empty(EngineHost.Errors);
    }
}
