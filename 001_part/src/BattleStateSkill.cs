/*
 * Tracks one skill use. "SetSkill" stores the id, disables the skill button and spends energy.
 * Each "AnimSeqDone" advances _substate: the first applies the skill, and the second completes it.
 * checkCondition then moves to the enemy state. For ids above 3, it first runs a response attack
 * and ends the battle if checkResult fails.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BattleStateSkill : BattleBaseState
{
	public int _substate;
	
	public int _skillId;
	
	public BattleStateSkill(string n, BattleSession owner) : base(n, owner)
	{
		// A value of -1 means no skill has been chosen yet; reset() restores it.
		_skillId=-1;
	}

	public override void onEnter()
	{
		base.onEnter();
		owner_.mgr.showTurnInfo(true, true, Localization.instance.Get("YOUR_TURN"));
	}



	public override string checkCondition()
	{
		if (_substate == 2) // skill has completed
		{
			if (_skillId > 3) // has response attack
			{
				owner_.responseSkillAttack();
				if (!owner_.checkResult())
				{
					return BattleBaseState.BATTLE_STATE_END;
				}
			}
			
			return BattleBaseState.BATTLE_STATE_ENEMY;
		}
		
		return null;
	}
	
	public override void input(Hashtable d)
	{
		string t = (string) d["t"];
		if (t == "AnimSeqDone")
		{
			++_substate;
			// The skill takes effect after the first animation sequence, not when it is chosen.
			if (_substate == 1) // check skill apply
				owner_.onSkillPerformed(_skillId);
		}
		else if (t == "SetSkill")
		{
			_skillId = (int) d["skillId"];
			owner_.setSkillBtnEnable(false);
			owner_.subEnergy(_skillId);
		}
	}
	
	public override void reset()
	{
		base.reset();
		_substate = 0;
		_skillId = -1;
	}
}
