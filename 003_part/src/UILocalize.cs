/*
 * Sets this object's SpriteText text, tk2d sprite or animation clip from the Localization entry
 * for key. It does this on Start, on re-enable after Start, and on an OnLocalize notification when
 * the language has changed.
 */
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;
	
	string mLanguage;
	bool mStarted = false;

	// Localize the widget on enable, but only if it has been started already
	void OnEnable () { if (mStarted && null != Localization.instance) Localize(); }

	// Localize the widget on start
	void Start ()
	{
		mStarted = true;
		if (null != Localization.instance) Localize();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnLocalize");
	}
	
	void OnLocalize (Localization loc)
	{
		if (mLanguage != loc.currentLanguage) Localize();
	}

	public void Localize ()
	{
		Localization loc = Localization.instance;
		SpriteText lbl = gameObject.GetComponent<SpriteText>();
		tk2dBaseSprite sp = gameObject.GetComponent<tk2dBaseSprite>();
		tk2dAnimatedSprite anim = gameObject.GetComponent<tk2dAnimatedSprite>();
		// Before the first localization, an empty key is filled from the label's current text.
		if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(key) && lbl != null) {
			key = lbl.text;
		}
		// An empty key yields an empty value instead of a lookup.
		string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Get(key);
		
		if (lbl != null) { lbl.Text = val; }
		else if (sp != null) { sp.spriteId = sp.GetSpriteIdByName(val);  }
		else if (anim != null) { anim.clipId = anim.GetClipIdByName(val);  }
		mLanguage = loc.currentLanguage;
	}
}
