/*
 * Each frame, overwrites the SpriteText on this object with a fixed 40-character string.
 */
using System;
using UnityEngine;

[System.Serializable]
public class selfupdatetest : MonoBehaviour
{
	private SpriteText t;
	
	public virtual void  Start (){
		t = (SpriteText)gameObject.GetComponent("SpriteText");
	}
		
	public virtual void Update ()
	{
		t.Text = "aaaaabbbbbaaaaabbbbbaaaaabbbbbaaaaabbbbb";
	}
}
