/*
 * Works through three steps. findPairs asks the master for the best damage pair of each AI unit in
 * turn. choosePair takes the pair with the largest base damage and hands it to
 * master.AIPerformDamage. END then reports finished.
 */
using UnityEngine;
using System;

[Serializable]
public class EasyPolicy : AIPolicy
{
	[NonSerialized]
		protected static  string[] steps = new string[]{"findPairs", "choosePair", "END"};
		protected int _currStepIndex = 0;
		protected UnityScript.Lang.Array _damages = new UnityScript.Lang.Array();
		protected int _currUnitIndex = 0;
	public override void reset()
	{
		_currStepIndex = 0;
		_currUnitIndex = 0;
		_damages.Clear();
	}
	public override int run()
	{
		int ret = - 1;
		if (steps[_currStepIndex] == "findPairs")
		{
			// _findPair returns continue while units remain, so BattleAI reruns this step for the
			// next unit index; a null unit ends the step.
			ret = _findPair();
		}
		else if (steps[_currStepIndex] == "choosePair")
		{
			ret = AP_OK_STEP_END;
			var max_damage = choosePair();
			Log.Debug("[AIPolicy] notify master to use MAX damage pair");
			master.AIPerformDamage(max_damage);
		}
		else if (steps[_currStepIndex] == "END")
		{
			ret = AP_OK_FINISHED;
		}
		Log.Debug("[EasyPolicy] AI run() returns " + ret);
		return ret;
	}
	public override bool isFinished()
	{
		return steps[_currStepIndex] == "END";
	}
	public override void nextStep()
	{
		_currStepIndex++;
	}
	public virtual BattleDamageData choosePair()
	{
		BattleDamageData maxp = null;
		foreach (BattleDamageData it in _damages)
		{
			if (maxp == null)
			{
				maxp = it;
				continue;
			}
			// maxp is replaced only when compareBaseDamage(maxp, it) is negative, so on ties the
			// earlier pair stays; an empty list yields null.
			if (BattleDamageData.compareBaseDamage(maxp, it) < 0)
			{
				maxp = it;
			}
		}
		return maxp;
	}
	public virtual int _findPair()
	{
		FightUnit unit = master.getUnitOfArmyAtIndex(BattleManager.SIDE_AI, _currUnitIndex);
		if (unit==null)
		{
			return AP_OK_STEP_END;
		}
		
		BattleDamageData chosen_pair = master.getMaxDamagePair(BattleManager.SIDE_PLAYER, unit);
		_damages.Push(chosen_pair);
		_currUnitIndex++;
		return AP_OK_STEP_CONTINUE;
	}
}
