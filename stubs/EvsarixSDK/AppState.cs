// Stands in for the Evsarix SDK's app state (namespace Evsarix.AppState): owner/name/value pairs kept in memory and saved to a file in the data folder; cloud backup needs a sign-in.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Native = evsarix.unity.androidbridge.core.EvsarixCallbackCenterBridge;

namespace Evsarix.AppState
{
	public class AppStateException : System.Exception { public AppStateException(string m) : base(m) { } }
	public class AppStateBackupException : AppStateException { public AppStateBackupException(string m) : base(m) { } }
	public class AppStateRestoreException : AppStateException { public AppStateRestoreException(string m) : base(m) { } }

	// A saved state that differs from the backup: Replace keeps this device's, Restore takes the saved one back.
	public class AppStateConflict
	{
		readonly string owner;
		public AppStateConflict(Hashtable h) { owner = h["owner"] as string; }
		public void Replace() { AppState.Save(owner); }
		public void Restore() { AppState.Reload(owner); }
	}

	[EvsarixInterface("IAppStateCallback")]
	public interface IAppStateCallback : IEvsarixCallback
	{
		void OnAppStateBackup(string owner, AppStateBackupException exception);
		void OnAppStateRestore(string owner, AppStateRestoreException exception);
		void OnAppStateConflict(string owner, AppStateConflict appStateConflict);
	}

	public static class AppState
	{
		static readonly Dictionary<string, Hashtable> owners = new Dictionary<string, Hashtable>();

		static string FileOf(string owner) { return Path.Combine(Application.persistentDataPath, "evsarix_appstate_" + owner + ".json"); }

		static Hashtable Of(string owner)
		{
			if (string.IsNullOrEmpty(owner)) throw new AppStateException("app state owner is empty");
			if (!owners.ContainsKey(owner)) Reload(owner);
			return owners[owner];
		}

		internal static void Reload(string owner)
		{
			string f = FileOf(owner);
			owners[owner] = (File.Exists(f) ? MiniJSON.jsonDecode(File.ReadAllText(f)) as Hashtable : null) ?? new Hashtable();
		}

		static string Name(string name) { if (string.IsNullOrEmpty(name)) throw new AppStateException("app state name is empty"); return name; }

		public static string Get(string owner, string name) { return Of(owner)[Name(name)] as string; }
		public static void Set(string owner, string name, string value) { Of(owner)[Name(name)] = value; }
		public static bool ContainsName(string owner, string name) { return Of(owner).ContainsKey(Name(name)); }
		public static void Unset(string owner, string name) { Of(owner).Remove(Name(name)); }
		public static List<string> GetNames(string owner)
		{
			List<string> l = new List<string>();
			foreach (object k in Of(owner).Keys) l.Add((string)k);
			l.Sort();
			return l;
		}
		public static void Save(string owner) { File.WriteAllText(FileOf(owner), MiniJSON.jsonEncode(Of(owner))); }
		public static void Backup(string owner) { Of(owner); Native.Call("IAppStateCallback", "onAppStateBackup", owner, Native.Err("app state backup: not logged in")); }
		public static void Restore(string owner) { Of(owner); Native.Call("IAppStateCallback", "onAppStateRestore", owner, Native.Err("app state restore: not logged in")); }
	}
}
