// Stands in for the Evsarix platform SDK's core (namespace Evsarix): callbacks, unity messages, device id, cargo, opt-out, server APIs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Native = evsarix.unity.androidbridge.core.EvsarixCallbackCenterBridge;

namespace Evsarix
{
	public interface IEvsarixCallback { }

	[AttributeUsage(AttributeTargets.Interface)]
	public class EvsarixInterfaceAttribute : Attribute
	{
		public string AndroidProxyClass { get; set; }
		public string UnityHandlerClass { get; set; }
		public string IosProxyClass { get; set; }
		public EvsarixInterfaceAttribute() { }
		// The stand-in's own modules: proxy named after the interface, messages read by UnityMessageHandler.
		public EvsarixInterfaceAttribute(string proxy) { AndroidProxyClass = IosProxyClass = proxy; UnityHandlerClass = typeof(UnityMessageHandler).FullName; }
	}

	public interface IEvsarixCallbackUnityMessageHandler
	{
		void HandleMessage(EvsarixCallbackUnityMessage evsarixUnityMessage, IEvsarixCallback evsarixCallback);
	}

	public class UnityMessageParams : Hashtable
	{
		public UnityMessageParams(IDictionary d) : base(d ?? new Hashtable()) { }
		public Hashtable OptTable(string key, Hashtable def) { return this[key] as Hashtable ?? def; }
		public ArrayList OptArray(string key, ArrayList def) { return this[key] as ArrayList ?? def; }
	}

	public class EvsarixCallbackUnityMessage
	{
		public string HandlerClassName, ObjectGroupId, Method;
		public UnityMessageParams Params;
		public EvsarixCallbackUnityMessage(Hashtable h)
		{
			HandlerClassName = h["handlerClassName"] as string;
			ObjectGroupId = h["objectGroupId"] as string;
			Method = h["method"] as string;
			Params = new UnityMessageParams(h["params"] as Hashtable);
		}
		public override string ToString() { return string.Format("{0}.{1} group={2} params={3}", HandlerClassName, Method, ObjectGroupId, MiniJSON.jsonEncode(Params)); }
	}

	// Calls the callback's interface method named by the message, with the message's "args" converted to its parameter types.
	public class UnityMessageHandler : IEvsarixCallbackUnityMessageHandler
	{
		public void HandleMessage(EvsarixCallbackUnityMessage msg, IEvsarixCallback callback)
		{
			foreach (Type i in callback.GetType().GetInterfaces())
			{
				MethodInfo m = i.GetMethod(msg.Method, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (m == null) continue;
				ArrayList args = msg.Params.OptArray("args", new ArrayList());
				ParameterInfo[] ps = m.GetParameters();
				object[] a = new object[ps.Length];
				for (int k = 0; k < ps.Length; k++) a[k] = To(k < args.Count ? args[k] : null, ps[k].ParameterType);
				m.Invoke(callback, a);
				return;
			}
		}

		static object To(object v, Type t)
		{
			if (v == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (typeof(Exception).IsAssignableFrom(t)) return Activator.CreateInstance(t, new object[] { ((Hashtable)v)["message"] as string });
			if (t.IsInstanceOfType(v)) return v;
			if (v is Hashtable) return Activator.CreateInstance(t, new object[] { v });
			return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
		}
	}

	public static class Reflection
	{
		public static Type getType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name);
				if (t != null) return t;
			}
			return null;
		}
	}

	public interface IApiHandler
	{
		string GetApiMethod();
		void HandleResponse(Hashtable apiPayload);
		void HandlerFailure(Hashtable apiPayload, ArrayList exceptions);
	}

	public class Message
	{
		public Hashtable Data;
		public Message(Hashtable data) { Data = data; }
		public override string ToString() { return MiniJSON.jsonEncode(Data); }
	}

	[EvsarixInterface("IOptOutChangeCallback")]
	public interface IOptOutChangeCallback : IEvsarixCallback { void OnOptOutChange(); }

	public class OptOut
	{
		public bool UsageTracking { get; private set; }
		public bool AdTracking { get; private set; }
		public bool LocationTracking { get; private set; }
		public void SetUsageTracking(bool on) { UsageTracking = on; Changed(); }
		public void SetAdTracking(bool on) { AdTracking = on; Changed(); }
		public void SetLocationTracking(bool on) { LocationTracking = on; Changed(); }
		void Changed() { Native.Call("IOptOutChangeCallback", "onOptOutChange"); }
		public override string ToString() { return string.Format("OptOut usage={0} ad={1} location={2}", UsageTracking, AdTracking, LocationTracking); }
	}

	public class Evsarix
	{
		static Evsarix instance;
		public static Evsarix Instance { get { return instance ?? (instance = new Evsarix()); } }

		readonly EvsarixCallbackCenter center = new EvsarixCallbackCenter();
		readonly Dictionary<string, IApiHandler> apis = new Dictionary<string, IApiHandler>();
		readonly OptOut optOut = new OptOut();
		Hashtable cargo;

		public static bool IsReady { get { return instance != null && EvsarixGameObject.CurrentInstance != null; } }

		public static void AddCallback(IEvsarixCallback callback) { Native.Receiver(); Instance.center.AddCallback(callback); }

		// A message from the native side, as its UnitySendMessage delivers it to EvsarixGameObject.
		public void HandleMessage(string message)
		{
			Hashtable h = MiniJSON.jsonDecode(message) as Hashtable;
			if (h != null) center.HandleUnityMessage(new EvsarixCallbackUnityMessage(h));
		}

		public static void RegisterApiHandler(IApiHandler handler) { Instance.apis[handler.GetApiMethod()] = handler; }

		// Server APIs run on the Evsarix server, which is not here: the handler hears a failure.
		public static void ExecuteApi(string api, Hashtable parameter)
		{
			IApiHandler h;
			if (Instance.apis.TryGetValue(api, out h)) Native.Receiver().RunOnMainThread(() => h.HandlerFailure(parameter, new ArrayList { new Exception("no Evsarix server for api " + api) }));
		}

		public static string GetDeviceId()
		{
			string path = Path.Combine(Application.persistentDataPath, "evsarix_device_id");
			if (!File.Exists(path)) File.WriteAllText(path, Guid.NewGuid().ToString("N"));
			return File.ReadAllText(path).Trim();
		}

		public static string GetGeoIPLocation() { return null; }

		// Launch data the server hands the app; read from evsarix_cargo.json in the data folder when present.
		public static Hashtable GetCargo()
		{
			if (Instance.cargo == null)
			{
				string path = Path.Combine(Application.persistentDataPath, "evsarix_cargo.json");
				Instance.cargo = (File.Exists(path) ? MiniJSON.jsonDecode(File.ReadAllText(path)) as Hashtable : null) ?? new Hashtable();
			}
			return Instance.cargo;
		}

		public static OptOut GetOptOut() { return Instance.optOut; }
	}
}
