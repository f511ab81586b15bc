/*
 * Ticks the current AIPolicy. AIThink skips a finished policy, otherwise runs it, advances its
 * step on a step-end result and calls onPolicyFinished on a finished result. A continue result
 * leaves the step unchanged, so the same step runs again on the next call.
 */
using UnityEngine;
using System;

[Serializable]
public class BattleAI
{
		/// <summary>
		/// Has no initializer, so AIChoosePolicy must set it before AIThink is called.
		/// </summary>
		protected AIPolicy policy;
	public virtual void AIChoosePolicy()
	{
		policy = new AIPolicy();
	}
	public virtual void AIThink()
	{
		if (policy.isFinished())
		{
			return;
		}
		int ret = policy.run();
		if (ret == AIPolicy.AP_OK_STEP_END)
		{
			policy.nextStep();
		}
		else if (ret == AIPolicy.AP_OK_FINISHED)
		{
			onPolicyFinished();
		}
	}
	public virtual void onPolicyFinished()
	{
		Log.Debug("[AI] policy finished - change to next state");
	}
	public virtual FightUnit getUnitOfArmyAtIndex(int s, int idx)
	{
		return null;
	}
	public virtual BattleDamageData getMaxDamagePair(int s, FightUnit u)
	{
		return null;
	}
	public virtual BattleDamageData[] getAllDamages(int s, FightUnit u)
	{
		return null;
	}
	public virtual void AIPerformDamage(BattleDamageData d)
	{
	}
}
