/*
 * Between-turn state: if checkResult is false, it waits more than two seconds from entry and then
 * moves to the end state once. Otherwise it hands the turn to the side that did not just play.
 */
using System;

using UnityEngine;

[System.SerializableAttribute]
public class BattleStateExchange : BattleBaseState
{
    private DateTime now;

    private bool isEnd = false;
    
    public BattleStateExchange(string n, BattleSession owner)
        : base(n, owner)
    {

    }

    public override void onEnter()
    {
        base.onEnter();
        now = DateTime.Now;
    }

    public override string checkCondition()
    {
        bool player = true;

        if (!owner_.checkResult())
        {
            if ((DateTime.Now - now).TotalSeconds > 2 && isEnd == false)
            {
                isEnd = true;
                return BattleBaseState.BATTLE_STATE_END;
            }
            else {
                return null;
            }
        }
        // isPlayerTurn true leads to the enemy state, false to the player state.
        return owner_.isPlayerTurn != player ? BattleBaseState.BATTLE_STATE_PLAYER : BattleBaseState.BATTLE_STATE_ENEMY;
    }
}
