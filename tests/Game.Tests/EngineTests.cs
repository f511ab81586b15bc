using UnityEngine;
using Xunit;

public class EngineTests
{
    [Fact]
    public void CloudStartsOffScreenAndDriftsLeftEachFrame()
    {
        TestEnv.Init();
        Cloud cloud = null;
        EngineHost.RegisterScene("Sky", () => cloud = new GameObject("cloud").AddComponent<Cloud>());
        EngineHost.LoadScene("Sky");
        EngineHost.Frame();
        float x = cloud.transform.position.x, speed = cloud.speed;
        Assert.InRange(x + speed, Screen.width + 200, Screen.width + 999);
        EngineHost.Run(1);
        Assert.Equal(x - 30 * speed, cloud.transform.position.x, 3);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SendMessageReachesScriptAndItsUpdateUsesIt()
    {
        TestEnv.Init();
        var go = new GameObject("star");
        var sprite = go.AddComponent<tk2dSprite>();
        go.AddComponent<StarEffect>();
        EngineHost.Frame();
        var before = sprite.color;
        go.SendMessage("setEffect", true);
        EngineHost.Frame();
        Assert.NotEqual(before.r, sprite.color.r);
        Assert.InRange(sprite.color.r, 0.5f, 1f);
    }
}
