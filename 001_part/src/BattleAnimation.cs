/*
 * Plays a named clip on a game object and applies a follow-up action when the clip completes.
 * begin activates the object, hooks the completion delegate and asks the object to play;
 * completion notifies the command first, then end restores, destroys or hides the object.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BattleAnimation
{
	public static int EA_NONE;
	public static int EA_DESTROY = 1;

	public static int EA_RESTORE = 2;

	public static int EA_HIDE = 3;

	public string animName;

	public GameObject owner;

	public bool needRestore;

	/// <summary>
	/// One of the EA_ constants; EA_NONE, the default zero, makes end do nothing.
	/// </summary>
	public int endAction;

	public float delay;

	public tk2dAnimatedSprite sprite;

	public BattleAnimCommand command;

	public virtual void onAnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		string name = sprite.anim.clips[clipId].name;
		Log.Debug(RuntimeServices.op_Addition(RuntimeServices.op_Addition("[Anim] Anim ", name), " has done"));
		command.onAnimEnd(this);
		end();
	}

	public virtual void begin()
	{
		owner.SetActiveRecursively(true);
		if (sprite == null)
		{
			BattleUnitRender battleUnitRender = (BattleUnitRender)owner.GetComponent(typeof(BattleUnitRender));
			sprite = battleUnitRender.anim;
		}
		sprite.animationCompleteDelegate = onAnimationCompleteDelegate;
		owner.SendMessage("playAnim", animName);
	}

	public virtual void end()
	{
		if (endAction == EA_RESTORE)
		{
			owner.SendMessage("restoreAnim");
		}
		else if (endAction == EA_DESTROY)
		{
			UnityEngine.Object.Destroy(owner);
		}
		else if (endAction == EA_HIDE)
		{
			owner.SetActiveRecursively(false);
		}
	}
}
