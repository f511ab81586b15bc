/*
 * Changes how EasyPolicy picks an attack: for each AI unit it keeps one randomly chosen option out
 * of all the master's damages, then it takes the kept option with the highest weight.
 */
using UnityEngine;
using System;

[Serializable]
public class RandomPolicy : EasyPolicy
{
	// Rec8 4C: 随机AI
	public override BattleDamageData choosePair()
	{
		BattleDamageData maxp = null;
		int max_weight = 0;
		foreach (BattleDamageData it in _damages)
		{
			if (maxp == null || maxp.weight < it.weight)
			{
				maxp = it;
				max_weight = it.weight;
			}
		}
		return maxp;
	}
	public override int _findPair()
	{
		FightUnit unit = master.getUnitOfArmyAtIndex(BattleManager.SIDE_AI, _currUnitIndex);
		if (unit==null)
		{
			return AP_OK_STEP_END;
		}
		
		BattleDamageData[] damages = master.getAllDamages(BattleManager.SIDE_PLAYER, unit);
		// Each entry whose baseDamage is not -1 draws 1–100 and replaces the pick only on a
		// strictly higher draw, which becomes its weight; a unit with no such entry adds nothing.
		int rand = 0;
		BattleDamageData ret_damage = null;
        // get one random damage from damage list, with random weight
		foreach (BattleDamageData d in damages)
		{
            if (d.baseDamage != -1)
			{
                int _rand = UnityEngine.Random.Range(1, 101);
				if (_rand > rand)
				{
					rand = _rand;
					d.weight = _rand;
					ret_damage = d;
				}
			}
		}
		if (ret_damage != null)
			_damages.Push(ret_damage);
		_currUnitIndex++;
		return AP_OK_STEP_CONTINUE;
	}
}
