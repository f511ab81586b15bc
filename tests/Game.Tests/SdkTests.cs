using System.IO;
using UnityEngine;
using Xunit;

// The SDK demo scene: its buttons reach the platform SDK and MyCallback shows the answers.
public class SdkTests
{
    static void Frames(int n) { for (int i = 0; i < n; i++) EngineHost.Frame(); }

    [Fact]
    public void DemoShowsMyCallbacksAnswersForItsButtons()
    {
        TestEnv.Init();
        Scenes.Register();
        var output = new StringWriter();
        TextWriter stdout = System.Console.Out;
        System.Console.SetOut(output);
        try
        {
            EngineHost.LoadScene("EvsarixUnityDemo");
            Frames(1);
            foreach (string b in new[] { "Add \nCallback", "Purchase \nconsumable", "Log in", "Login#2", "LoadBannerAd" }) { float wait = 0; Commands.Run("gui " + b, ref wait); Frames(1); }
            Frames(2);
        }
        finally { System.Console.SetOut(stdout); }
        string shown = output.ToString().Substring(output.ToString().LastIndexOf("GUI: Callback Debug Information"));
        Assert.Contains("method:OnProductPackagePurchase", shown);
        Assert.Contains("not paid", shown);
        Assert.Contains("Facebook: not logged in", shown);
        Assert.Contains("method:OnGooglePlusLogin", shown);
        Assert.Contains("method:OnBannerAdFail", shown);
        Assert.Empty(EngineHost.Errors);
    }
}
