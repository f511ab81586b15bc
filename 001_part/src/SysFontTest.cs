/*
 * A MonoBehaviour whose Main method does nothing.
 */
using System;

[Serializable]
public class SysFontTest : UnityEngine.MonoBehaviour
{
	public virtual void Main()
	{
	}
}
