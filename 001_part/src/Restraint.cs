/*
 * Shows a label under a given transform that fades out over 1.2 seconds and then destroys its own
 * object. The single instance is made lazily from a Resources prefab and is reused until it is
 * destroyed, after which getInstance makes a new one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Restraint : MonoBehaviour
{
	public SpriteText txtAgainst;

	private string _str;

	[System.NonSerialized]
	public static Restraint instance;

	public static Restraint getInstance()
	{
		if (null == instance)
		{
			GameObject prefab = (GameObject)Resources.Load("garderelPrefab/Restraint");
			if (null == prefab) { Log.DebugError("Not Restraint Prefab"); }

			GameObject go_new = (GameObject)GameObject.Instantiate(prefab);
			instance = (Restraint)go_new.GetComponent("Restraint");
		}

		return instance;
	}

	public virtual void run	(Transform obj, string s)
	{
		if (null == obj) { Log.DebugError("run: obj is null"); return; }
		// A null string keeps the text from the previous run.
		if (null != s) { _str = s; }

		this.transform.parent = obj;
		this.transform.localPosition = new Vector3(0, -3, -10);

		GameObject go = this.gameObject;
		Hashtable args = new Hashtable();
		args.Add("from", 0f);
		args.Add("to", 1f);
		args.Add("time", 1.2f);
		args.Add("onupdate", "updateRun");
		args.Add("oncomplete", "completeRun");

		// iTween calls updateRun by name with values from 0 to 1, then completeRun.
		iTween.ValueTo(go, args);    
	}

	private void updateRun(float fValue)
	{
		// Alpha is 1 minus the tween value, so 0.25 gives alpha 0.75.
		txtAgainst.color = new Color(1, 1, 1, 1-fValue);
		txtAgainst.Text = string.Empty;
		txtAgainst.Text = _str;
	}

	private void completeRun()
	{
		Destroy(this.gameObject);
	}
}
