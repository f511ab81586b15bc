using UnityEngine;

/// <summary>
/// Empty behaviour whose callbacks do nothing.
/// </summary>
public class Text : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	
	}
}
