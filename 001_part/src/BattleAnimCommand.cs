/*
 * Plays a batch of BattleAnimation objects, either all together (parallel) or one after another
 * (sequence), as a state machine ticked by exec(dt). Animations are queued with addAnimation,
 * onInit fixes count and picks the first state, and each animation reports back through onAnimEnd.
 * In parallel mode sem counts ended animations until it equals count; in sequence mode each end
 * sets CMD_NEXT so that onNext starts the next one.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleAnimCommand
{
		public UnityScript.Lang.Array anims = new UnityScript.Lang.Array();
		public string type;
		public int sem = 0;
		public int state = CMD_INIT;
		public int count = 0;
		public BattleAnimation currAnim;
		public BattleSession owner;
		[NonSerialized]
		public static string ANIM_TYPE_PARALLEL = "P";
		[NonSerialized]
		public static string ANIM_TYPE_SEQUENCE = "S";
		[NonSerialized]
		public static int CMD_INIT = 0;
		[NonSerialized]
		public static int CMD_RUNNING = 1;
		[NonSerialized]
		public static int CMD_NEXT = 2;
		[NonSerialized]
		public static int CMD_END = 3;
	public virtual void addAnimation(string an, GameObject o, int ea)
	{
		addAnimation(an, o, ea, (tk2dAnimatedSprite)null, (float)0);
	}
	public virtual void addAnimation(string an, GameObject o, int ea, float delay)
	{
		addAnimation(an, o, ea, (tk2dAnimatedSprite)null, delay);
	}
	public virtual void addAnimation(string an, GameObject o, int ea, tk2dAnimatedSprite sp)
	{
		addAnimation(an, o, ea, sp, (float)0);
	}
	public virtual void addAnimation(string an, GameObject o, int ea, tk2dAnimatedSprite sp, float d)
	{
		var nba = new BattleAnimation();
		nba.animName = an;
		nba.endAction = ea;
		nba.owner = o;
		nba.command = this;
		nba.delay = d;
		// mq3m1: Custom animation sprites
		nba.sprite = sp;
		anims.Push(nba);
		
	}
	public virtual void onAnimEnd(BattleAnimation ba)
	{
		if (type == ANIM_TYPE_PARALLEL)
		{
			sem++;
			if (sem == count)
				state = CMD_END;
		}
		else if (type == ANIM_TYPE_SEQUENCE)
		{
			state = CMD_NEXT;
		}
	}
	public virtual void exec(float dt)
	{
		// initialize
		if (state == CMD_INIT)
		{
			onInit();
		}
		// init process is waiting to be recalled
		else if (state == CMD_NEXT)
		{
			onNext();
		}
		else if (state == CMD_END)
		{
			Log.Debug("[BattleAnimCommand] CMD ended");
			onEnd();
		}
		else if (state == CMD_RUNNING)
		{
			if (type == ANIM_TYPE_PARALLEL)
			{
				// Each running tick walks the queue once: animations whose delay has run out start
				// and leave the queue, and the rest go back to its end. E.g. delays 0 and 0.5 with
				// dt 0.2: the first starts, the second waits with 0.3 left.
				int nums = anims.length;
				for (int i = 0; i < nums; ++i)
				{
					var nba = (BattleAnimation)anims.Shift();
					nba.delay -= dt;
					if (nba.delay <= 0)
						nba.begin();
					else
						anims.Push(nba);
				}
			}
			
		}
	}
	public virtual void onInit()
	{
		count = anims.length;
		sem = 0;
		// A sequence goes through onNext, which ends at once on an empty queue. An empty parallel
		// batch must end here, because sem is only compared after an increment in onAnimEnd and so
		// could never match a count of zero.
		if (type == ANIM_TYPE_SEQUENCE)
			state = CMD_NEXT;
		else if (type == ANIM_TYPE_PARALLEL && count == 0)
			state = CMD_END;
		else
			state = CMD_RUNNING;
	}
	public virtual void onNext()
	{
		if (anims.length == 0)
		{
			state = CMD_END;
			return;
		}
		var nba = (BattleAnimation)anims.Shift();
		if (nba == null)
		{
			state = CMD_END;
		}
		else
		{
			state = CMD_RUNNING;
			currAnim = nba;
			currAnim.begin();
		}
	}
	public virtual void onEnd()
	{
	}
}
