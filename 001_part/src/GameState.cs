/*
 * Base for machine states. checkCondition returns the next state's name, or null to stay. doAction
 * runs with a frame delta, input takes Hashtable events keyed by "t", and reset clears the pushed
 * and started flags.
 */
using System;
using System.Collections;

[System.Serializable]
public class GameState
{
	
	public string stateName;
	
	public bool isPushed;
	
	public bool isStarted;
	
	public GameState(string n) 
	{
		stateName = n;
	}

	[System.NonSerialized]
	public static string IDLE_OR_POP_STATE = "IdleOrPopState";


	public virtual void onEnter() 
	{
		// Subclasses call base.onEnter() so this flag gets set.
		isStarted = true;
	}
	public virtual void onExit() 
	{
	}
	public virtual string checkCondition() 
	{
		return null;
	}
	public virtual void doAction(float delta) 
	{
	}
	public virtual void onSuspend() 
	{
	}
	public virtual void onResume() 
	{
	}
	public virtual void reset() 
	{
		isPushed = false;
		isStarted = false;
	}
	public virtual void input(Hashtable d) {
	}
	
}
