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

    [Fact]
    public void MusicMuteIsKeptAcrossARestart()
    {
        TestEnv.Init();
        SetUI_SoundPanel panel = null;
        EngineHost.RegisterScene("Sound", () => panel = new GameObject("panel").AddComponent<SetUI_SoundPanel>());
        EngineHost.LoadScene("Sound");
        EngineHost.Frame();
        Assert.True(panel.btnMusicOn.gameObject.active);
        panel.changeMusicToOff();
        EngineHost.Reset();
        EngineHost.LoadScene("Sound");
        EngineHost.Frame();
        Assert.False(panel.btnMusicOn.gameObject.active);
        Assert.True(panel.btnMusicOff.gameObject.active);
        Assert.True(panel.btnEffectOn.gameObject.active);
        SoundManager.getInstance().playMusic(SoundManager.Musics.WORLD);
        Assert.True(GameObject.Find("home_bg_music").GetComponent<AudioSource>().mute);
        Assert.Empty(EngineHost.Errors);
    }
}
