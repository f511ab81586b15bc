/*
 * Runs one active GameState at a time from a table keyed by stateName, with a stack of suspended
 * states for temporary pushes. setIdleState and start must be called before think, which otherwise
 * logs and returns while no state is active. pushStateByName suspends the current state onto the
 * stack, and popState resumes the top state or, when the stack gives none, falls back to the idle
 * state.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

// Simple State Machine
[System.Serializable]
public class StateMachine {
	protected Hashtable _states;
	protected GameState _active;
	protected string _idle_state;			// We use stack to implment a push down automata (暂存状态)
	protected Array _stack;
	public StateMachine () {
		_states = new Hashtable ();
		_stack = new Array ();
	}
	public virtual void addState (GameState state) {
		_states[state.stateName] = state;
	}
	
	/// <summary>
	/// On a tick where the active state is not started, onEnter runs instead of doAction; then
	/// checkCondition's result either pops the stack (IDLE_OR_POP_STATE), switches to the named
	/// state, or, when null, keeps the current state.
	/// </summary>
	public virtual void think (float delta) {
		if (_active == null) {
			Log.Debug ("thinking null active ??");
			return;
		}
		if (!_active.isStarted) {
			_active.onEnter ();
		} else {
			_active.doAction (delta);
		}
		
		string nextState = _active.checkCondition ();
		if (nextState == GameState.IDLE_OR_POP_STATE) {
			popState ();
		} else if (nextState != null) {
			setStateByName (nextState);
		}
	}
	
	public virtual void setStateByName (string name) {
		Log.Debug ("StateMachine set state to " + name);
		if (_active != null)
			_active.onExit ();
		// A name missing from the table leaves _active null, so think only logs until another
		// state is set.
		_active = _states[name] as GameState;
		if (_active != null) {
			_active.reset ();
			_active.onEnter ();
		}
	}
	
	public virtual void pushStateByName(string name) {
		Log.Debug ("StateMachine push state to " + name);
		if (_active != null) {
			_active.onSuspend ();
			_stack.Push (_active);
		}
		_active = _states[name] as GameState;
		_active.isPushed = true;
		if (_active != null)
			_active.onEnter ();
	}
	
	public virtual void popState() {
		GameState prevState = _stack.Pop () as GameState;
		if (prevState != null) {
			if (_active != null) {
				_active.onExit ();			
			}
			_active = prevState;
			_active.onResume (); 
			
		} else
			setStateByName(_idle_state);
	}
	
	public virtual string active_state_name() {
		return _active.stateName;
	}
	
	public virtual void setIdleState(string s) {
		_idle_state = s;
	}
	
	public virtual void start() {
		setStateByName(_idle_state);
	}
	
	public virtual void dump() {
		foreach (object keyObj in _states.Keys) {
			string key = keyObj as string;
			Log.Debug (" - " + key + " = " + _states[key]);
		}
		Log.Debug (" - Active " + _active);	
	}
	
	public virtual void sendInput (Hashtable d) {
		_active.input (d);
	}
}
