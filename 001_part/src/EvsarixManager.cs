using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// The game's side of the Evsarix platform SDK: its callback, the app attributes the server sends with the launch cargo,
// store prices, ad flags, app events and the anti-piracy check.
public class EvsarixManager
{
	public enum latestUpdateType { None, UpdateRecommended, UpdateRequired }
	public enum PPA { IntroPage, FirstLevelUpdate, SecondLevelUpdate }

	private static EvsarixManager _instance;

	public Dictionary<string, string> LocalPrice = new Dictionary<string, string>();
	public Dictionary<int, string> VirtualGoods = new Dictionary<int, string>();
	public int checkNewVersionCount;
	public int FeaturedCount;
	public int noticeCount;
	private bool showAds = true;
	public bool blockAds;
	// The ad cell shows unless it was dropped, and never while a mission is open (blockAds).
	public bool shouldShowAds { get { return showAds && !blockAds; } set { showAds = value; } }
	public float speedup_building = 1f;
	public float boost_carrots = 1f;
	private bool maintenance;
	private latestUpdateType updateType = latestUpdateType.None;
	private List<string> notices = new List<string>();

	public static EvsarixManager getInstance()
	{
		if (_instance == null)
		{
			_instance = new EvsarixManager();
			Evsarix.Evsarix.AddCallback(new EvsarixCallback());
			_instance.updateAttributes();
		}
		return _instance;
	}

	// Anti-piracy, kept in force: only the store's own install on an Android device is genuine, and only the
	// Java side knows the installer. Any other build or platform is a MOD version.
	public bool isCracked()
	{
		if (Application.platform != RuntimePlatform.Android) return true;
		return new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer").CallStatic<string>("getInstallerPackageName") != "com.android.vending";
	}

	public bool checkMaintenence() { return maintenance; }

	public latestUpdateType checkUpdate() { return updateType; }

	// 0 up to date, 1 update recommended, 2 update required.
	public int NewVersionState { get { return (int)updateType; } }

	public bool hasOffer { get { return Evsarix.Takeover.Takeovers.CheckAvailability("offerwall").AvailableCount > 0; } }

	public List<string> getNotices() { return notices; }

	public void AppEventCall(string eventName) { Evsarix.AppEvent.AppEvents.Report(eventName); }

	public void CompletePPA(PPA action) { PPAManager.ActionComplete(action.ToString(), 0); }

	// Reads the attributes from the SDK's launch cargo; a missing one keeps its default.
	public void updateAttributes()
	{
		Hashtable cargo = Evsarix.Evsarix.GetCargo();
		maintenance = Convert.ToBoolean(cargo["maintenance"] ?? false, CultureInfo.InvariantCulture);
		updateType = cargo["latestUpdateType"] is string ? (latestUpdateType)Enum.Parse(typeof(latestUpdateType), (string)cargo["latestUpdateType"]) : latestUpdateType.None;
		speedup_building = Convert.ToSingle(cargo["speedup_building"] ?? 1f, CultureInfo.InvariantCulture);
		boost_carrots = Convert.ToSingle(cargo["boost_carrots"] ?? 1f, CultureInfo.InvariantCulture);
		notices.Clear();
		foreach (object n in cargo["notices"] as ArrayList ?? new ArrayList()) notices.Add(n.ToString());
	}
}
