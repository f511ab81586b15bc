/*
 * Holds the units of one side of a battle in an untyped list; hasUnits and isAllDead both test its
 * length, and removeUnit also updates the unit-selection UI.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BattleArmy
{
	public UnityScript.Lang.Array units;

	public BattleArmy()
	{
		units = new UnityScript.Lang.Array();
	}

	public virtual void addUnit(FightUnit u)
	{
		units.Push(u);
	}

	public virtual bool hasUnits()
	{
		bool flag = !RuntimeServices.EqualityOperator(units, null);
		if (flag)
		{
			flag = !(0 == units.length);
		}
		return flag;
	}

	public virtual void removeUnit(FightUnit u)
	{
		Log.Debug("[BattleArmy] Remove dead unit");
		int length = units.length;
		int i;
		// Linear search; only the first matching entry is removed.
		for (i = 0; i < length; i++)
		{
			object obj = units[i];
			FightUnit fightUnit = ((!(obj is FightUnit)) ? (((FightUnit)RuntimeServices.Coerce(obj, typeof(FightUnit)))) : ((FightUnit)obj));
			if (RuntimeServices.EqualityOperator(fightUnit, u))
			{
				break;
			}
		}
		if (i < length)
		{
			units.RemoveAt(i);
		}
		// This decrement runs for the unit's type even when u was not found in the list.
		UnitSelectionUI.getInstance().remove_Hashtable(UnitSelectionUI.getInstance().puttedUnit, u.s_typeID, 1);
	}

	public virtual bool isAllDead()
	{
		int length = units.length;
		return 0 == length;
	}
}
