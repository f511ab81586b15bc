/*
 * Queues actions from any thread and runs them in Update on Unity's main thread, and forwards
 * string messages to Evsarix.Instance. Awake stores the newest instance in CurrentInstance.
 */
using System;
using UnityEngine;
using System.Collections;

public class EvsarixGameObject : MonoBehaviour {
	private System.Object syncLock = new System.Object();
	private ArrayList actions = new ArrayList();

	public static EvsarixGameObject CurrentInstance { get; set; }

	public EvsarixGameObject(){

	}

	void HandleMessage(string message){
		Evsarix.Evsarix.Instance.HandleMessage (message);
	}

	void Update () {
		if (actions.Count > 0) {
			ExecuteActions ();
		}
	}

	void Awake(){
		EvsarixGameObject.CurrentInstance = this;
	}

	public void RunOnMainThread(System.Action action){
		lock (syncLock) {
			actions.Add(action);
		}

		Log.Debug ("one action is queued into Main loop");
	}

	private void ExecuteActions(){
		// RunOnMainThread takes the same lock, so callers wait until the whole batch has run and
		// the list is cleared.
		lock(syncLock){
			ArrayList tempActions = actions;

			//Perform actions one by one
			foreach(System.Action action in tempActions){
				try {
					action ();
				} catch (Exception e) {
					Log.DebugError(e);
				}
			}

			actions.Clear ();
		}

		Log.Debug ("actions queued in Main loop are done.");
	}
}
