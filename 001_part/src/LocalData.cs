/*
 * Loads the PvP counters from PlayerPrefs on first access to instance and writes them back only
 * when save is called.
 */
using System;
using UnityEngine;

// The player's PvP counters kept on the device; the daily ones start over on a new day.
public class LocalData
{
	private static LocalData _instance;
	public int pvpWinCount;
	public int todayPvpCount;
	public int todayLeftCount;
	private string day;

	public static LocalData instance
	{
		get
		{
			if (_instance == null) _instance = new LocalData();
			return _instance;
		}
	}

	private LocalData()
	{
		pvpWinCount = PlayerPrefs.GetInt("pvpWinCount", 0);
		day = DateTime.Now.ToString("yyyy-MM-dd");
		// Daily counts are restored only when they were saved under today's date; otherwise
		// today's count stays 0 and the remaining count is refilled from the nation, or from
		// Global.DefaultPvpCount before a nation exists.
		if (PlayerPrefs.GetString("pvpDay", string.Empty) == day)
		{
			todayPvpCount = PlayerPrefs.GetInt("todayPvpCount", 0);
			todayLeftCount = PlayerPrefs.GetInt("todayLeftCount", 0);
		}
		else
		{
			todayLeftCount = Game.instance.myNation != null ? Game.instance.myNation.getPvpCount() : Global.DefaultPvpCount;
		}
	}

	public void save()
	{
		PlayerPrefs.SetInt("pvpWinCount", pvpWinCount);
		PlayerPrefs.SetInt("todayPvpCount", todayPvpCount);
		PlayerPrefs.SetInt("todayLeftCount", todayLeftCount);
		PlayerPrefs.SetString("pvpDay", day);
		PlayerPrefs.Save();
	}
}
