/*
 * Builds a scene in code with two labels, one given the key "YOUR_TURN" and one holding only the
 * text "OOPS". After one frame it checks that UILocalize shows English text for both, and that an
 * unknown key comes back unchanged from Localization.
 */
using UnityEngine;
using Xunit;

public class ServicesTests
{
    [Fact]
    public void UILocalizeShowsTheEnglishTextOfItsKey()
    {
        TestEnv.Init();
        SpriteText byKey = null, byText = null;
        EngineHost.RegisterScene("Labels", () =>
        {
            var a = new GameObject("a"); byKey = a.AddComponent<SpriteText>(); a.AddComponent<UILocalize>().key = "YOUR_TURN";
            var b = new GameObject("b"); byText = b.AddComponent<SpriteText>(); byText.text = "OOPS"; b.AddComponent<UILocalize>();
        });
        EngineHost.LoadScene("Labels");
        EngineHost.Frame();
        Assert.Equal("Your turn", byKey.Text);
        Assert.Equal("Oops", byText.Text);
        Assert.Equal("no_such_key", Localization.instance.Get("no_such_key"));
    }
}
