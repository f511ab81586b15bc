/*
 * Serializable record of the bonuses a unit gets against an opposing class id.
 */
using System;

[System.Serializable]
public class BattleUnitSuperior
{
	public string  oppositeClassId;
	public float  criticalBonus;
	public float  damageBonus;
	public float  defenseBonus;
	public float  dodgeBonus;
}
