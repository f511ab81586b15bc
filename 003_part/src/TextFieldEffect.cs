/*
 * Swaps between the typed text and a tip text on a UITextField. The input-setting event and Start
 * both recheck the text, and committing clears the UIManager focus.
 */
using System;
using UnityEngine;

public class TextFieldEffect : MonoBehaviour {
	public BaseInputUI inputUi;
	public UITextField nextField;
	public UITextField txtField;
	public SpriteText inputText;
	public SpriteText tipText;
	private EZKeyboardCommitDelegate commitDel;
	private static bool isClickedNow;
	private static bool isClickNone;

	public POINTER_INFO n_ptr;
	
	//Use this for initialization
	void Start () 
	{
		txtField.onInputSettingEvent += new UITextField.InputHandlerDelegate(OnInputSetting);
		
		commitDel += new EZKeyboardCommitDelegate(OnCommit);
		txtField.AddCommitDelegate(commitDel);
		
		OnInputSetting(string.Empty);
	}
	
	void OnInputSetting(string str)
	{
		// Checks inputText, not str; text made only of spaces counts as empty and shows the tip.
		if (string.Empty != inputText.Text.Replace(" ",string.Empty))
		{
			SetInputTextShow(true);
		}
		else
		{
			SetInputTextShow(false);
		}
	}
	
	private void SetInputTextShow(bool result)
	{
		// Both texts take inputText's x and y. For result true the input sits at z -0.1 and the
		// tip at 0.1, and false reverses them.
		float z = result ? -1 : 1;
		Vector3 pos = inputText.transform.localPosition;
		inputText.transform.localPosition = new Vector3(pos.x, pos.y, 0.1f * z);
		tipText.transform.localPosition = new Vector3(pos.x, pos.y, -0.1f * z);
		
		inputText.gameObject.active = result;
		tipText.gameObject.active = !result;
	}
	
	void OnGotFocus()
	{
	}
	
	void OnLostFocus()
	{
	}

	void OnCommit(IKeyFocusable focus)
	{
		UIManager.instance.FocusObject = null;
	}
}
