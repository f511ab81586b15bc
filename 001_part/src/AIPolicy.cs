/*
 * Base AI policy contract: run returns one of the status codes below, which BattleAI uses to
 * advance or end a policy, and this base policy reports finished at once.
 */
using UnityEngine;
using System;

[Serializable]
public class AIPolicy
{
	[NonSerialized]
		public static int AP_ERR_NOTIMPLEMENT = - 1;
	[NonSerialized]
		public static int AP_OK_STEP_END = 1;
	[NonSerialized]
		public static int AP_OK_STEP_CONTINUE = 0;
	[NonSerialized]
		public static int AP_OK_FINISHED = 2;
	public BattleAI master;
	public virtual void nextStep()
	{
	}
	public virtual int run()
	{
		return AP_OK_FINISHED;
	}
	public virtual void reset()
	{
	}
	public virtual bool isFinished()
	{
		return false;
	}
}
