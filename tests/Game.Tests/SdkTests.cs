using System.Reflection;
using UnityEngine;
using Xunit;

// The SDK demo scene: its buttons reach the platform SDK and MyCallback shows the answers.
public class SdkTests
{
    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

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
