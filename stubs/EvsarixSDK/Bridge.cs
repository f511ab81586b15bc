// Stands in for the Evsarix SDK's native Android side (evsarix.unity.androidbridge) and its Java bridge: the callback groups it keeps and the messages it sends Unity.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace evsarix.unity.androidbridge.core
{
	public static class EvsarixCallbackCenterBridge
	{
		static int lastGroup;
		// group id -> (proxy class -> unity handler class)
		static readonly Dictionary<string, Hashtable> groups = new Dictionary<string, Hashtable>();

		public static string addCallback(string json) { return Register(json); }
		public static string setCallback(string json) { return Register(json); }

		public static void removeCallback(string json)
		{
			Hashtable h = MiniJSON.jsonDecode(json) as Hashtable;
			if (h != null && h["objectGroupId"] is string) groups.Remove((string)h["objectGroupId"]);
		}

		static string Register(string json)
		{
			Hashtable h = MiniJSON.jsonDecode(json) as Hashtable;
			if (h == null || !(h["interfaces"] is ArrayList)) return null;
			Hashtable proxies = new Hashtable();
			foreach (object o in (ArrayList)h["interfaces"])
			{
				Hashtable i = o as Hashtable;
				if (i != null && i["androidProxyClass"] is string) proxies[i["androidProxyClass"]] = i["unityHandlerClass"];
			}
			string id = "group" + (++lastGroup);
			groups[id] = proxies;
			return id;
		}

		// Sends method(params) to every group registered with that proxy, as UnitySendMessage does, on a later frame.
		public static void Send(string proxy, string method, Hashtable parameters)
		{
			foreach (KeyValuePair<string, Hashtable> g in groups)
			{
				string handler = g.Value[proxy] as string;
				if (handler == null) continue;
				Hashtable m = new Hashtable { { "handlerClassName", handler }, { "objectGroupId", g.Key }, { "method", method }, { "params", parameters } };
				string json = MiniJSON.jsonEncode(m);
				EvsarixGameObject r = Receiver();
				r.StartCoroutine(Deliver(r, json));
			}
		}

		// A later frame: the one after the frame that called in, whose destroyed objects are gone by then.
		static IEnumerator Deliver(EvsarixGameObject r, string json)
		{
			yield return null;
			r.RunOnMainThread(() => r.gameObject.SendMessage("HandleMessage", json));
		}

		public static void Call(string proxy, string method, params object[] args) { Send(proxy, method, new Hashtable { { "args", new ArrayList(args ?? new object[1]) } }); }

		public static Hashtable Err(string message) { return new Hashtable { { "message", message } }; }

		// The game object native messages are sent to.
		public static EvsarixGameObject Receiver()
		{
			if (EvsarixGameObject.CurrentInstance == null)
			{
				GameObject go = new GameObject("EvsarixGameObject");
				Object.DontDestroyOnLoad(go);
				EvsarixGameObject.CurrentInstance = go.AddComponent<EvsarixGameObject>();
			}
			return EvsarixGameObject.CurrentInstance;
		}
	}
}

namespace Evsarix
{
	// The Java bridge as the SDK's own sources call it: the named class is the stand-in of the native side above
	// (it binds before UnityEngine's, which has no Java runtime).
	public class AndroidJavaClass
	{
		readonly System.Type type;
		public AndroidJavaClass(string className) { type = Reflection.getType(className); }
		public T CallStatic<T>(string methodName, params object[] args) { return (T)Invoke(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
		object Invoke(string methodName, object[] args)
		{
			System.Reflection.MethodInfo m = type == null ? null : type.GetMethod(methodName);
			return m == null ? null : m.Invoke(null, args);
		}
	}
}
