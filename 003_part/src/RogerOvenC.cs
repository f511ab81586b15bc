using UnityEngine;

/// <summary>
/// Adding this has no effect beyond an empty Start.
/// </summary>
public class RogerOvenC : MonoBehaviour {

	// Use this for initialization
	void Start () {}
}
