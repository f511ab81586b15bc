using System.Collections.Generic;
using UnityEngine;

// The strings of one language, read from Resources/Localization/<language> ("key=value" lines, \n for a line break).
public class Localization
{
	private static Localization _instance;
	private Dictionary<string, string> table = new Dictionary<string, string>();

	public string currentLanguage { get; private set; }

	public bool isChinese { get { return currentLanguage == "Chinese"; } }

	public static Localization instance
	{
		get
		{
			if (_instance == null) _instance = new Localization("English");
			return _instance;
		}
	}

	private Localization(string language)
	{
		currentLanguage = language;
		TextAsset asset = (TextAsset)Resources.Load("Localization/" + language, typeof(TextAsset));
		foreach (string line in asset.text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) table[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
	}

	// A key without an entry is shown as itself.
	public string Get(string key)
	{
		string value;
		return key != null && table.TryGetValue(key, out value) ? value : key;
	}
}
