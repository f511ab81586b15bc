/*
 * Runs the SDK demo scene with the console captured, presses its buttons through the gui command
 * by their exact labels, and then restores the console in finally. Only the last callback debug
 * block is checked: each answer's method must show with its parameter types, and purchase, both
 * logins and the banner ad must report an exception type.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The SDK demo scene: its buttons reach the platform SDK and MyCallback shows each answer's method and failure.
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
            // The labels include the newline that is part of each button's text. The wait value
            // set by Commands.Run is not used.
            foreach (string b in new[] { "Add \nCallback", "Purchase \nconsumable", "Log in", "Login#2", "LoadBannerAd" }) { float wait = 0; Commands.Run("gui " + b, ref wait); Frames(1); }
            Frames(2);
        }
        finally { System.Console.SetOut(stdout); }
        // Cutting at the last header keeps only the final state of the callback panel.
        string shown = output.ToString().Substring(output.ToString().LastIndexOf("GUI: Callback Debug Information"));
        Assert.Matches("method:OnProductPackagePurchase \n parameters:paramType:ProductPackage value:[^\n]*\nparamType:VirtualStoreException", shown);
        Assert.Contains("method:OnFacebookLogin \n parameters:paramType:FacebookSessionException", shown);
        Assert.Contains("method:OnGooglePlusLogin \n parameters:paramType:GooglePlusSessionException", shown);
        Assert.Matches("method:OnBannerAdFail \n parameters:paramType:BannerAdEvent value:[^\n]*\nparamType:BannerAdException", shown);
        Assert.Empty(EngineHost.Errors);
    }
}
