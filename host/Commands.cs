using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Typed input, one line a command, as a player's taps and keys would arrive.
public static class Commands
{
	public static bool Run(string line, ref float wait)
	{
		if (line.Length == 0 || line.StartsWith("#")) return true;
		string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		GameObject go = w.Length > 1 ? Find(w[1]) : null;
		switch (w[0])
		{
			case "quit": return false;
			case "wait": wait = float.Parse(w[1], CultureInfo.InvariantCulture); break;
			case "gui": string label = Nth(line.Substring(4).Replace("\\n", "\n"), out int nth); EngineHost.PressGuiButton(label, nth); break;
			case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
			case "send":
				if (go == null) { Console.WriteLine("host: no object " + w[1]); break; }
				string[] m = w[2].Split(' ', 2);
				if (m.Length > 1) go.SendMessage(m[0], Arg(go, m[0], m[1])); else go.SendMessage(m[0]);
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

	// "NAME#N": NAME and N (1 without the suffix).
	static string Nth(string spec, out int n)
	{
		int h = spec.LastIndexOf('#');
		if (h > 0 && int.TryParse(spec.Substring(h + 1), out n)) return spec.Substring(0, h);
		n = 1;
		return spec;
	}

	// The Nth live object of that name (or path).
	static GameObject Find(string spec) => EngineHost.FindAll(Nth(spec, out int n)).Skip(n - 1).FirstOrDefault();

	// A typed argument as the method's parameter takes it: a number, an object by name or path (the object, its
	// Transform, or its component of the parameter's type), else the text.
	static object Arg(GameObject go, string method, string arg)
	{
		foreach (MonoBehaviour c in go.GetComponentsInChildren<MonoBehaviour>().Where(c => c.gameObject == go))
			foreach (MethodInfo mi in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (mi.Name != method || mi.GetParameters().Length != 1) continue;
				Type p = mi.GetParameters()[0].ParameterType;
				if (p.IsPrimitive) try { return Convert.ChangeType(arg, p, CultureInfo.InvariantCulture); } catch (FormatException) { continue; }
				if (p == typeof(GameObject) || typeof(Component).IsAssignableFrom(p))
				{
					GameObject g = Find(arg);
					object v = g == null ? null : p == typeof(GameObject) ? g : p == typeof(Transform) ? g.transform : g.GetComponent(p);
					if (v != null) return v;
				}
			}
		return arg;
	}

	// The tree with its texts, and each joined button with the message it sends.
	static void Show(Transform t, int depth)
	{
		SpriteText text = t.GetComponent<SpriteText>();
		tk2dButton button = t.GetComponent<tk2dButton>();
		Console.WriteLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)") + (text != null ? " \"" + text.Text + "\"" : "")
			+ (button != null && button.targetObject != null && button.messageName != "" ? " [" + button.messageName + "]" : ""));
		foreach (Transform c in t) Show(c, depth + 1);
	}
}
