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
		Scene("LoginScene", ("Login", new[] { "Login", "LoginUI", "@ezNickname", "@ezPassword", ">loginBtn=onLoginButtonClick", ">recoverBtn=onRecoverPasswordButtonClick", ">facebookBtn=onLoginWithFacebookButtonClick" }), ("LoginUiScript", new[] { "LoginUiScript", ">backBtn=BackToMainUiScene" }));
		Scene("CreateAccountScene", ("Register", new[] { "Register", "Regisister", "@nickName=nickNameUITextField", "@password=password1UITextField", "@confirmPassword=password2UITextField", "@email=emailUITextField", ">backBtn=backToFirstEnterScene", ">createBtn=onCreateButtonClick", ">avatarBtn=changeAvatar" }));
		Scene("EmptyScene");
		EngineHost.RegisterScene("Home", Home);
		EngineHost.RegisterScene("Battle", Battle);
		foreach (string test in new[] { "TestbedMain", "TaskTest", "CommonDlgTest", "TransTestPro", "ttttt", "EvsarixUnityDemo", "XmlAndRtf" })
			Scene(test, (test, new[] { test }));
		Scene("selfupdatetest", ("selfupdatetest", new[] { "SpriteText", "selfupdatetest" }));
		Scene("tint", ("tint", new[] { "tk2dSprite", "tint" }));
		Scene("RogerOvenTest", ("RogerOvenTest", new[] { "RogerOvenTest" }), ("MapController", new[] { "MapController" }));
		// test: its unit a fight unit's prefab with the clips it plays.
		EngineHost.RegisterScene("test", () => { Common(); S(C("test", "test"), "bur", ((GameObject)UnityEngine.Object.Instantiate(Units()[0])).GetComponent("BattleUnitRender")); });
	}

	// A root's scripts by name, "@text=field" a text field (TextField below), ">child=message" a button child sending that message to them.
	static void Scene(string name, params (string obj, string[] scripts)[] roots)
	{
		EngineHost.RegisterScene(name, () =>
		{
			Common();
			foreach (var (obj, scripts) in roots)
			{
				GameObject go = C(obj, "Transform").gameObject;
				foreach (string s in scripts)
				{
					if (s.StartsWith("@")) { TextField(go, s.Substring(1).Split('=')); continue; }
					if (s.StartsWith(">")) { string[] b = s.Substring(1).Split('='); Button(obj + "/" + b[0], go, b[1]); continue; }
					Type t = typeof(Config).Assembly.GetType(s);
					if (t == null) Console.WriteLine("host: scene " + name + ": no script " + s + " in this build");
					else go.AddComponent(t);
				}
			}
		});
	}

	// Every scene's camera, and the app root (App: back key, common dialogs) that later scenes keep; a scene played first has it too.
	static void Common()
	{
		made.Clear();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		App.getInstance();
	}

	// Home: the map object (MapManager with the shipped TMX map, the renderer of its layers) and the scripts the code finds;
	// the tool bar: the menu button, campaign, social, PvP and the unread badge on its right anchor, the edit buttons, done,
	// the player panel with its avatar button on its left; each button sending its message to its script.
	static void Home()
	{
		Common();
		GameObject map = new GameObject("MapManager");
		map.AddComponent<MeshFilter>();
		map.AddComponent<MeshRenderer>();
		foreach (string s in new[] { "MapManager", "TMXMapRender", "HomeMain", "MapController", "ResPointManager", "MyFactory", "MainToolBar", "SocialIndicator", "MissionBar" })
		{
			Type t = typeof(Config).Assembly.GetType(s);
			if (t == null) { Console.WriteLine("host: scene Home: no script " + s + " in this build"); continue; }
			Component c = (s == "MapManager" || s == "TMXMapRender" ? map : C(s, "Transform").gameObject).AddComponent(t);
			if (c.gameObject != map) continue;
			foreach (var (f, v) in new (string, object)[] { ("tmxFile", Resources.Load("HomeMap", typeof(TextAsset))), ("mat", new[] { new Material((Shader)null) { name = "HomeTiles" } }), ("layerRenderPref", Resources.Load("prefabs/TMXLayerRender")) })
				t.GetField(f)?.SetValue(c, v);
		}
		GameObject bar = made["MainToolBar"];
		foreach (var (b, m) in new[] { ("mainToolbar/Anchor_LR_mainToolbar/upBtn", "clickUpBtn"), ("mainToolbar/Anchor_LR_mainToolbar/btnBattle", "onCampaigns"), ("mainToolbar/Anchor_LR_mainToolbar/socialBtn", "onSocialBtn"),
			("mainToolbar/Anchor_LR_mainToolbar/pvpBtn", "onPvpBtn"), ("group_Level_2/btnOK", "clickOkBtn"), ("group_Level_2/btnCancel", "clickCancelBtn"), ("group_Level_2/btnFlip", "clickRotateBtn"),
			("group_Level_2/btnSell", "clickSellBtn"), ("doneBtn", "onClickDoneButton") })
		{
			tk2dButton btn = Button("MainToolBar/" + b, bar, m);
			typeof(MainToolBar).GetField(btn.name)?.SetValue(bar.GetComponent<MainToolBar>(), btn);
		}
		C("MainToolBar/mainToolbar/Anchor_LR_mainToolbar/msgCount", "SpriteText");
		C("MainToolBar/mainToolbar/Anchor_LR_mainToolbar/msgCount", "MsgCountText");
		Button("MainToolBar/group_Left/PlayerInfoPanel/_imgPortrait", C("MainToolBar/group_Left/PlayerInfoPanel", "PlayerInfoPanel").gameObject, "onSelectAvatar");
		// The visit bar: its buttons in the state groups it shows and hides.
		GameObject visit = made["SocialIndicator"];
		foreach (var (b, m) in new[] { ("stateInvateFriend/inviteBtn", "onInvite"), ("stateAttack/fightBtn", "onFight"), ("stateAttackConfirm/confirmBtn", "onConfirmAttack"), ("stateAttackConfirm/cancelBtn", "onCancelAttack") })
			Button("SocialIndicator/" + b, visit, m);
	}

	// Battle: BattleMain, "BattleManagerObject" with BattleManager, the setup panels chained scene -> lineup -> fighting
	// (the assist panel beside them), the pickers with their scrolls (the lineup picker wakes last: UnitSelectionUI.instance
	// is the last woken), the unit info board, the skill buttons, the missiles, no default attacker (a render of no living
	// unit), the turn labels hidden; the scene's prefabs (units, missile, background) given the clip names the code plays
	// and a tile atlas size, as their assets hold them.
	static void Battle()
	{
		Common();
		new GameObject("battle_bg_music").AddComponent<AudioSource>();
		Units();
		GameObject missile = (GameObject)Resources.Load("Battle/pref_missile"), bg = (GameObject)Resources.Load("Battle/pref_bg");
		Clips(missile.transform.Find("body").GetComponent<tk2dAnimatedSprite>(), "explode");
		Material mat = (Material)bg.GetComponent("Scrollbackground").GetType().GetField("mat").GetValue(bg.GetComponent("Scrollbackground"));
		mat.mainTexture.width = mat.mainTexture.height = 1024;
		Transform cell = ((GameObject)Resources.Load("Battle/FightUnitCell")).transform;

		Component mgr = C("BattleManagerObject", "BattleManager"), board = C("Anchor_UL_FightingUnitInfoBoard", "FightingUnitInfoBoard");
		Component scene = C("scenePanel", "BattleScenePanel"), lineup = C("lineupPanel", "BattleLineupPanel"), assist = C("assistPanel", "BattleAssistPanel"), fight = C("fightingPanel", "BattleFightingPanel");
		Component Picker(string path, string type)
		{
			Component ui = C(path, type), scroll = C(path + "/cells", "ScrollScript");
			S(scroll, "cellPrefab", cell); S(ui, "scroll", scroll); S(ui, "battleMgr", mgr);
			return ui;
		}
		S(mgr, "assistSelectionUI", Picker("assistPanel/assistSelectionUI", "UnitAssistSelectionUI"));
		S(mgr, "selectionUI", Picker("lineupPanel/selectionUI", "UnitSelectionUI").gameObject);
		S(mgr, "fightingUnitInfoBoard", board); S(mgr, "fightingPanel", fight); S(mgr, "pref_bg", bg);
		Component missiles = C("BattleManagerObject/missileMgr", "MissileManager");
		S(missiles, "battleMgr", mgr); S(missiles, "pref_missile", missile);
		C("BattleManagerObject/missileMgr/tmxMap", "TMXMapRender").gameObject.SetActive(false);
		S(C("BattleManagerObject/defAttacker", "BattleUnitRender"), "unit", new FightUnit());
		foreach (string t in new[] { "infoText", "YourTurnInfoText", "OpponentTurnInfoText" }) C("BattleManagerObject/" + t, "SpriteText").gameObject.SetActive(false);
		GameObject cellObj = (GameObject)UnityEngine.Object.Instantiate(cell.gameObject);
		cellObj.transform.parent = board.transform;
		S(board, "fightingUnitCell", cellObj.GetComponent("FightUnitCell"));
		foreach (Component p in new[] { scene, lineup, assist, fight }) S(p, "mgr", mgr);
		S(scene, "battleManager", mgr); S(scene, "nextPanel", lineup.gameObject);
		S(lineup, "previousPanel", scene.gameObject); S(lineup, "nextPanel", fight.gameObject);
		S(lineup, "attachBoard", board); S(assist, "attachBoard", board);
		foreach (var (b, m) in new[] { ("airBtn", "onStartSkyBattle"), ("seeBtn", "onStartSeaBattle"), ("landBtn", "onResetSession") })
		{
			C("scenePanel/" + b, "ButtonSelectedEffect");
			S(scene, b, Button("scenePanel/" + b, scene.gameObject, m));
		}
		S(scene, "currentBtn", C("scenePanel/landBtn", "tk2dButton"));
		Component skills = C("fightingPanel/skillPanel", "SkillPanel");
		S(skills, "mgr", mgr); S(fight, "attackSkillPanel", skills); S(fight, "defendSkillPanel", skills);
		Array cells = Array.CreateInstance(skills.GetType().GetField("cells").FieldType.GetElementType(), 6);
		for (int i = 1; i <= 6; i++)
		{
			cells.SetValue(C("fightingPanel/skillPanel/cell" + i, "SkillCell"), i - 1);
			Button("fightingPanel/skillPanel/cell" + i + "/btn", skills.gameObject, "onSkill" + i);
		}
		S(skills, "cells", cells);
		S(C("BattleMain", "BattleMain"), "bottomBoard", fight);
		// The bottom board the back key reads: the lineup's back button (its OK re-points it to Surrender), the board's back, its hidden backpack.
		S(C("BottomBoard", "BottomBoardController"), "btnBack", C("lineupPanel/_btnBack", "tk2dButton"));
		S(C("BottomBoard", "BattleBottomBoard"), "mgr", mgr);
		C("BottomBoard/bpackDlg", "BpackDlg").gameObject.SetActive(false);
		// The pickers' OK, the lineup's cancel and back (OK re-points back to Surrender), surrender, the skill tabs, energy, the skills' close.
		foreach (var (b, t, m) in new[] { ("lineupPanel/selectionUI/btnOk", lineup, "onOkBtnClicked"), ("assistPanel/assistSelectionUI/btnOk", assist, "onOkBtnClicked"),
			("lineupPanel/btnCancel", lineup, "onCancelBtnClicked"), ("lineupPanel/_btnBack", lineup, "onBackBtnClicked"), ("BattleManagerObject/backBtn", mgr, "Surrender"),
			("fightingPanel/skillBtn", fight, "onAttackSkillBtn"), ("fightingPanel/defendSkillBtn", fight, "onDefendSkilllBtn"), ("fightingPanel/energyBtn", fight, "onEnergyBtn"),
			("fightingPanel/skillPanel/closeBtn", skills, "onCloseBtn") })
			Button(b, t.gameObject, m);
	}

	// The fight units' prefabs given the clip names the code plays, as their assets hold them.
	static GameObject[] Units()
	{
		return Array.ConvertAll(Directory.GetFiles(Path.Combine(EngineHost.ResourcesRoot, "FightUnits"), "pref_*.prefab"), f =>
		{
			GameObject unit = (GameObject)Resources.Load("FightUnits/" + Path.GetFileNameWithoutExtension(f));
			tk2dAnimatedSprite anim = unit.transform.Find("anim").GetComponent<tk2dAnimatedSprite>(), buff = unit.transform.Find("buff").GetComponent<tk2dAnimatedSprite>();
			foreach (tk2dAnimatedSprite s in new[] { anim, buff }) Clips(s, "run1", "run2", "attack1", "attack2", "hurt1", "hurt2", "dead1", "dead2", "buff");
			S(unit.GetComponent("BattleUnitRender"), "effs", new[] { buff });
			return unit;
		});
	}

	// The scene's objects by path from its roots, made as needed, with the named script (a game class or an engine one).
	static readonly System.Collections.Generic.Dictionary<string, GameObject> made = new System.Collections.Generic.Dictionary<string, GameObject>();
	static Component C(string path, string script)
	{
		GameObject g = null;
		foreach (string n in path.Split('/'))
		{
			Transform t = g == null ? (made.TryGetValue(n, out GameObject r) ? r.transform : null) : g.transform.Find(n);
			if (t == null) { t = new GameObject(n).transform; if (g == null) made[n] = t.gameObject; else t.parent = g.transform; }
			g = t.gameObject;
		}
		Type type = typeof(Config).Assembly.GetType(script) ?? typeof(Camera).Assembly.GetType("UnityEngine." + script);
		return g.GetComponent(type) ?? g.AddComponent(type);
	}
	static void S(object o, string field, object v) => o.GetType().GetField(field).SetValue(o, v);

	// A 2D Toolkit button at the path, with its sprite, sending the message to the target when pressed.
	static tk2dButton Button(string path, GameObject target, string message)
	{
		C(path, "tk2dSprite");
		tk2dButton b = (tk2dButton)C(path, "tk2dButton");
		b.targetObject = target; b.messageName = message;
		return b;
	}

	static void Clips(tk2dAnimatedSprite s, params string[] names)
	{
		s.anim.clips = Array.ConvertAll(names, n => new tk2dSpriteAnimationClip { name = n, frames = new[] { new tk2dSpriteAnimationFrame() }, wrapMode = n.StartsWith("run") ? tk2dSpriteAnimationClip.WrapMode.Loop : tk2dSpriteAnimationClip.WrapMode.Once });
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
