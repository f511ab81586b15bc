/*
 * Spawns a wave of missiles at fixed positions for a level and drives them each frame while
 * playing. Alive missiles move, and dead ones are destroyed. The first destruction in a wave
 * notifies battleMgr once, guarded by isNotified. When every missile is in "destroy", the list is
 * cleared and state goes to finished, then to idle on the next frame. createMissles starts a wave.
 */
using System;
using System.Collections;


using UnityEngine;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class MissileManager : MonoBehaviour
{
	
	
	[System.NonSerialized]
	private static int STATE_IDLE = 0;
	
	[System.NonSerialized]
	private static int STATE_PLAYING = 1;
	
	[System.NonSerialized]
	private static int STATE_FINISHED = 2;
	
	[HideInInspector]
	public int state;
	
	[HideInInspector]
	public bool isNotified;

	public GameObject pref_missile;
	
	public MissileManager()
	{
		state = STATE_IDLE;
		missiles = new Array();
	}

	[HideInInspector]
	public Array missiles;

	public TMXMapRender tmxMap;
	public BattleManager battleMgr;

	public virtual void Start() {
		
	}
	
	public virtual void Update() {
		if (state == STATE_PLAYING)
		{
			// An empty list returns early and stays in the playing state.
			if (missiles.length == 0)
				return ;
			
			int notdead_cnt = 0;
			// A missile destroyed in this pass is only counted on the next frame, so finishing
			// lags its last destruction by one frame.
			foreach (Missile m in missiles)
			{
				if (m.state == "alive")
				{
					m.beat();
				}
				else if (m.state == "dead")
				{
					m.destroy();
					if (!isNotified)
					{
						if (battleMgr) battleMgr.onMissileDone(); 
						// notify battle manager here
						isNotified = true;
					}
				}
				else if (m.state == "destroy")
					++notdead_cnt;
			}
			
			if (notdead_cnt == missiles.length)
			{
				state = STATE_FINISHED;
				missiles.Clear();
			}
		}
		else if (state == STATE_FINISHED)
		{
			state = STATE_IDLE;
		}
	}

	/// <summary>
	/// Keys are level strings "1", "2" and "3", with 3, 5 and 6 start points.
	/// </summary>
	[System.NonSerialized]
	public static Hashtable positions = new Hashtable{
		{
			"1", new Array(new Vector3(639.6f, 723.9f, 59.6f), 
			               new Vector3(767.6f, 859.9f, 55.5f), 
			               new Vector3(511.6f, 1187.9f, 63.6f))
		},
		
		{
			"2", new Array(new Vector3(639.6f, 723.9f, 59.6f), 
			               new Vector3(767.6f, 859.9f, 55.5f), 
			               new Vector3(511.6f, 1187.9f, 63.6f), 
			               new Vector3(799.6f, 1371.9f, 62.6f), 
			               new Vector3(927.6f, 1507.9f, 58.5f))
		},
		
		{
			"3", new Array(new Vector3(639.6f, 723.9f, 59.6f), 
			               new Vector3(767.6f, 859.9f, 55.5f), 
			               new Vector3(511.6f, 1187.9f, 63.6f), 
			               new Vector3(799.6f, 1371.9f, 62.6f), 
			               new Vector3(927.6f, 1507.9f, 58.5f),
			               new Vector3(671.6f, 1835.9f, 66.6f))
		}
	};
	
	public virtual void createMissles(int level)
	{
		string cnt = "" + level;
		Array poss = (Array) positions[cnt];
		int idx = 0;
		foreach (Vector3 v in poss)
		{
			GameObject objClone = (GameObject) GameObject.Instantiate(pref_missile);
			objClone.transform.localPosition = v;
			// Each later missile falls 200 units further. For example, the first starts at y 723.9
			// with target 523.9, and the third target is v.y - 600.
			Missile m = new Missile(objClone, v.y - 200 - 200 * idx);
			missiles.Push(m);
			idx++;
		}
		
		state = STATE_PLAYING;
		// Resetting isNotified lets the new wave send its own completion notice.
		isNotified = false;
	}
	
}
