/*
 * Enemy turn state: entry shows the opponent's-turn display, clears isPlayerTurn, resets policy
 * and disables skill buttons. Each update lets the session, cast to BattleAI, think, until an
 * AnimSeqDone input sets _subState to 1. The next condition check then ends the round, re-enables
 * skills and moves to the exchange state.
 */
using System;
using System.Collections;

using UnityEngine;

[System.SerializableAttribute]
public class BattleStateEnemy : BattleBaseState
{
    public int _subState;

    public float _count;

    public BattleStateEnemy(string n, BattleSession owner)
        : base(n, owner)
    {

    }

    public override void onEnter()
    {
        base.onEnter();

        Log.Debug("[StateMachine] enter Enemy turn");
        owner_.mgr.showTurnInfo(true, false, Localization.instance.Get("OPPONENT_S_TURN"));
        _count = 2f;
        owner_.isPlayerTurn = false;
        _subState = 0;
        owner_.resetPolicy();
        owner_.setSkillBtnEnable(false);
    }

    public override string checkCondition()
    {
        if (_subState == 1)
        {
            owner_.endBattleRound();
            owner_.setSkillBtnEnable(true);
            return BattleBaseState.BATTLE_STATE_EXCHANGE;
        }
        return null;
    }

    public override void doAction(float delta)
    {
        // The cast throws InvalidCastException if the owning session is not a BattleAI.
        BattleAI bsa = (BattleAI)owner_;
        bsa.AIThink();
    }

    public override void input(Hashtable d)
    {
        string type = (string)d["t"];
        switch (type)
        {
            case "AnimSeqDone":
            {
                // Unit data is synced here, before checkCondition sees _subState as 1 and ends the
                // round.
                _subState = 1;
                owner_.syncUnitsData();
                break;
            }
        }
    }
    
    public override void onExit()
    {
        base.onExit();
        owner_.mgr.showTurnInfo(false, false, Localization.instance.Get("OPPONENT_S_TURN"));
    }
}
