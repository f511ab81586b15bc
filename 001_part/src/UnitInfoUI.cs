/*
 * Component that only holds a tk2dTextMesh, which hides the inherited name.
 */
using UnityEngine;

[System.Serializable]
public class UnitInfoUI : MonoBehaviour {
	public new tk2dTextMesh name;
	public UnitInfoUI () {
	}

	public void Start () {
	
	}
	
	public void Update () {
	
	}
}
