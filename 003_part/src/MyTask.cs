/*
 * Task that completes at once when run, with an optional name.
 */
using UnityEngine;

public class MyTask:Task
{
	public MyTask()
	{
		
	}
	public MyTask (string n)
	{
		name=n;
	}
	public override void run ()
	{
		complete();
	}	
}
