/*
 * Holds a singleton, set in Awake, and a static table mapping unit id to animation name to frame
 * number to an effect descriptor with "eff" and "id". findEffectByUnitAnim walks the three levels
 * and returns null on any miss.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EffectManager : MonoBehaviour
{


	[System.NonSerialized]	private static EffectManager _instance;
	
	public virtual void Awake() 
	{
		_instance = this;
	}
	
	public static EffectManager getInstance() 
	{
		return _instance;
	}

	[System.NonSerialized]	public static Hashtable effect_map = new Hashtable {
		{
			"navy/pref_gunboat", new Hashtable {
				{
					"runattack", new Hashtable {
						{
							"3", new Hashtable {
								{
									"eff",	"attackBig"
								},

								{
									"id",	0
								}
							}
						},

						{
							"5", new Hashtable {
								{
									"eff",	"attackSmall"
								},

								{
									"id",	1
								}
							}
						}
					}
				}
			}
		}
	}
		;
	
	public virtual void Start() {
	}
	
	public virtual void Update() {
	}

	public virtual Hashtable findEffectByUnitAnim(string uid, string an, int fn)
	{
		// The last character is dropped, so "runattack1" becomes "runattack". An empty name cannot
		// be trimmed.
		string anim_name = an.Substring(0, an.Length -1); // remove suffix
		
		if (effect_map.ContainsKey(uid))
		{
			Hashtable a1 = (Hashtable) effect_map[uid];
			
			if (a1.ContainsKey(anim_name))
			{
				Hashtable a2 = (Hashtable) a1[anim_name];
				// The frame number is used as a string key. For example, "navy/pref_gunboat",
				// "runattack1" and frame 3 give attackBig with id 0.
				string k = "" + fn;
				if (a2.ContainsKey(k))
				{
					return (Hashtable) a2[k];
				}
			}
		}
		return null;
	}
}
