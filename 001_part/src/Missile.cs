/*
 * Moves one missile down by speedY on each beat until it would pass targetY, then starts the
 * explosion. The animation-complete callback marks it "dead" so its manager can destroy it. Its
 * state goes alive, then explode, then dead, then destroy.
 */
using System;

using UnityEngine;

[System.Serializable]
public class Missile
{
	
	public GameObject  obj;
	
	public float  targetY;
	
	public float  speedY;
	
	public string  state;
	

	public Missile(GameObject o, float y)
	{
		// These defaults are overwritten a few lines below.
		targetY = -1.0f;
		speedY = 30.0f;
		state = "destroy";
		
		obj = o;
		targetY = y;
		state = "alive";
	}
	
	public virtual void  beat ()
	{
		Vector3 p = obj.transform.position;
		p.y -= speedY; //速度调节
		// The step that would cross the target is not applied, so the missile explodes at its last
		// position.
		if (state == "alive" && p.y < targetY)//到达目标点
		{
			MissileRender r = (MissileRender) obj.GetComponent("MissileRender");
			r.body.animationCompleteDelegate = onAnimationCompleteDelegate;
			r.startExplode();
			state = "explode";//切换状态
		}
		else
			obj.transform.position = p;
	}
	
	public virtual void  destroy ()
	{
		GameObject.Destroy(obj);
		state = "destroy";//切换状态
	}

	public virtual void  onAnimationCompleteDelegate (tk2dAnimatedSprite sprite, int clipId)
	{
		string n = sprite.anim.clips[clipId].name;
		Log.Debug("" + "[Anim] Anim " + n + " has done");
		state = "dead";
	}
}
