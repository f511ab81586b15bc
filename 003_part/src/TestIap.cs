/*
 * Persists across scene loads and draws a button that reports a carrots7 purchase as done to
 * IAPManager.
 */
using UnityEngine;

public class TestIap : MonoBehaviour
{
	// Use this for initialization
	public void Start ()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public void OnGUI()
	{
		if (GUI.Button(new Rect(100, 100, 100, 100), "Buy carrots7")) {
			IAPManager.instance.IAPDone("carrots7");
		}
	}
	
}
