/*
 * Runs the player's turn as a small sub-state machine driven by input events. Picking one of the
 * player's units makes it the attacker, picking an enemy sets the victim and starts the attack,
 * and an "AnimSeqDone" event marks the turn done. checkCondition then hands control to the
 * exchange state. onEnter sets the owner's turn flags, shows the turn banner and picks a default
 * attacker, and onExit clears the attacker and hides the banner.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class BattleStatePlayer : BattleBaseState
{
	[System.NonSerialized]
	public static int PLAYER_WAIT_UNIT = 0;
	
	[System.NonSerialized]
	public static int PLAYER_WAIT_ENEMY = 1;
	
	[System.NonSerialized]
	public static int PLAYER_ATTACK_ANIM = 2;
	
	[System.NonSerialized]
	public static int PLAYER_DAMAGE_ANIM = 3;
	
	[System.NonSerialized]
	public static int PLAYER_DONE = 4;
	
	/// <summary>
	/// Holds one of the PLAYER_* values above; it starts at PLAYER_WAIT_UNIT, and reset() returns
	/// it there.
	/// </summary>
	public int _substate;
	
	public float _count;
	
	public BattleStatePlayer(string n, BattleSession owner) : base(n, owner)
	{
		_substate = PLAYER_WAIT_UNIT;
		
	}


	public override void onEnter()
	{
		base.onEnter();
		Log.Debug("[StateMachine] enter Player turn");
		owner_.mgr.showTurnInfo(true, true, Localization.instance.Get("YOUR_TURN"));
		_count = 2.0f;
		owner_.mgr.showTheFistUnitInfo();
		owner_.isPlayerTurn = true;
		owner_.isSkillPerformed = false;
		owner_.mgr.autoSetDefaultAttacker();

		TotrialCenter.instance.goToStep22 ();
	}

	public override void onExit()
	{
		base.onExit();
		owner_.setAttacker(null);
		owner_.mgr.showTurnInfo(false, false, Localization.instance.Get("YOUR_TURN"));
		
	}
	
	public override string checkCondition()
	{
		// A null result keeps the machine in this state; only the done substate moves it on.
		if (_substate == PLAYER_DONE)
			return BattleBaseState.BATTLE_STATE_EXCHANGE;
		
		return null;
	}
	
	public override void input(Hashtable d)
	{
		bool b_ok = true;
		
		string t = (string) d["t"];
		if (t == "AnimSeqDone")
		{
			// This is accepted in any substate, so the end of an animation sequence always ends
			// the turn before unit data is synced.
			_substate = PLAYER_DONE;
			owner_.syncUnitsData();
		}
		else if (t == "UnitSelected")
		{
			BattleUnitRender u = (BattleUnitRender) d["u"];
			FightUnit data = u.unit;
			
			// While waiting for an attacker, clicks on enemy units are ignored and the substate
			// stays put.
			if (_substate == PLAYER_WAIT_UNIT)
			{
				if (data.isPlayer == b_ok)
				{
					_substate = PLAYER_WAIT_ENEMY;
					Log.Debug("// TODO: call manager to show player unit info");
					
					owner_.setAttacker(u);
					owner_.mgr.refreshSelectedUnitInfo(data);
				}
			}
			else if (_substate == PLAYER_WAIT_ENEMY)
			{
				if (!data.isPlayer)
				{
					Log.Debug("// TODO: call manager to play animation of attack");
					
					// The substate advances only when setVictim accepts the target; otherwise it
					// stays in PLAYER_WAIT_ENEMY so another enemy can be picked. The skill button
					// is disabled in both cases.
					if (owner_.setVictim(u) == b_ok)
					{
						TotrialCenter.instance.goToStep21 ();
						SightBead.getInstance().run(u.transform);
						owner_.tryAttack();
						_substate = PLAYER_ATTACK_ANIM;
					}
					
					owner_.setSkillBtnEnable(false);
				}
				else
				{
					// Clicking another of the player's units here swaps the attacker without
					// leaving PLAYER_WAIT_ENEMY.
					Log.Debug("// TODO: call manager to show player unit info");
					owner_.setAttacker(u);
					owner_.mgr.refreshSelectedUnitInfo(data);
				}
			}
		}
		else if (t == "performSkill")
		{
			// Skill requests are forwarded whatever the current substate is.
			int skillId = (int) d["sid"];
			owner_.tryPerformSkill(skillId);
			
		}
	}
	
	public override void reset()
	{
		base.reset();
		_substate = PLAYER_WAIT_UNIT;
	}
	
	public override void doAction(float delta)
	{

	}
}
