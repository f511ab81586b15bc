using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static TestEnv;

// Settings and account (name, password, e-mail, avatar, logout, reset), the test scenes and the dev tool.
public class SettingsTests : GameTest
{
    // As Register does: General/createPlayer, then the reply's id in the account, state 3.

    static void GoHome()
    {
        EngineHost.LoadScene("Home");
        Pump(20, () => Game.instance.myNation != null && Game.instance.myNation.isReady && !GameObject.Find("LoadingBattleDlg(Clone)"));
    }

    // Home, then the settings dialog as the main menu's button opens it.
    static void OpenSettings()
    {
        GoHome();
        MainMenuDlg.openSettingUI();
        EngineHost.Frame();
    }

    static void Send(string path, string method, object arg = null) { GameObject.Find(path).SendMessage(method, arg); EngineHost.Frame(); }
    static SpriteText Label(string path) => GameObject.Find(path)?.GetComponent<SpriteText>();
    static string L(string key) => Localization.instance.Get(key);

    [Fact]
    public void ChangeNameAndPasswordWithTheGamesFieldRulesAndServerAnswers()
    {
        Register("taken1");
        Register("setty1");
        OpenSettings();
        Label("objChangeName/nickName").Text = "abc";
        Send("objChangeName/nickNameUITextField", "LostFocus");
        Assert.Equal(L("nickname_outof_range"), Label("objChangeName/txtCheckName").Text);
        Label("objChangeName/nickName").Text = "taken1";
        Send("objChangeName/nickNameUITextField", "LostFocus");
        Pump(5, () => Label("objChangeName/txtCheckName").Text == L("nickname_exists"));
        Label("objChangeName/nickName").Text = "renamed1";
        Label("objChangeName/newPassword").Text = Label("objChangeName/confirmPassword").Text = "newpass1";
        Send("objChangeName", "onChangeBtn");
        Pump(5, () => Label("OopsDlg(Clone)/text")?.Text == L("userinfo_successfully_changed"));
        Assert.Equal("renamed1", Game.instance.myNation.s_owner._name);
        string code = null;
        HTTPHelper.instance.webLogin(new Account { player_name = "renamed1", player_passwd = "newpass1" }, r => code = WebUtils.getFieldFromXML(r.www.text, "code"));
        Pump(5, () => code != null);
        Assert.Equal("0", code);
        Assert.Equal("newpass1", Account.instance.player_passwd);
    }

    [Fact]
    public void ChangeEmailStoresItOnlyWhenTheServerTakesIt()
    {
        Register("taken1", email: "taken@mail.com");
        Register("mailer1");
        EngineHost.RegisterScene("Email", () => new GameObject("email").AddComponent<SetUI_ChangeEmailPanel>());
        EngineHost.LoadScene("Email");
        EngineHost.Frame();
        Label("email/newEmail").Text = "bad@mail";
        Send("email/newEmailUITextField", "LostFocus");
        Assert.Equal(L("invalid_email"), Label("email/txtCheckNewEmail").Text);
        foreach (var (mail, says) in new[] { ("taken@mail.com", "email_already_exists"), ("new@mail.com", "email_successfully_changed") })
        {
            Label("email/newEmail").Text = mail;
            Send("email", "onChangeEmailBtn");
            Pump(5, () => Label("OopsDlg(Clone)/text")?.Text == L(says));
            Send("OopsDlg(Clone)", "onOkButtonClick");
        }
        Assert.Equal("new@mail.com", Account.instance.player_email);
    }

    [Fact]
    public void SelectedAvatarIsSentToTheServer()
    {
        string id = Register("avatar1");
        GoHome();
        var dlg = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("SelectAvatarDlg"))).GetComponent<SelectAvatarDlg>();
        // The avatar ids the prefab's cells hold.
        for (int i = 0; i < 12; i++) dlg.avatarContainer.transform.GetChild(i).GetComponent<AvatarSelected>().spId = 100 + i;
        EngineHost.Frame();
        Assert.Equal(100, dlg.getCurAvatar().spId);
        dlg.SendMessage("onSelect", dlg.avatarContainer.transform.GetChild(2).GetComponent<tk2dButton>());
        dlg.SendMessage("onOkBtn");
        string file = Path.Combine(EngineHost.DataPath, "server", id + ".xml");
        Pump(5, () => File.ReadAllText(file).Contains(" A=\"102\""));
        Assert.Equal(102, Game.instance.myNation.s_owner.avatarId);
    }

    [Fact]
    public void GuestLogoutAsksFirstThenClearsTheAccountAndGoesToBoot()
    {
        string id = null;
        Account.instance.state = 4; Account.instance.player_name = Account.instance.player_passwd = ""; Account.instance.player_loginCode = "dayumi";
        HTTPHelper.instance.webCreatePlayer2(Account.instance, r => id = WebUtils.getFieldFromXML(r.www.text, "player_id"));
        Pump(10, () => id != null);
        // A guest as the settings dialog leaves it after its first opening: state 3, no password.
        Account.instance.player_id = id; Account.instance.state = 3;
        OpenSettings();
        Send("SettingUI(Clone)", "onLogoutBtnClick");
        foreach (string b in new[] { "NO", "YES" })
        {
            Assert.Equal(id, Account.instance.player_id);
            Send("objLogout", "onPanelLogoutBtnClick");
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
        Send("SettingUI(Clone)", "onResetBtnClick");
        Send("objReset", "onPanelResetBtnClick");
        Pump(5, () => Application.loadedLevelName == "Boot_android");
        Assert.Null(Account.instance.player_id);
        Assert.Null(Game.instance.myNation);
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
