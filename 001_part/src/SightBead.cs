/*
 * Plays a pulse marker over a target. A lazily created singleton is parented to the given
 * transform, and an iTween value animation scales its outer ring up and fades both sprites over
 * 1.2 seconds, then hides the marker.
 */
using System.Collections;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class SightBead : MonoBehaviour
{
	public tk2dBaseSprite outside_sp;
	public tk2dBaseSprite inside_sp;
	
	[System.NonSerialized]
	static public SightBead instance = null;
	/// <summary>
	/// Loads and instantiates the SightBead prefab only while instance is null; later calls return
	/// the same object.
	/// </summary>
	static public SightBead getInstance()
	{
		if (null == instance)
		{
			GameObject goObj = (GameObject)Resources.Load("SightBead");
			if (null == goObj)
				Log.DebugError("Not SightBead Prefab");
			instance = Instantiate(goObj).GetComponent("SightBead") as SightBead;
		}
		return instance;
	}
	
	public virtual void run(Transform obj){		
		if (null == obj)
		{
			Log.DebugError("run: obj is null");
			return;
		}
		gameObject.SetActiveRecursively(true);
		transform.parent = obj;
		transform.localPosition = new Vector3(0f, 40f, -10f);
		
		GameObject goProgress = this.gameObject;
		Hashtable hashT = new Hashtable();
		hashT.Add("from", 0f);
		hashT.Add("to", 1f);
		hashT.Add("time", 1.2f);
		// iTween calls these methods by name, so renaming updateRun or completeRun breaks the
		// animation.
		hashT.Add("onupdate", "updateRun");
		hashT.Add("oncomplete", "completeRun");
		iTween.ValueTo(goProgress, hashT);			
	}
	
	void updateRun(float fValue)
	{
		// fValue runs from 0 to 1; at 0.5 the ring is scaled to 1.25 and both sprites are half
		// transparent.
		float f = 1f + 0.5f * fValue;
		outside_sp.transform.localScale = new Vector3(f, f, f);
		inside_sp.color = outside_sp.color =  new Color(1f, 1f, 1f, 1f - fValue);
	}
	
	void completeRun()
	{
		this.gameObject.SetActiveRecursively(false);
	}
}
