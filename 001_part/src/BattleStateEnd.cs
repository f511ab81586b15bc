/*
 * Final battle state: entry updates the turn display with both flags off, and the first condition
 * check calls owner_.onEndBattle once, guarded by isEnd; every check returns null, so it never
 * transitions.
 */
using System;

using UnityEngine;

[System.SerializableAttribute]
public class BattleStateEnd : BattleBaseState
{
    private bool isEnd = false;

    public BattleStateEnd(string n, BattleSession owner)
        : base(n, owner)
    {

    }

    public override void onEnter()
    {
        base.onEnter();
        owner_.mgr.showTurnInfo(false, false, Localization.instance.Get("YOUR_TURN"));
    }

    public override string checkCondition()
    {
        if (isEnd == false)
        {
            owner_.onEndBattle();
            isEnd = true;
        }
        return null;
    }
}
