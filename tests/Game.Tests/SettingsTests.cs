/*
 * Tests the settings dialog, the account changes and the standalone scenes by feeding text
 * commands through Commands.Run, the path StartTests also uses. Press here returns a pair of send
 * commands instead of pressing, and Run executes them with one frame after each. Results are read
 * back from labels, the account, the nation and the server's save files under the host's data
 * path.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestEnv;

// Settings and account (name, password, avatar, logout, reset), the test scenes and the dev tool.
public class SettingsTests : GameTest
{
    /// <summary>
    /// Unlike the dialog tests' GoHome, this waits for the battle loading dialog to be gone and not
    /// for the missions.
    /// </summary>
    static void GoHome()
    {
        EngineHost.LoadScene("Home");
        Pump(20, () => Game.instance.myNation != null && Game.instance.myNation.isReady && !GameObject.Find("LoadingBattleDlg(Clone)"));
    }

    // Typed commands, as the host reads them, a frame after each.
    static void Run(params string[] commands)
    {
        float wait = 0;
        // The wait a command may set is ignored here; one frame follows each command instead.
        foreach (string c in commands) { Commands.Run(c, ref wait); EngineHost.Frame(); }
    }
    /// <summary>
    /// Builds the down and up commands for a button, and Run executes them as a press.
    /// </summary>
    static string[] Press(string button) => new[] { "send " + button + " OnMouseDown", "send " + button + " OnMouseUp" };

    // Home, then the settings dialog through the tool bar's menu button and the menu's settings button.
    static void OpenSettings()
    {
        GoHome();
        Run(Press("MainToolBar/mainToolbar/Anchor_LR_mainToolbar/upBtn"));
        Run(Press("MainMenuDlg(Clone)/settingBtn"));
    }

    /// <summary>
    /// Gives null when no object has that path, so waits can poll before a dialog exists.
    /// </summary>
    static SpriteText Label(string path) => GameObject.Find(path)?.GetComponent<SpriteText>();
    static string L(string key) => Localization.instance.Get(key);

    [Fact]
    public void ChangeNameAndPasswordWithTheGamesFieldRulesAndServerAnswers()
    {
        Register("taken1");
        Register("setty1");
        OpenSettings();
        Run(Press("sideBtnManager/btnChangeName"));
        Assert.Equal(Vector3.zero, GameObject.Find("objChangeName").transform.localPosition);
        // Each name is followed by typing into the password field, and then the name's check
        // message is read.
        Run("type objChangeName/nickName", "type objChangeName/newPassword");
        Assert.Equal(L("nickname_cannot_be_empty"), Label("objChangeName/txtCheckName").Text);
        Run("type objChangeName/nickName abc", "type objChangeName/newPassword");
        Assert.Equal(L("nickname_outof_range"), Label("objChangeName/txtCheckName").Text);
        Run("type objChangeName/nickName taken1", "type objChangeName/newPassword");
        // A taken name gets the server's answer, so this one is awaited.
        Pump(5, () => Label("objChangeName/txtCheckName").Text == L("nickname_exists"));
        Run("type objChangeName/nickName renamed1", "type objChangeName/newPassword newpass1", "type objChangeName/confirmPassword newpass1");
        Run(Press("objChangeName/changeBtn"));
        Pump(5, () => Label("OopsDlg(Clone)/text")?.Text == L("userinfo_successfully_changed"));
        Run(Press("OopsDlg(Clone)/okBtn"));
        // The current name with a new password: only the password changes, and its own dialog shows.
        Run("type objChangeName/nickName renamed1", "type objChangeName/newPassword newpass2", "type objChangeName/confirmPassword newpass2");
        Pump(5, () => Label("objChangeName/txtCheckName").Text == L("nickname_exists"));
        Run(Press("objChangeName/changeBtn"));
        Pump(5, () => Label("OopsDlg(Clone)/text")?.Text == L("password_successfully_changed"));
        // Clearing the nations makes the login load the nation again from the server.
        Game.instance.myNation = Game.instance.currentNation = null;
        EngineHost.LoadScene("LoginScene");
        EngineHost.Frame();
        Run("type ezNickname renamed1", "type ezPassword newpass2");
        Run(Press("Login/loginBtn"));
        Pump(20, () => Application.loadedLevelName == "Home" && Game.instance.myNation != null && Game.instance.myNation.isReady);
        Assert.Equal("renamed1", Game.instance.myNation.s_owner._name);
        Assert.Equal("newpass2", Account.instance.player_passwd);
    }

    [Fact]
    public void SelectedAvatarIsSentToTheServer()
    {
        string id = Register("avatar1");
        GoHome();
        Run(Press("PlayerInfoPanel/_imgPortrait"));
        // The dialog opens on avatar 100, and avatar2 gives 102.
        Assert.Equal(100, GameObject.Find("SelectAvatarDlg(Clone)").GetComponent<SelectAvatarDlg>().getCurAvatar().spId);
        Run(Press("SelectAvatarDlg(Clone)/avatarContainer/avatar2"));
        Run(Press("SelectAvatarDlg(Clone)/okBtn"));
        string file = Path.Combine(EngineHost.DataPath, "server", id + ".xml");
        Pump(5, () => File.ReadAllText(file).Contains(" A=\"102\""));
        Assert.Equal(102, Game.instance.myNation.s_owner.avatarId);
    }

    [Fact]
    public void GuestLogoutAsksFirstThenClearsTheAccountAndGoesToBoot()
    {
        string id = null;
        // A guest with an empty name and password, created on the server, with its id read from
        // the XML answer.
        Account.instance.state = 4; Account.instance.player_name = Account.instance.player_passwd = ""; Account.instance.player_loginCode = "dayumi";
        HTTPHelper.instance.webCreatePlayer2(Account.instance, r => id = WebUtils.getFieldFromXML(r.www.text, "player_id"));
        Pump(10, () => id != null);
        // A guest as the settings dialog leaves it after its first opening: state 3, no password.
        Account.instance.player_id = id; Account.instance.state = 3;
        OpenSettings();
        Run(Press("sideBtnManager/btnLogout"));
        Assert.Equal(Vector3.zero, GameObject.Find("objLogout").transform.localPosition);
        // The first press answers NO and keeps the account, and the second answers YES; the id is
        // checked before each.
        foreach (string b in new[] { "NO", "YES" })
        {
            Assert.Equal(id, Account.instance.player_id);
            Run(Press("objLogout/logoutBtn"));
            foreach (Transform t in GameObject.Find("CommonDlg(Clone)").transform)
                if (t.GetComponent<CommonDlgButton>()?.buttonName.Text == L(b)) { t.SendMessage("OnMouseDown"); t.SendMessage("OnMouseUp"); break; }
            EngineHost.Frame();
        }
        Pump(5, () => Application.loadedLevelName == "Boot_android");
        Assert.Null(Account.instance.player_id);
        Assert.Null(Game.instance.myNation);
    }

    [Fact]
    public void ResetClearsTheAccountAndNationThenBoots()
    {
        Register("reset1");
        OpenSettings();
        Run(Press("sideBtnManager/btnReset"));
        Assert.Equal(Vector3.zero, GameObject.Find("objReset").transform.localPosition);
        Run(Press("objReset/resetBtn"));
        Pump(5, () => Application.loadedLevelName == "Boot_android");
        Assert.Null(Account.instance.player_id);
        Assert.Null(Game.instance.myNation);
    }

    [Fact]
    public void MusicMuteIsKeptAcrossARestart()
    {
        Register("muter1");
        OpenSettings();
        Run(Press("objSound/btnMusicOn"));
        // A restart: the host is reset and the nations cleared, so Home loads again.
        EngineHost.Reset();
        Game.instance.myNation = Game.instance.currentNation = null;
        OpenSettings();
        Run(Press("sideBtnManager/btnChangeName"));
        Run(Press("sideBtnManager/btnSound"));
        SetUI_SoundPanel panel = GameObject.Find("objSound").GetComponent<SetUI_SoundPanel>();
        Assert.Equal(Vector3.zero, panel.transform.localPosition);
        // Music-on hidden and music-off shown mean muted, while the effects stay on.
        Assert.False(panel.btnMusicOn.gameObject.active);
        Assert.True(panel.btnMusicOff.gameObject.active);
        Assert.True(panel.btnEffectOn.gameObject.active);
        Assert.True(GameObject.Find("home_bg_music").GetComponent<AudioSource>().mute);
        Assert.Empty(EngineHost.Errors);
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
    public void TestSceneUnitPlaysAttack2()
    {
        EngineHost.LoadScene("test");
        Run("gui attack2");
        tk2dAnimatedSprite s = GameObject.Find("test").GetComponent<test>().bur.unitSprite;
        Assert.Equal("attack2", s.anim.clips[s.clipId].name);
    }

    [Fact]
    public void XmlAndRtfWritesTheDefinitionsCsvToTheDataFolder()
    {
        EngineHost.LoadScene("XmlAndRtf");
        EngineHost.Frame();
        EngineHost.PressGuiButton("xmlToText");
        EngineHost.Frame();
        // The tool writes output.txt to the host's data folder, with the column header on the
        // first line.
        string[] csv = File.ReadAllLines(Path.Combine(EngineHost.DataPath, "output.txt"));
        Assert.Equal("type,typeId,name,desc/summary", csv[0]);
        Assert.Contains(csv, l => l.StartsWith("fightUnit,FU0,Biplane,"));
        Assert.Contains("CampainDef,0_0_bossName,Farmer Fox,", csv);
        Assert.Empty(EngineHost.Errors);
    }
}
