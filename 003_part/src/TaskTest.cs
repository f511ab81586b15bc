/*
 * Builds a nested tree of immediately completing tasks on Start, mixing addTask and
 * addTaskParallelly children, and starts only the root task a.
 */
using UnityEngine;

public class TaskTest : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		Task t1=new MyTask("a");
		t1.addTask(new MyTask("b"));
		t1.addTask(new MyTask("c"));
		
		Task t11=new MyTask("H");
		t11.addTask(new MyTask("H1"));
		t11.addTask(new MyTask("H2"));
		Task t12=new MyTask("J");
		t12.addTaskParallelly(new MyTask("J1"));
		t12.addTaskParallelly(new MyTask("J2"));
		t12.addTaskParallelly(new MyTask("J3"));
		// J, with its three parallel-added children, becomes a child of H, after H1 and H2.
		t11.addTask(t12);
		
		t1.addTask(t11);
		t1.addTask(new MyTask("O"));
		t1.addTask(new MyTask("P"));
		
		t1.start();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
