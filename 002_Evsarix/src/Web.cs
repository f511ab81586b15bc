using UnityEngine;


/// <summary>
/// Attachable component; its Start and Update callbacks do nothing.
/// </summary>
public class Web : global::UnityEngine.MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
