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
}
