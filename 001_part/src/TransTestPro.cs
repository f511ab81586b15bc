/*
 * Start builds two string sets, the repeated "A" being ignored, and unions them into {A, B, C, D}.
 * It logs each element in the set's enumeration order, then a separator line.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TransTestPro : MonoBehaviour {
	public GameObject tileMapObject ;
	public GameObject Something ;
	float R = 50;
	float SR = 0.5f;
	Transform lastTrans ;
	// Use this for initialization
	void Start () {
		HashSet<string> a = new HashSet<string>();
		a.Add("A");
		a.Add("B");
		a.Add("C");
		a.Add("A");
		
		HashSet<string> b = new HashSet<string>() ;
		b.Add("B"); b.Add("C"); b.Add("D");
		a.UnionWith(b);
		foreach(string s in a){
			Log.Debug(s);
		}
		Log.Debug("================");
	}
	
	// Update is called once per frame
	void Update () {
	}
}
