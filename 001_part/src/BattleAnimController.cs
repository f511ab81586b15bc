/*
 * Runs queued battle animation commands one at a time in FIFO order: each beat promotes the queue
 * head when idle, advances the current command, or retires it once it reports CMD_END and tells
 * its owning BattleSession.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BattleAnimController
{
	public UnityScript.Lang.Array commands;
	public BattleAnimCommand currCmd;

	public BattleAnimController()
	{
		commands = new UnityScript.Lang.Array();
	}

	public virtual void beat(float dt)
	{
		// A newly shifted command runs in this same beat; a finished one is cleared here, but its
		// successor waits for the next beat.
		if (RuntimeServices.EqualityOperator(currCmd, null) && commands.length != 0)
		{
			BattleAnimController battleAnimController = this;
			object obj = commands.Shift();
			battleAnimController.currCmd = ((!(obj is BattleAnimCommand)) ? (((BattleAnimCommand)RuntimeServices.Coerce(obj, typeof(BattleAnimCommand)))) : ((BattleAnimCommand)obj));
		}
		if ((object)currCmd != null)
		{
			if (currCmd.state == BattleAnimCommand.CMD_END)
			{
				if (!RuntimeServices.EqualityOperator(currCmd.owner, null))
				{
					currCmd.owner.onAnimCommandDone();
				}
				currCmd = null;
			}
			else
			{
				currCmd.exec(dt);
			}
		}
	}

	public virtual BattleAnimCommand newCommand(string t, BattleSession o)
	{
		BattleAnimCommand battleAnimCommand = new BattleAnimCommand();
		battleAnimCommand.type = t;
		battleAnimCommand.owner = o;
		return battleAnimCommand;
	}

	public virtual void commitCommand(BattleAnimCommand cmd)
	{
		commands.Push(cmd);
	}
}
