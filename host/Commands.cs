using System;
using System.Globalization;
using UnityEngine;

// Typed input, one line a command, as a player's taps and keys would arrive.
public static class Commands
{
	public static bool Run(string line, ref float wait)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = w.Length > 1 ? GameObject.Find(w[1]) : null;
		switch (w[0])
		{
			case "quit": return false;
			case "wait": wait = float.Parse(w[1], CultureInfo.InvariantCulture); break;
			case "gui": EngineHost.PressGuiButton(line.Substring(4).Replace("\\n", "\n")); break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
			case "send":
				if (go == null) { Console.WriteLine("host: no object " + w[1]); break; }
				string[] m = w[2].Split(' ', 2);
				if (m.Length > 1) go.SendMessage(m[0], m[1]); else go.SendMessage(m[0]);
				break;
			case "type":
				UITextField field = go != null ? go.GetComponent<UITextField>() : null;
				if (field == null) Console.WriteLine("host: no text field " + w[1]);
				else { UIManager.instance.FocusObject = field; field.SetInputText(w.Length > 2 ? w[2] : ""); }
				break;
			case "show":
				if (w.Length > 1 && go == null) Console.WriteLine("host: no object " + w[1]);
				else if (go != null) Show(go.transform, 0);
				else foreach (GameObject root in EngineHost.RootObjects()) Show(root.transform, 0);
				break;
			default: Console.WriteLine("host: unknown command " + w[0]); break;
		}
		return true;
	}

	static void Show(Transform t, int depth)
	{
		SpriteText text = t.GetComponent<SpriteText>();
		Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (text != null ? " \"" + text.Text + "\"" : ""));
		foreach (Transform c in t) Show(c, depth + 1);
	}
}
