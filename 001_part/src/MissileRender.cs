/*
 * Holds a missile's sprites. startFly shows the "missile" sprite on the body, and startExplode
 * hides the flare and plays "explode" on the body. Missile listens for that explosion to complete.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MissileRender : MonoBehaviour
{
	
	public tk2dAnimatedSprite  body;
	
	public tk2dAnimatedSprite  flareback;

	public tk2dAnimatedSprite  explode;

	public virtual void Start ()
	{
		
	}
	
	public virtual void Update ()
	{
		
	}
	
	public virtual void  startFly ()
	{
		int id = body.GetSpriteIdByName("missile");
		body.spriteId = id;
		body.gameObject.SetActiveRecursively(true);
	}
	
	public virtual void  startExplode ()
	{
		flareback.gameObject.SetActiveRecursively(false);
		body.Play("explode") ;
	}
}
