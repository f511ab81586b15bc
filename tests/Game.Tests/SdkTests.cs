using System.IO;
using System.Reflection;
using Evsarix.VirtualStore;
using UnityEngine;
using Xunit;

// The platform SDK stand-in as the game uses it: purchases answered unpaid, and the SDK demo's callbacks.
public class SdkTests
{
    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

    [Fact]
    public void SuperCarrotPurchaseEndsUnpaidAndGrantsNothing()
    {
        TestEnv.Init();
        Definations.instance.setDefinationString(File.ReadAllText(Path.Combine(TestEnv.RepoRoot, "Resources", "_StaticDef2.xml")));
        Game.instance.myNation = Game.instance.currentNation = new Nation { s_group1 = new PGroup1 { s_owner = new Player(), s_basicInfo = new BasicInfo() } };
        BasicInfo info = Game.instance.myNation.s_basicInfo;

        IAPManager.instance.Buy("com.game.carrots55");
        Frames(3);
        Assert.Equal(0, info.s_cash);

        // Only a test may make the store answer paid: then the same path grants the pack.
        VirtualStore.TestAnswersPaid = true;
        try { IAPManager.instance.Buy("com.game.carrots55"); Frames(3); }
        finally { VirtualStore.TestAnswersPaid = false; }
        Assert.Equal(55, info.s_cash);
    }

    [Fact]
    public void DemoCallbacksReachMyCallback()
    {
        TestEnv.Init();
        EvsarixUnityDemo demo = null;
        EngineHost.RegisterScene("EvsarixDemo", () => demo = new GameObject("demo").AddComponent<EvsarixUnityDemo>());
        EngineHost.LoadScene("EvsarixDemo");
        Frames(1);
        foreach (string b in new[] { "Add \nCallback", "Purchase \nconsumable", "Log in", "LoadBannerAd" }) { EngineHost.PressGuiButton(b); Frames(1); }
        Frames(2);
        string text = (string)typeof(EvsarixUnityDemo).GetField("text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(demo);
        Assert.Contains("method:OnProductPackagePurchase", text);
        Assert.Contains("not paid", text);
        Assert.Contains("method:OnFacebookLogin", text);
        Assert.Contains("Facebook: not logged in", text);
        Assert.Contains("method:OnBannerAdFail", text);
        Assert.Empty(EngineHost.Errors);
    }
}
