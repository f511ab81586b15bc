/*
 * Forwards press and release events from this object's button to the ScrollScript on Cells, so
 * pressing the background starts and ends a scroll drag.
 */
using UnityEngine;

[System.Serializable]
public class ScrollBg : MonoBehaviour {
	
	public Transform Cells;
	private ScrollScript sc;
	
	public virtual void Start() {
		// Both components are looked up in Start, so the handlers work only after Start has run.
		sc = (ScrollScript)Cells.GetComponent(typeof(ScrollScript));
		tk2dButton button = (tk2dButton)GetComponent("tk2dButton");
		button.ButtonDownEvent += OnClickDown;
		button.ButtonUpEvent += OnClickUp;
	}
	
	
	public virtual void OnClickDown(object button) {
		
		sc.ClickDown();
	}
	
	
	public virtual void OnClickUp(object button) {
		
		sc.ClickUp();
	}
	
	public virtual void Main() {
	}
}
