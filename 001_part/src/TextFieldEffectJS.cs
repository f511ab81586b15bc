/*
 * Switches a text field between its typed-input label and a tip label. The input label shows only
 * when there is typed content; otherwise the tip shows in its place. Start subscribes to input and
 * commit events and runs once with an empty string, so the tip is visible first.
 */
using System;
using UnityEngine;

[Serializable]
public class TextFieldEffectJS : MonoBehaviour
{
	public BaseInputUI inputUi;

	public UITextField nextField;

	public UITextField txtField;

	public SpriteText inputText;

	public SpriteText tipText;

	[NonSerialized]
	public static bool isClickedNow;

	[NonSerialized]
	public static bool isClickNone;

	public POINTER_INFO n_ptr;

	public virtual void Start()
	{
		txtField.onInputSettingEvent += OnInputSetting;
		txtField.AddCommitDelegate(OnCommit);
		OnInputSetting(string.Empty);
	}

	public virtual void OnInputSetting(string str)
	{
		// Input shows only if the label has characters other than spaces and str is non-empty,
		// e.g. "  " still shows the tip.
		if (string.Empty != inputText.Text.Replace(" ", string.Empty) && !string.IsNullOrEmpty(str))
		{
			SetInputTextShow(true);
		}
		else
		{
			SetInputTextShow(false);
		}
	}

	public virtual void SetInputTextShow(bool result)
	{
		float direction;
		// Showing the input gives it z -0.1 and the tip +0.1, and hiding it reverses the signs.
		// Both labels take the input label's x and y.
		direction = (!result ? 1f : -1f);
		Vector3 position = inputText.transform.localPosition;
		inputText.transform.localPosition = new Vector3(position.x, position.y, 0.1f * direction);
		tipText.transform.localPosition = new Vector3(position.x, position.y, -0.1f * direction);
		inputText.gameObject.active = result;
		tipText.gameObject.active = !result;
	}

	public virtual void OnGotFocus()
	{
	}

	public virtual void OnLostFocus()
	{
	}

	public virtual void OnCommit(IKeyFocusable focus)
	{
		// Committing the field clears keyboard focus.
		UIManager.instance.FocusObject = null;
	}
}
