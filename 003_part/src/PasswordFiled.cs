/*
 * Hooks the attached UITextField's focus event so that focusing it turns on password masking for
 * the field and its sprite text.
 */
using UnityEngine;

public class PasswordFiled : MonoBehaviour {
	// Use this for initialization
	void Start () {
		GetComponent<UITextField>().AddFocusDelegate (new UITextField.FocusDelegate(onFocusEvent));
		
	}

	public void onFocusEvent(UITextField field)
	{
		Log.Debug("kkkkkkkkk");
		if (!field.password) {
			field.password = true;
			field.spriteText.password = true;
		}
	}

}
