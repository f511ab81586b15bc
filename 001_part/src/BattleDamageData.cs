/*
 * Computes the outcome of one attack between two fight units at construction time. The constructor
 * rates the matchup from the attacker's superior categories. initFactors turns that rating into
 * damage and critical multipliers and shows a matchup label over enemy victims. calculateDamage
 * combines attack, defence, unit counts and those multipliers into baseDamage and finalDamage.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BattleDamageData
{
	public FightUnit attacker;

	public FightUnit victim;

	public float restraint;

	public float harmFactor;

	public float critHarmFactor;

	public float critticalFactor;

	public float baseDamage;

	public bool isCritical;

	public bool isKilled;

	public int killedCount;

	public float finalDamage;

	public int weight;

	public string dmgType;

	public static string DMG_TYPE_PIERCE = "P";

	public static string DMG_TYPE_EXPLODE = "E";

	public static string DMG_TYPE_NONE = "N";

	public static float FACTOR_ONE = 1f;

	public static float FACTOR_TWO_TO_THREE = 0.8f;

	public static float FACTOR_FOUR_TO_SIX = 0.7f;

	public static float FACTOR_SEVEN_TO_TEN = 0.6f;

	public BattleDamageData(FightUnit a, FightUnit v)
	{
		dmgType = DMG_TYPE_PIERCE;
		attacker = a;
		victim = v;
		dmgType = a.def.attackType;
		// Restraint is 1 if the attacker counters the victim, -1 if the victim counters the
		// attacker, else 0; if each counters the other the first test wins, giving 1.
		restraint = ((true != checkIsSuperior(a, v)) ? ((true != checkIsSuperior(v, a)) ? 0 : (-1)) : 1);
		initFactors();
		calculateDamage();
	}

	public virtual bool checkIsSuperior(FightUnit a, FightUnit b)
	{
		for (int i = 0; UnityScript.Lang.Extensions.get_length(a.def.superior) > i; i++)
		{
			if (b.def.category == a.def.superior[i])
			{
				return true;
			}
		}
		return false;
	}

	public virtual void initFactors()
	{
		BattleUnitRender battleUnitRender = BattleManager.findInstance().findUnitRenderWithData(victim);
		string text = string.Empty;
		if (-1 == restraint)
		{
			text = Localization.instance.Get("poor_target");
			harmFactor = 0.5f;
			critHarmFactor = 0.7f;
			critticalFactor = -0.2f;
		}
		else if (restraint == 0)
		{
			text = Localization.instance.Get("fair_target");
			harmFactor = 1f;
			critHarmFactor = 1.5f;
			critticalFactor = 0f;
		}
		else if (1 == restraint)
		{
			text = Localization.instance.Get("great_target");
			harmFactor = 2f;
			critHarmFactor = 3f;
			critticalFactor = 0.2f;
		}
		if (!battleUnitRender.unit.isPlayer)
		{
			Restraint.getInstance().run(((Component)battleUnitRender).transform, text);
		}
	}

	public virtual void calculateDamage()
	{
		FightUnitAbility ability = attacker.ability;
		FightUnitAbility ability2 = victim.ability;
		BattleUnitRender battleUnitRender = BattleManager.findInstance().findUnitRenderWithData(attacker);
		BattleUnitRender battleUnitRender2 = BattleManager.findInstance().findUnitRenderWithData(victim);
		float unitFuctor = getUnitFuctor(battleUnitRender);
		float unitFuctor2 = getUnitFuctor(battleUnitRender2);
		// Example: attack 10 with 2 units (factor 0.8) and harmFactor 1 gives 16; defence 5 with 1
		// unit (factor 1) gives 5, so baseDamage is 11, and a critical at critHarmFactor 1.5 makes
		// it 16.5.
		float num = (float)ability.attack * (float)battleUnitRender._fuCurCount * unitFuctor * harmFactor - (float)ability2.defence * unitFuctor2 * (float)battleUnitRender2._fuCurCount;
		baseDamage = ((!(num < 0f)) ? num : 0f);
		float num2 = ability.criticleHitRate + critticalFactor;
		if (!(baseDamage > 0f))
		{
			// Integer Range excludes its upper bound, so a blocked hit still deals 1 to 3.
			finalDamage = UnityEngine.Random.Range(1, 4);
			Log.Debug("state: baseDamage < 0");
		}
		else if (!(UnityEngine.Random.Range(0f, 1f) > num2))
		{
			// Reached when the roll is at most the hit rate plus the matchup adjustment, e.g. 0.1
			// plus 0.2 gives a 30% chance.
			finalDamage = baseDamage * critHarmFactor;
			isCritical = true;
			Log.Debug("state: Critical Hit!!!");
		}
		else
		{
			finalDamage = baseDamage;
			Log.Debug("state: Normal Hit");
		}
		if (!victim.isPlayer)
		{
			// Set only for non-player victims: killed when the floored remaining hp would be zero
			// or less.
			isKilled = ((!(0f < Mathf.Floor((float)victim.tmpHp - finalDamage))) ? true : false);
		}
	}

	public virtual float getUnitFuctor(BattleUnitRender bur)
	{
		// Counts outside 1 to 10 yield 0, which drops that side's term from the damage formula.
		return (bur._fuCurCount == 1) ? BattleDamageData.FACTOR_ONE : ((bur._fuCurCount >= 2 && bur._fuCurCount <= 3) ? BattleDamageData.FACTOR_TWO_TO_THREE : ((bur._fuCurCount >= 4 && bur._fuCurCount <= 6) ? BattleDamageData.FACTOR_FOUR_TO_SIX : ((bur._fuCurCount >= 7 && bur._fuCurCount <= 10) ? BattleDamageData.FACTOR_SEVEN_TO_TEN : 0f)));
	}

	public static int compareBaseDamage(BattleDamageData a, BattleDamageData b)
	{
		// Orders ascending by baseDamage.
		return (a.baseDamage >= b.baseDamage) ? ((a.baseDamage <= b.baseDamage) ? 0 : 1) : (-1);
	}

	public virtual void dump()
	{
		string text = string.Format("[BattleDamageData] A: {0} V:{1} FinalDamage:{2}", attacker, victim, finalDamage);
		Log.Debug(text);
	}
}
