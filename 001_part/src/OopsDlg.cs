/*
 * Shows a message dialog. The two validation messages named in setText get red text and any other
 * text is dark grey; the one-argument overload also shows the oops sprite.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class OopsDlg : MonoBehaviour
{
	public SpriteText text;
	public tk2dSprite oops;
	
	public virtual void  setText(string str, bool spActive)
	{
		if(str=="Invalid nickname."||str=="Invalid email."){
			text.color = new Color(0.8f, 0.1f, 0.1f, 1.0f);
		}else{
			text.color = new Color(0.1f, 0.1f, 0.1f, 1.0f);
		}
		text.Text = str;
		oops.active = spActive;
	}

	public virtual void  setText(string str)
	{
		setText(str, true);
	}
	
	public virtual void  setOopsSpriteActive(bool active)
	{
		oops.active = active;
	}

	public virtual void  onOkButtonClick()
	{
		UnityEngine.Object.DestroyObject(this.gameObject);
	}

	public virtual void Main()
	{
	}
}
