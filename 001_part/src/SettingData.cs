/*
 * A lazily created singleton whose two mute flags are stored as PlayerPrefs ints (1 muted, 0 or
 * absent unmuted). Every assignment calls PlayerPrefs.Save at once, so the choice survives a
 * restart.
 */
using UnityEngine;

// The player's sound settings, kept in PlayerPrefs.
public class SettingData
{
	private static SettingData _instance;

	public static SettingData instance
	{
		get
		{
			if (_instance == null) _instance = new SettingData();
			return _instance;
		}
	}

	public bool isMusicMuted
	{
		get { return PlayerPrefs.GetInt("isMusicMuted", 0) == 1; }
		set { PlayerPrefs.SetInt("isMusicMuted", value ? 1 : 0); PlayerPrefs.Save(); }
	}

	public bool isEffectMuted
	{
		get { return PlayerPrefs.GetInt("isEffectMuted", 0) == 1; }
		set { PlayerPrefs.SetInt("isEffectMuted", value ? 1 : 0); PlayerPrefs.Save(); }
	}
}
