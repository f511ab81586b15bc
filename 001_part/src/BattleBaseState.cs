/*
 * Defines the base class for battle states, the string names of the eight battle states, and the
 * code that builds a BattleSession's state machine from them. createStateByName maps a name to its
 * state class and binds the new state to the session. initBrain registers one instance of each
 * state with the machine, sets the init state as idle and then starts the machine. Every state
 * built for one brain is given the same session in owner_.
 */
using System;
using UnityEngine;
using UnityScript;
using Boo.Lang.Runtime;

[Serializable]
public class BattleBaseState : GameState
{
    /// <summary>
    /// Session passed in through createStateByName; the same object is shared by every state that
    /// initBrain builds for one brain.
    /// </summary>
    protected BattleSession owner_;
    /// <summary>
    /// These names are the keys given to setStateByName and compared with active_state_name in
    /// BattleSession. A renamed value must still match those callers.
    /// </summary>
    [NonSerialized]
    public static string BATTLE_STATE_INIT = "BattleStateInit";
    [NonSerialized]
    public static string BATTLE_STATE_SELECTION = "BattleStateSelection";
    [NonSerialized]
    public static string BATTLE_STATE_READY = "BattleStateReady";
    [NonSerialized]
    public static string BATTLE_STATE_ENEMY = "BattleStateEnemy";
    [NonSerialized]
    public static string BATTLE_STATE_PLAYER = "BattleStatePlayer";
    [NonSerialized]
    public static string BATTLE_STATE_END = "BattleStateEnd";
    [NonSerialized]
    public static string BATTLE_STATE_EXCHANGE = "BattleStateExchange";
    [NonSerialized]
    public static string BATTLE_STATE_SKILL = "BattleStateSkill";
    [NonSerialized]
    public static string curPanel = "scenePanel";

    public BattleBaseState ( string n , BattleSession owner ) : base(n)
    {
        this.owner_ = owner;
    }

    /// <summary>
    /// Returns a new state of the class whose name equals n exactly, or null for any name not
    /// listed.
    /// </summary>
    public static BattleBaseState createStateByName ( string n , BattleSession o )
    {
        BattleBaseState state;
        if(n == BATTLE_STATE_INIT)
        {
            state = new BattleStateInit(n, o);
        }
        else if(n == BATTLE_STATE_SELECTION)
        {
            state = new BattleStateSelection(n, o);
        }
        else if(n == BATTLE_STATE_READY)
        {
            state = new BattleStateReady(n, o);
        }
        else if(n == BATTLE_STATE_ENEMY)
        {
            state = new BattleStateEnemy(n, o);
        }
        else if(n == BATTLE_STATE_PLAYER)
        {
            state = new BattleStatePlayer(n, o);
        }
        else if(n == BATTLE_STATE_END)
        {
            state = new BattleStateEnd(n, o);
        }
        else if(n == BATTLE_STATE_EXCHANGE)
        {
            state = new BattleStateExchange(n, o);
        }
        else if(n == BATTLE_STATE_SKILL)
        {
            state = new BattleStateSkill(n, o);
        }
        else
        {
            state = null;
        }
        return state;
    }

    public static void initBrain ( BattleSession o , StateMachine s )
    {
        // The idle state is named before the states are added, and start runs only after all eight
        // are registered.
        s.setIdleState((string)(BATTLE_STATE_INIT));
        s.addState(createStateByName(BATTLE_STATE_INIT, o));
        s.addState(createStateByName(BATTLE_STATE_SELECTION, o));
        s.addState(createStateByName(BATTLE_STATE_READY, o));
        s.addState(createStateByName(BATTLE_STATE_ENEMY, o));
        s.addState(createStateByName(BATTLE_STATE_PLAYER, o));
        s.addState(createStateByName(BATTLE_STATE_END, o));
        s.addState(createStateByName(BATTLE_STATE_EXCHANGE, o));
        s.addState(createStateByName(BATTLE_STATE_SKILL, o));
        s.start();
    }
}
