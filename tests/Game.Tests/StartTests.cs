/*
 * Runs the game's first scenes from their start with typed commands as input, recording each
 * change of loaded scene so tests can assert the whole path taken. Play loads a scene and runs
 * commands with five frames after each. Frames steps the host and records the level name only when
 * it differs from the last one, so scenes holds each visit once, in order. NewPlayer creates a
 * server account without any scene for tests that need an existing name, and InHome is the
 * condition for having fully entered Home.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The start through the host's scene table and typed commands: boot, register and log in into Home.
public class StartTests : GameTest
{
    /// <summary>
    /// Scene names in the order they were entered; a run of frames in one scene adds a single
    /// entry.
    /// </summary>
    readonly List<string> scenes = new List<string>();

    void Play(string scene, params string[] commands)
    {
        EngineHost.LoadScene(scene);
        Frames(3);
        float wait = 0;
        foreach (string c in commands) { Commands.Run(c, ref wait); Frames(5); }
    }

    void Frames(int n, Func<bool> until = null)
    {
        // Stops early once until is true; with no condition, the null gives false and all n frames
        // run.
        for (int i = 0; i < n && !(until?.Invoke() ?? false); i++)
        {
            EngineHost.Frame();
            // ^1 is the last recorded scene.
            if (scenes.Count == 0 || scenes[^1] != Application.loadedLevelName) scenes.Add(Application.loadedLevelName);
        }
    }

    void NewPlayer(string name, string pw)
    {
        Account.instance.player_name = name; Account.instance.player_passwd = pw;
        HTTPHelper.instance.webCreatePlayer(Account.instance, "100", r => { });
        // The answer is ignored; three frames let the request finish.
        Frames(3);
    }

    static string Text(string obj) => GameObject.Find(obj).GetComponent<SpriteText>().Text;

    /// <summary>
    /// Home loaded, the nation ready and no battle loading dialog left.
    /// </summary>
    bool InHome() => Application.loadedLevelName == "Home" && Game.instance.myNation != null && Game.instance.myNation.isReady && !GameObject.Find("LoadingBattleDlg(Clone)");

    [Fact]
    public void RegisterTakesNewPlayerWithTheThirdAvatarThroughLoadingIntoHome()
    {
        Play("CreateAccountScene", "type nickName alice1", "type password secret1", "type confirmPassword secret1", "send Register/createBtn OnMouseDown", "send Register/createBtn OnMouseUp",
            "send SelectAvatarDlg(Clone)/avatarContainer/avatar2 OnMouseDown", "send SelectAvatarDlg(Clone)/avatarContainer/avatar2 OnMouseUp", "send SelectAvatarDlg(Clone)/okBtn OnMouseDown", "send SelectAvatarDlg(Clone)/okBtn OnMouseUp");
        Frames(300, InHome);
        Assert.True(InHome());
        // Registration passes through EmptyScene on its way to Home.
        Assert.Equal(new[] { "CreateAccountScene", "EmptyScene", "Home" }, scenes);
        Assert.Equal(3, Account.instance.state);
        Assert.Equal("alice1", Game.instance.myNation.s_owner._name);
        Assert.Contains(" A=\"102\"", System.IO.File.ReadAllText(System.IO.Path.Combine(EngineHost.DataPath, "server", Account.instance.player_id + ".xml")));
    }

    [Fact]
    public void RegisterOverAnUnreadableLocalSaveStillEntersHome()
    {
        // A local save that cannot be read, written before registering.
        System.IO.File.WriteAllText(Game.instance.getMyNationXMLPath(), "not a save");
        Play("CreateAccountScene", "type nickName alice1", "type password secret1", "type confirmPassword secret1", "send Register/createBtn OnMouseDown", "send Register/createBtn OnMouseUp",
            "send SelectAvatarDlg(Clone)/okBtn OnMouseDown", "send SelectAvatarDlg(Clone)/okBtn OnMouseUp");
        Frames(300, InHome);
        Assert.True(InHome());
        Assert.Equal("alice1", Game.instance.myNation.s_owner._name);
    }

    [Fact]
    public void RegisterChecksFieldsAndTakenNameBeforeCreating()
    {
        NewPlayer("alice1", "secret1");
        // A two-letter name, a five-character password and a different confirmation trip all three
        // checks, so no avatar dialog opens.
        Play("CreateAccountScene", "type nickName ab", "type password 12345", "type confirmPassword 123456", "send Register/createBtn OnMouseDown", "send Register/createBtn OnMouseUp");
        Assert.Equal("Nickname must have 4 to 16 characters.", Text("txtCheckName"));
        Assert.Equal("Password must have 6 to 16 characters.", Text("txtPassword1"));
        Assert.Equal("Passwords don't match.", Text("txtPassword2"));
        Assert.Null(GameObject.Find("SelectAvatarDlg(Clone)"));
        // Typing a password after a taken name shows the server's answer.
        Play("CreateAccountScene", "type nickName alice1", "type password secret1");
        Assert.Equal("Nickname already exists.", Text("txtCheckName"));
    }

    [Fact]
    public void WrongPasswordShowsMessageAndKeepsAccountThenLoginEntersHome()
    {
        NewPlayer("bob123", "secret1");
        // A set id lets the test see that a failed login leaves it unchanged.
        Account.instance.player_id = "guest";
        Play("LoginScene", "type ezNickname bob123", "type ezPassword secret2", "send Login/loginBtn OnMouseDown", "send Login/loginBtn OnMouseUp");
        Assert.Equal(Localization.instance.Get("wrong_password"), GameObject.Find("OopsDlg(Clone)").GetComponent<OopsDlg>().text.Text);
        Assert.Equal("guest", Account.instance.player_id);
        Play("LoginScene", "type ezPassword secret1", "send Login/loginBtn OnMouseDown", "send Login/loginBtn OnMouseUp");
        Frames(300, InHome);
        Assert.True(InHome());
        Assert.Equal("bob123", Game.instance.myNation.s_owner._name);
    }

    [Fact]
    public void ForgottenPasswordNeedsALinkedEmailAndIsSentToIt()
    {
        NewPlayer("carol1", "secret1");
        Account.instance.player_email = "dave@mail.test";
        NewPlayer("dave12", "secret1");
        // The first account has no email and gets the binding message; the second has one and is
        // told where the new password went.
        foreach (var (name, want) in new[] { ("carol1", Localization.instance.Get("please_binding_email_first")), ("dave12", "A new password has been sent to dave@mail.test.") })
        {
            Play("LoginScene", "type ezNickname " + name, "send Login/recoverBtn OnMouseDown", "send Login/recoverBtn OnMouseUp");
            // Unity's object-to-bool conversion makes a found dialog end the wait.
            Frames(30, () => GameObject.Find("OopsDlg(Clone)"));
            Assert.Equal(want, GameObject.Find("OopsDlg(Clone)").GetComponent<OopsDlg>().text.Text);
        }
    }

    [Fact]
    public void GuestHomeUploadsTheLocalNationThenLoadsItFromTheServer()
    {
        Account a = Account.instance;
        a.player_name = a.player_passwd = "";
        HTTPHelper.instance.webCreatePlayer2(a, r => a.player_id = WebUtils.getFieldFromXML(r.www.text, "player_id"));
        Frames(10, () => !string.IsNullOrEmpty(a.player_id));
        // A guest with no name or password, in state 4 when Home loads; afterwards the state is 5
        // and the nation has buildings.
        a.state = 4;
        Play("Home");
        Frames(300, InHome);
        Assert.True(InHome());
        Assert.Equal(5, Account.instance.state);
        Assert.NotEmpty(Game.instance.myNation.s_buildings);
    }

    [Fact]
    public void BackButtonsOfLoginAndRegisterReachTheBootScene()
    {
        Play("LoginScene", "send LoginUiScript/backBtn OnMouseDown", "send LoginUiScript/backBtn OnMouseUp");
        Play("CreateAccountScene", "send Register/backBtn OnMouseDown", "send Register/backBtn OnMouseUp");
        // Each back button leads to Boot_android.
        Assert.Equal(new[] { "LoginScene", "Boot_android", "CreateAccountScene", "Boot_android" }, scenes);
    }

    [Fact]
    public void BootStopsAtAntiPiracyCheckAndQuits()
    {
        Play("Boot_android");
        Assert.True(EngineHost.QuitRequested);
    }
}
