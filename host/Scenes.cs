using System;
using System.IO;
using UnityEngine;

// The scene table: per scene the code loads, its root objects and the game's own scripts on them,
// by the names the code finds them. No layout, no art.
public static class Scenes
{
	public static void Register()
	{
		Scene("Boot_android", ("Boot", new[] { "BootScripts" }));
		Scene("OpenAnim");
		Scene("LoginScene", ("Login", new[] { "Login", "@ezNickname", "@ezPassword" }));
		Scene("CreateAccountScene", ("Register", new[] { "Register", "@nickName=nickNameUITextField", "@password=password1UITextField", "@confirmPassword=password2UITextField", "@email=emailUITextField" }));
		Scene("EmptyScene");
		EngineHost.RegisterScene("Home", Home);
		Scene("Battle", ("BattleMain", new[] { "BattleMain" }), ("BattleManagerObject", new[] { "BattleManager" }));
		foreach (string test in new[] { "TestbedMain", "TaskTest", "CommonDlgTest", "TransTestPro", "ttttt", "test", "EvsarixUnityDemo", "XmlAndRtf" })
			Scene(test, (test, new[] { test }));
		Scene("selfupdatetest", ("selfupdatetest", new[] { "SpriteText", "selfupdatetest" }));
		Scene("tint", ("tint", new[] { "tk2dSprite", "tint" }));
		Scene("RogerOvenTest", ("RogerOvenTest", new[] { "RogerOvenTest" }), ("MapController", new[] { "MapController" }));
	}

	static void Scene(string name, params (string obj, string[] scripts)[] roots)
	{
		EngineHost.RegisterScene(name, () =>
		{
			new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
			foreach (var (obj, scripts) in roots)
			{
				GameObject go = new GameObject(obj);
				foreach (string s in scripts)
				{
					if (s.StartsWith("@")) { TextField(go, s.Substring(1).Split('=')); continue; }
					Type t = typeof(Config).Assembly.GetType(s);
					if (t == null) Console.WriteLine("host: scene " + name + ": no script " + s + " in this build");
					else go.AddComponent(t);
				}
			}
		});
	}

	// Home: the map object (MapManager with the shipped TMX map, the renderer of its layers) and the scripts the code finds.
	static void Home()
	{
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		GameObject map = new GameObject("MapManager");
		map.AddComponent<MeshFilter>();
		map.AddComponent<MeshRenderer>();
		foreach (string s in new[] { "MapManager", "TMXMapRender", "HomeMain", "MapController", "ResPointManager", "MyFactory", "MainToolBar", "SocialIndicator" })
		{
			Type t = typeof(Config).Assembly.GetType(s);
			if (t == null) { Console.WriteLine("host: scene Home: no script " + s + " in this build"); continue; }
			Component c = (s == "MapManager" || s == "TMXMapRender" ? map : new GameObject(s)).AddComponent(t);
			if (c.gameObject != map) continue;
			foreach (var (f, v) in new (string, object)[] { ("tmxFile", Resources.Load("HomeMap", typeof(TextAsset))), ("mat", new[] { new Material((Shader)null) { name = "HomeTiles" } }), ("layerRenderPref", Resources.Load("prefabs/TMXLayerRender")) })
				t.GetField(f)?.SetValue(c, v);
		}
	}

	// "@text=field": a child "text" with an input field and its label, set into the scripts' fields of those names.
	static void TextField(GameObject go, string[] f)
	{
		GameObject g = new GameObject(f[0]);
		g.transform.parent = go.transform;
		SpriteText text = g.AddComponent<SpriteText>();
		UITextField field = g.AddComponent<UITextField>();
		field.spriteText = text;
		foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>())
		{
			if (m.gameObject != go) continue;
			m.GetType().GetField(f[0])?.SetValue(m, text);
			if (f.Length > 1) m.GetType().GetField(f[1])?.SetValue(m, field);
		}
	}

	public static string FindRepoRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (dir != null && !File.Exists(Path.Combine(dir, "Game.sln"))) dir = Path.GetDirectoryName(dir);
		return dir ?? Directory.GetCurrentDirectory();
	}
}
