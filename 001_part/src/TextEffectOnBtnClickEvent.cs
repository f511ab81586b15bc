/*
 * Greys a label while its button is held and restores the label's starting colour on release.
 * Start subscribes both button events and records that colour once.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class TextEffectOnBtnClickEvent : MonoBehaviour
{
	public tk2dButton button;

	public SpriteText text;

	private Color orginColor;

	private Color targetColor;

	public virtual void Start()
	{
		// The source argument is ignored; only the press and release themselves matter.
		button.ButtonDownEvent += source => onButtonDown();
		button.ButtonUpEvent += source => onButtonUp();
		orginColor = text.color;
		targetColor = new Color(0.6f, 0.6f, 0.6f, 1f);
	}

	public virtual void onButtonDown()
	{
		text.color = targetColor;
		string currentText;
		currentText = text.Text;
		// A different string is assigned and then the original one, leaving the text unchanged
		// while the label is written again after its colour change.
		text.Text = RuntimeServices.op_Addition(text.Text, " j");
		text.Text = currentText;
	}

	public virtual void onButtonUp()
	{
		text.color = orginColor;
		string currentText;
		currentText = text.Text;
		text.Text = RuntimeServices.op_Addition(text.Text, " j");
		text.Text = currentText;
	}
}
