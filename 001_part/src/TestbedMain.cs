/*
 * Starts StartUpManager's startup load from a coroutine after a 0.01-second wait instead of
 * directly in Start.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class TestbedMain : MonoBehaviour
{
	public virtual void Start()
	{
		StartCoroutine("delayedStart");
	}
	public virtual IEnumerator delayedStart()
	{
		yield return new WaitForSeconds(0.01f);
		StartUpManager.instance.startUpLoad();
	}
	public virtual void Main()
	{
	}
}
