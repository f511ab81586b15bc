// Stands in for the Facebook plug-in's wrapper (fbWrapper): there is no Facebook here, so no session ever opens.
using UnityEngine;

public class fbWrapper
{
	public delegate void queryCBFunc(bool ok, object data);

	private static fbWrapper _inst;
	public static fbWrapper inst { get { return _inst ?? (_inst = new fbWrapper()); } }

	private string appId;

	public void init(string package, string appId) { this.appId = appId; }
	public bool isSessionAvailable() { return false; }
	public void login() { Debug.Log("fbWrapper.login(" + appId + "): not logged in"); }
	public void logout() { }
	// Without a session every query fails.
	public void invokeQuery(string fql, queryCBFunc cb) { cb(false, null); }
	public void sendRequest(string message) { Debug.Log("fbWrapper.sendRequest: not logged in"); }
}
