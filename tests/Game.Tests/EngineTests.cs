using System.IO;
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
    public void SceneLoadKeepsOnlyPersistentObjects()
    {
        TestEnv.Init();
        GameObject kept = null, dropped = null;
        EngineHost.RegisterScene("A", () => { kept = new GameObject("kept"); Object.DontDestroyOnLoad(kept); dropped = new GameObject("dropped"); });
        EngineHost.RegisterScene("B", () => new GameObject("b"));
        EngineHost.LoadScene("A");
        EngineHost.Frame();
        Application.LoadLevel("B");
        Assert.True(dropped);
        EngineHost.Frame();
        Assert.False(dropped);
        Assert.True(dropped == null);
        Assert.Same(kept, GameObject.Find("kept"));
        Assert.NotNull(GameObject.Find("b"));
        Assert.Equal("B", Application.loadedLevelName);
    }

    [Fact]
    public void PrefabCloneGetsPlaceholdersAndRemappedReferences()
    {
        TestEnv.Init();
        EngineHost.ResourcesRoot = EngineHost.DataPath;
        File.WriteAllText(Path.Combine(EngineHost.DataPath, "Thing.prefab"), "TransTestPro\n");
        var prefab = (GameObject)Resources.Load("Thing");
        var template = prefab.GetComponent<TransTestPro>();
        Assert.Null(GameObject.Find("Thing"));
        var clone = Object.Instantiate(prefab).GetComponent<TransTestPro>();
        Assert.Equal("Thing(Clone)", clone.name);
        Assert.Same(clone.transform, clone.tileMapObject.transform.parent);
        Assert.NotSame(template.tileMapObject, clone.tileMapObject);
        Assert.Same(clone.gameObject, GameObject.Find("Thing(Clone)/Something").transform.parent.gameObject);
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
