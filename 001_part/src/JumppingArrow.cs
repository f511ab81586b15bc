/*
 * Bobs the sprite endlessly once Start runs, moving it 20 units down and back over 0.7 seconds
 * each way with easeInQuad; stop halts every iTween running on that object.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class JumppingArrow : MonoBehaviour
{
	public tk2dSprite sprite;

	public virtual void Start()
	{
		startLoop();
	}

	public virtual void startLoop()
	{
		GameObject gameObject = sprite.gameObject;
		Hashtable hashtable = (Hashtable)new Boo.Lang.Hash();
		hashtable.Add("x", 0);
		hashtable.Add("y", -20);
		hashtable.Add("time", 0.7f);
		hashtable.Add("easetype", "easeInQuad");
		hashtable.Add("looptype", "pingpong");
		iTween.MoveBy(gameObject, hashtable);
	}

	public virtual void stop()
	{
		iTween.Stop(sprite.gameObject);
	}
}
