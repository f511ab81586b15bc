/*
 * Task that reports an error at once when run, optionally named.
 */
using UnityEngine;

public class MyTaskError:Task
{
	public MyTaskError()
	{
		
	}
	public MyTaskError (string n)
	{
		name=n;
	}
	public override void run ()
	{
		error();
	}	
}
