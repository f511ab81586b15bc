// Stands in for the Evsarix SDK's ad and event modules (NativeUIView, BannerAd, Takeover, AppEvent): no ad network here, so every ad loads nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using Native = evsarix.unity.androidbridge.core.EvsarixCallbackCenterBridge;

namespace Evsarix.NativeUIView
{
	public enum UIPosition { TOP, BOTTOM, CENTER }

	// A native view drawn over the game; here only its state is kept.
	public class NativeView
	{
		public bool Visible, Removed;
		public UIPosition Position;
		public int X, Y;
		public void Show() { Visible = !Removed; }
		public void Show(UIPosition position) { Position = position; Show(); }
		public void Show(int x, int y) { X = x; Y = y; Show(); }
		public void Hide() { Visible = false; }
		public void Remove() { Visible = false; Removed = true; }
	}
}

namespace Evsarix.BannerAd
{
	public enum BannerSize { Banner, Leaderboard, Rectangle }
	public class BannerAdException : Exception { public BannerAdException(string m) : base(m) { } }
	public class BannerAdView : NativeUIView.NativeView { }
	public class BannerAdResponse { public BannerAdView BannerAdView; public BannerAdResponse(Hashtable h) { BannerAdView = new BannerAdView(); } }

	public class BannerAdEvent
	{
		public string Provider, Zone;
		public BannerAdEvent(Hashtable h) { Provider = h["provider"] as string; Zone = h["zone"] as string; }
		public override string ToString() { return "BannerAdEvent provider=" + Provider + " zone=" + Zone; }
	}

	[EvsarixInterface("IBannerAdCallback")]
	public interface IBannerAdCallback : IEvsarixCallback
	{
		void OnBannerAdInit(BannerAdEvent bannerAdEvent);
		void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
		void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e);
	}

	public static class BannerAds
	{
		static readonly Dictionary<string, BannerSize> zones = new Dictionary<string, BannerSize>();
		public static void RegisterBannerAd(BannerSize size) { RegisterBannerAd("", size); }
		public static void RegisterBannerAd(string zone, BannerSize size) { zones[zone] = size; }
		// Each registered zone fails to load: there is no ad network.
		public static void LoadBannerAd(string provider, Hashtable parameters)
		{
			foreach (string zone in zones.Keys)
				Native.Call("IBannerAdCallback", "onBannerAdFail", new Hashtable { { "provider", provider }, { "zone", zone } }, Native.Err("no banner ad: no ad network"));
		}
	}
}

namespace Evsarix.Takeover
{
	public class TakeoverException : Exception { public TakeoverException(string m) : base(m) { } }

	public class TakeoverEvent
	{
		public string Provider, EventName;
		public TakeoverEvent(Hashtable h) { Provider = h["provider"] as string; EventName = h["eventName"] as string; }
		public override string ToString() { return "TakeoverEvent " + EventName + " provider=" + Provider; }
	}

	public class TakeoverAvailability
	{
		public string EventName;
		public int AvailableCount;
		public bool IsPrecise;
	}

	[EvsarixInterface("ITakeoverCallback")]
	public interface ITakeoverCallback : IEvsarixCallback
	{
		void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
		void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception);
		void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
	}

	public static class Takeovers
	{
		public static bool ShowBuiltinUI;
		// A takeover request starts and fails: no ad network has one to show.
		public static void LoadTakeover(string provider, string eventName, Hashtable parameters)
		{
			Hashtable e = new Hashtable { { "provider", provider }, { "eventName", eventName } };
			Native.Call("ITakeoverCallback", "onTakeoverRequestStart", e);
			Native.Call("ITakeoverCallback", "onTakeoverFail", e, Native.Err("no takeover for " + eventName));
		}
		public static TakeoverAvailability CheckAvailability(string eventName) { return new TakeoverAvailability { EventName = eventName, AvailableCount = 0, IsPrecise = true }; }
	}
}

namespace Evsarix.AppEvent
{
	[EvsarixInterface("IAppEventCallback")]
	public interface IAppEventCallback : IEvsarixCallback { void OnEvent(string eventName, Hashtable args); }
	[EvsarixInterface("IAppLaunchCallback")]
	public interface IAppLaunchCallback : IEvsarixCallback { void OnAppLaunch(long lastLaunchTime, int totalLaunches, bool newDay); }

	public static class AppEvents
	{
		// An app event is told to the listeners and asks for the takeover placed on it.
		public static void Report(string eventName)
		{
			Native.Call("IAppEventCallback", "onEvent", eventName, new Hashtable());
			Takeover.Takeovers.LoadTakeover(null, eventName, new Hashtable());
		}
	}
}
