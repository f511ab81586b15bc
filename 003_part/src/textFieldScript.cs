/*
 * Hooks debug logging to a text field's focus, lost-focus, input and commit events at Start; each
 * handler only writes one Log.Debug line.
 */
using UnityEngine;

public class textFieldScript : MonoBehaviour {

	public UITextField txtField;
	private EZKeyboardCommitDelegate commitDel;

	// Use this for initialization
	void Start () {
		txtField.onGotFocusEvent += OnFocus;
		txtField.onLostFocusEvent += OnLostFocus;
		txtField.onInputSettingEvent += OnInput;
		// Commit is wired through a delegate handed to AddCommitDelegate rather than through an
		// event field.
		commitDel += OnCommit;	
		txtField.AddCommitDelegate(commitDel);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnFocus(){
		Log.Debug ("onFocus");
	}

	void OnLostFocus(){
		Log.Debug ("onLostFocus");
	}

	void OnInput(string str){
		Log.Debug ("input str:" + str);
	}

	void OnCommit(IKeyFocusable focus){
		Log.Debug ("commit");
	}
}
