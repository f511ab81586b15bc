/*
 * Checks three layers. Task trees are checked through the completion order that T writes to a
 * per-instance log, and xUnit makes a new instance for each test. Web requests go through
 * HTTPClientManager to a one-shot local HttpListener or to an address nothing answers. The last
 * test checks that the account file is saved encrypted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using UnityEngine;
using Xunit;

// Task chains, the web layer (WebRequest through HTTPClientManager) and the encrypted local files.
public class InfraTests
{
    readonly List<string> log = new List<string>();

    Task T(Task t)
    {
        // Each completion logs the task's name, and each failure logs it after "error ".
        t.taskCompleteDelegate = x => log.Add(x.name);
        t.taskErrorDelegate = x => log.Add("error " + x.name);
        return t;
    }

    [Fact]
    public void TaskTreeRunsInOrderAndCompletesParentLast()
    {
        Task a = T(new MyTask("a")), h = T(new MyTask("H")), j = T(new MyTask("J"));
        a.addTask(T(new MyTask("b")));
        h.addTask(T(new MyTask("H1")));
        j.addTaskParallelly(T(new MyTask("J1")));
        j.addTaskParallelly(T(new MyTask("J2")));
        h.addTask(j);
        a.addTask(h);
        a.addTask(T(new MyTask("O")));
        a.start();
        // Each task completes after all its children. Serial children run in order, and J's
        // parallel J1 and J2 finish before J. So b, then H's subtree H1 J1 J2 J, then H, O and a
        // last.
        Assert.Equal("b H1 J1 J2 J H O a", string.Join(" ", log));
    }

    [Fact]
    public void ChildErrorEndsChainWithParentErrorDelegate()
    {
        Task root = T(new Task { name = "root" });
        root.addTask(T(new MyTask("x")));
        // y gets no logging delegates. Its failure stops z from running and ends the chain in
        // root's error delegate, after x's completion.
        root.addTask(new MyTaskError("y"));
        root.addTask(T(new MyTask("z")));
        root.start();
        Assert.Equal("x error root", string.Join(" ", log));
    }

    static (HttpListener, string) Listen(string reply)
    {
        // Binding to port 0 lets the OS choose a free port, which is released and then reused for
        // the HttpListener.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add(url);
        http.Start();
        http.GetContextAsync().ContinueWith(t =>
        {
            var c = t.Result;
            string body = new StreamReader(c.Request.InputStream).ReadToEnd();
            // The reply template gets the request path as {0} and the posted body as {1}, so the
            // reply shows what was sent.
            byte[] b = Encoding.UTF8.GetBytes(string.Format(reply, c.Request.Url.AbsolutePath, body));
            c.Response.OutputStream.Write(b, 0, b.Length);
            c.Response.Close();
        });
        return (http, url);
    }

    static WebRequest Send(string route, bool anonymousAllowed = false)
    {
        WebRequest got = null;
        var req = WebRequest.GenerateRequest(route, new Dictionary<string, string> { { "player_id", "42" } });
        req.finishedDelegate = r => got = r;
        HTTPClientManager.instance.commitRequest(req, anonymousAllowed);
        // Runs at most 100 frames. If finishedDelegate never fires, the result stays null.
        for (int i = 0; i < 100 && got == null; i++) EngineHost.Frame();
        return got;
    }

    [Fact]
    public void RequestIsPostedAndReplyReachesDelegateWithCode()
    {
        TestEnv.Init();
        Account.reset();
        Account.instance.player_id = "42";
        var (http, url) = Listen("<response><code>7</code><msg>{0} {1}</msg><data/></response>");
        Config.SERVER_URL = url;
        WebRequest got = Send("General/listProduce");
        http.Stop();
        Assert.True(got.www.Response.IsSuccess);
        Assert.Equal("7", got.code);
        // The echoed message shows the route became the URL path and the parameters were posted as
        // the form body.
        Assert.Equal("/General/listProduce player_id=42", WebUtils.getFieldFromXML(got.www.text, "msg"));
    }

    [Fact]
    public void RequestNeedingPlayerIsNotSentBeforeSignIn()
    {
        TestEnv.Init();
        Account.reset();
        Config.SERVER_URL = "http://127.0.0.1:1/";
        WebRequest got = Send("General/load");
        // Without a signed-in player the request is refused before any connection, with this error
        // and no code.
        Assert.Equal("no player signed in", got.www.error);
        Assert.Null(got.code);
    }

    [Fact]
    public void UnreachableServerShowsTheNetworkDialogWhoseOkSendsTheAppBackToBoot()
    {
        TestEnv.Init();
        Account.reset();
        Scenes.Register();
        EngineHost.LoadScene("EmptyScene");
        EngineHost.Frame();
        var (http, url) = Listen("");
        // Stopping the listener at once leaves a free port that refuses connections.
        // anonymousAllowed lets the request go out without a player.
        http.Stop();
        Config.SERVER_URL = url;
        WebRequest got = Send("General/forgetPasswd", true);
        Assert.False(got.www.Response.IsSuccess);
        GameObject ok = GameObject.Find("CommonDlgButton(Clone)");
        ok.SendMessage("OnMouseDown");
        ok.SendMessage("OnMouseUp");
        EngineHost.Frame();
        Assert.True(App.getInstance().isNetworkDown);
        // Pressing the dialog's OK marks the network as down and loads the boot scene.
        Assert.Equal("Boot_android", Application.loadedLevelName);
    }

    [Fact]
    public void AccountIsSavedEncryptedAndReadBack()
    {
        TestEnv.Init();
        Account.reset();
        Account.instance.player_name = "Zed";
        Account.instance.state = Account.State.TEST;
        Account.instance.save();
        string path = Utility.basePath + "/account.xml";
        // The file on disk must not hold the name as plain text.
        Assert.DoesNotContain("Zed", File.ReadAllText(path));
        Account back = SaveUtils.DecryptAndDeserialize<Account>(path);
        Assert.Equal("Zed", back.player_name);
        Assert.Equal(3, back.state);
        // Plain, unencrypted XML makes DecryptAndRead throw.
        File.WriteAllText(path, "<Account><player_name>X</player_name></Account>");
        Assert.ThrowsAny<Exception>(() => SaveUtils.DecryptAndRead(path));
    }
}
