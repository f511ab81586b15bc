/*
 * Shows a READY then GO countdown of two seconds before the player's turn. doAction counts _count
 * down and plays each cue sound once. checkCondition switches the banner to GO at one second left.
 * At zero it re-enables the skill button and moves to the player state.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BattleStateReady : BattleBaseState
{
	/// <summary>
	/// These are one-shot flags for the GO and READY sounds. Nothing here resets them, so each
	/// sound plays once per instance.
	/// </summary>
	bool cd0 = true;
	bool cd1 = true;
	
	public float _count;
	
	public BattleStateReady(string n, BattleSession owner) : base(n, owner)
	{
		
	}




	public override void onEnter()
	{
		base.onEnter();
		owner_.mgr.showInfo(true, Localization.instance.Get("READY"));
		
		_count = 2.0f;
		owner_.mgr.showTheFistUnitInfo();
		owner_.setSkillBtnEnable(false);

	}

	public override void onExit()
	{
		owner_.mgr.showInfo(false, Localization.instance.Get("GO"));
	}

	public override string checkCondition()
	{
		if (_count <= 0)
		{
			owner_.setSkillBtnEnable(true);
			return BattleBaseState.BATTLE_STATE_PLAYER;
		}
		
		if (_count <= 1.0f)
		{
			owner_.mgr.showInfo(true, Localization.instance.Get("GO"));
		}
		
		return null;
	}

	public override void doAction(float delta)
	{
		// For example, after 1.2 s has elapsed, _count is 0.8, so the GO branch fires.
		_count -= delta;
		
		if (_count <= 1.0f)
		{
			if(cd0)
			{
				SoundManager.getInstance().playEffect(SoundManager.Effects.GO);
				cd0=false;
			}
		}
		else if (_count <= 2.0f)
		{
			if(cd1){
				SoundManager.getInstance().playEffect(SoundManager.Effects.READY);
				cd1=false;
			}
		}
	}
}
