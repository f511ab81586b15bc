/*
 * Controls the look of one resource point: it greys the base sprite, hides the RB child objects,
 * and makes a chosen building child pulse through its material tint. switchBldActive chooses which
 * child startEffect, updateAlpha and stopEffect act on, by storing it in bldSp.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ResPointEffect : MonoBehaviour
{
	public    tk2dSprite thisSp;
	public    tk2dSprite RB_0;
	public    tk2dSprite RB_1;
	public    tk2dSprite RB_2;
	public    tk2dSprite bldSp;
	
    // Use this for initialization
    public virtual void start()
    {
    	hideBldSp();
    }
	
	public virtual void setDark(bool result){		
		// Passing true greys the sprite to half brightness, and false restores full white.
		thisSp.color = (result==false) ? (new Color(1, 1, 1, 1)) : (new Color(0.5f, 0.5f, 0.5f, 1));
	}
	
	public virtual void hideBldSp()
	{
		RB_0.gameObject.SetActiveRecursively(false);
		RB_1.gameObject.SetActiveRecursively(false);
		RB_2.gameObject.SetActiveRecursively(false);
	}
	
	public virtual void startEffect()
	{
		if(null != bldSp)
		{
			GameObject obj = bldSp.gameObject;
			// iTween drives a value from 0.1 to 0.6 over one second and sends each step to
			// updateAlpha on this object.
			iTween.ValueTo(obj, new Hashtable{{"from", 0.1f}, {"to", 0.6f}, {"time", 1}, 
				{"onupdate", "updateAlpha"}, {"onupdatetarget", gameObject}, {"LoopType", "pingpong"}, {"easetype", "linear"}});
		}
			
		Log.Debug("startEffect   ");
	}
	
	public virtual void updateAlpha(float val){		
		// The red channel stays at 0.5 while the other three follow the value, so 0.3 gives the
		// tint (0.5, 0.3, 0.3, 0.3).
		bldSp.GetComponent<Renderer>().material.SetColor( "_TintColor", new Color(0.5f,val, val, val));		
	}
	
	public virtual void stopEffect()
	{
		// Resets the tint to a fixed colour. The tween started in startEffect is not stopped here.
		bldSp.GetComponent<Renderer>().material.SetColor( "_TintColor", new Color(0.5f,0.5f,0.5f, 1f));
	}
	
	public virtual void switchBldActive(bool isActive, string id)
	{
		GameObject go = null;
		// The child whose name equals id is used. If several children match, the last one wins,
		// and if none match, nothing changes.
		for(int i=0; i< gameObject.transform.childCount; i++)
		{
			if(gameObject.transform.GetChild(i).name == id)
				go = gameObject.transform.GetChild(i).gameObject;
		}
		
		if(null != go)
		{
			go.SetActiveRecursively(isActive);
			// The child becomes bldSp, so later effect calls act on it.
			bldSp = (tk2dSprite)go.GetComponent("tk2dSprite");
		}
	}
	
	public virtual void Main(){}
}
