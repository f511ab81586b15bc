/*
 * Fades the previous and next scroll arrows between white, for enabled, and half grey, for
 * disabled. Each fade is an iTween colour tween lasting half a second, which starts from the
 * arrow's current colour and applies each step through the matching update callback on this
 * object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ScrollArrowEffect : MonoBehaviour
{
	public tk2dSprite previousArrow;
	public tk2dSprite nextArrow;
    public virtual void setPreviousArrowEnable(bool enable)
    {
		Log.Debug("** setPreviousArrowEnable");
		Color color = (true == enable) ? (new Color(1, 1, 1, 1)) : (new Color(0.5F, 0.5f, 0.5F, 1));
		// Because the tween starts from the arrow's current colour, a fade interrupted partway
		// still moves smoothly to the new target.
		iTween.ValueTo(previousArrow.gameObject, new Hashtable{{"from", previousArrow.color}, {"to", color}, {"onupdate", "updatePreviousColor"},
			{"onupdatetarget", gameObject}, {"time", 0.5f}});
    }
	
	public virtual void updatePreviousColor(Color color)
	{
		previousArrow.color = color;
	}
	
    public virtual void setNextArrowEnable(bool enable)
    {
		Log.Debug("** setNextArrowEnable");
		Color color = (true == enable) ? (new Color(1, 1, 1, 1)) : (new Color(0.5F, 0.5f, 0.5F, 1));
		iTween.ValueTo(nextArrow.gameObject, new Hashtable{{"from", nextArrow.color}, {"to", color}, {"onupdate", "updateNextColor"},
			{"onupdatetarget", gameObject}, {"time", 0.5f}});
    }
    public virtual void updateNextColor(Color color)
	{
		nextArrow.color = color;
	}
}
