/*
 * Keeps a map from object group ids issued by an Android bridge class to C# callback objects, and
 * mirrors each registration to that bridge. Registering sends JSON listing the callback's marked
 * interfaces and its event names, and the id that the native side returns becomes the map key.
 * Removal finds the id by callback reference, drops it locally, then tells the bridge. An incoming
 * message names a handler class, which is created by reflection and given the callback stored
 * under the message's group id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using P31RestKit;
using System.Reflection;
using System.Collections;
using UnityEngine;

namespace Evsarix
{
	public class EvsarixCallbackCenter
	{
		public const string AndroidEvsarixCallbackCenterBridgeClass = "evsarix.unity.androidbridge.core.EvsarixCallbackCenterBridge";

		/// <summary>
		/// Keys are bridge-issued object group ids. A callback appears under at most one key,
		/// because RegisterCallback skips callbacks already present.
		/// </summary>
		Dictionary<string, IEvsarixCallback> callbacks = new Dictionary<string, IEvsarixCallback>();

		public EvsarixCallbackCenter()
		{
		}

		public void AddCallback(IEvsarixCallback evsarixCallback, params string[] events)
		{
			RegisterCallback(evsarixCallback, false, events);
		}

		public void SetCallback(IEvsarixCallback evsarixCallback, params string[] events)
		{
			RegisterCallback(evsarixCallback, true, events);
		}

		/// <summary>
		/// The setCallback flag only picks the bridge method name; local bookkeeping is the same
		/// either way. A callback already in the map is not sent again, so a repeat call with
		/// different events changes nothing.
		/// </summary>
		void RegisterCallback(IEvsarixCallback evsarixCallback, bool setCallback, params string[] events) {
            if (!callbacks.ContainsValue(evsarixCallback)) {       
                Hashtable sendMsg = new Hashtable();
                sendMsg.Add("interfaces", getInterfaces (evsarixCallback));
                sendMsg.Add ("events",  new ArrayList (events));
                string json = MiniJSON.jsonEncode (sendMsg);
                String method = setCallback ? "setCallback" : "addCallback";
                // Blocking static call into Java; its return value, not anything computed here,
                // becomes the map key.
                string objectGroupId = new AndroidJavaClass (AndroidEvsarixCallbackCenterBridgeClass).CallStatic<string> (method, new object[] { json.ToString () });
				
                // With a null id nothing is stored, so later messages meant for this callback
                // cannot be routed to it.
                if(objectGroupId != null) {
                    callbacks.Add(objectGroupId, evsarixCallback);
					Log.Debug ("msg sent to bridge:" + json.ToString ());
					Log.Debug ("new callback added, objectGroupId:" + objectGroupId);
                } else {
					Log.DebugError("Register native proxy callback failed");
                }
			} else {
				Log.Debug ("callback is already registered");
			}
        }

		public void RemoveCallback(IEvsarixCallback evsarixCallback, params string[] events)
		{
			// Matches by reference. If the callback is absent, FirstOrDefault yields a default
			// pair whose Key is null, and the method does nothing.
			var keyValuePair = callbacks.FirstOrDefault(x => x.Value == evsarixCallback);

			string objectGroupId = keyValuePair.Key;
			if (objectGroupId != null) { 
				
				// The entry goes before the bridge is told, so HandleUnityMessage drops any
				// message that still arrives for this id.
				callbacks.Remove (objectGroupId);

				Hashtable sendMsg = new Hashtable ();
				sendMsg.Add ("objectGroupId", objectGroupId);
				sendMsg.Add ("events",  new ArrayList (events));

				string json = MiniJSON.jsonEncode (sendMsg);
				new AndroidJavaClass (AndroidEvsarixCallbackCenterBridgeClass).CallStatic ("removeCallback", new object[] { json.ToString () });
			}
		}

		/// <summary>
		/// Yields one map per matching attribute; for example, a callback implementing two marked
		/// interfaces produces two entries.
		/// </summary>
		ArrayList getInterfaces(IEvsarixCallback evsarixCallback){
			ArrayList interfaces = new ArrayList();
			Type[] types = evsarixCallback.GetType().GetInterfaces();
			foreach(Type type in types){
				// Only interfaces deriving from IEvsarixCallback and marked with
				// EvsarixInterfaceAttribute are listed. With none, an empty list is sent.
				if (typeof(IEvsarixCallback).IsAssignableFrom (type)) {
					object [] customAttributes = type.GetCustomAttributes (true);
					foreach (var a in customAttributes) {
						if (a is EvsarixInterfaceAttribute) {
							string androidProxyClass = (a as EvsarixInterfaceAttribute).AndroidProxyClass;
							string unityHandlerClass = (a as EvsarixInterfaceAttribute).UnityHandlerClass;
							Hashtable map = new Hashtable ();
							map.Add("androidProxyClass", androidProxyClass);
							map.Add ("unityHandlerClass", unityHandlerClass);
							interfaces.Add(map);
						}
					}
				}
			}

			return interfaces;
		}

		public void HandleUnityMessage(EvsarixCallbackUnityMessage msg){
			Log.Debug ("[CallbackCenter]HandleUnityMessage:" + msg.ToString ());
			
			string handlerClassName = msg.HandlerClassName;
			Type type = Reflection.getType (handlerClassName);
			if (type != null) {  
				// Each message gets a fresh handler instance, so the handler type needs a
				// parameterless constructor.
				object instance = Activator.CreateInstance (type);
				// Dispatch needs both a handler of the right interface and a group id that is
				// still registered.
				if (instance != null && instance is IEvsarixCallbackUnityMessageHandler && callbacks.ContainsKey (msg.ObjectGroupId)) {
					Log.Debug ("pass to message handler");
					(instance as IEvsarixCallbackUnityMessageHandler).HandleMessage (msg, callbacks[msg.ObjectGroupId]);
				} else {
					Log.DebugError ("can not handle callback message");
				}
			} else {
				Log.Debug ("type not found:" + handlerClassName);
			}
		}
	}
}
