/*
 * Keeps a stack of GameObjects for open dialogs, shared through a lazily created instance.
 * MissionRewardsDlg pushes itself in Start and pops in onOkBtn. isOnTop and getTopGameObject let
 * callers ask which object is uppermost.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class OverlayManager
{
	[NonSerialized]
	private static OverlayManager _instance;

	private UnityScript.Lang.Array arr;

	public OverlayManager()
	{
		arr = new UnityScript.Lang.Array();
	}

	public static OverlayManager instance()
	{
		if (RuntimeServices.EqualityOperator(_instance, null))
		{
			_instance = new OverlayManager();
		}
		return _instance;
	}

	public virtual int length()
	{
		return arr.Count;
	}

	/// <summary>
	/// Pushing the object already on top does nothing, so a repeat push needs only one pop.
	/// </summary>
	public virtual void push(GameObject go)
	{
		if (arr.length > 0 && RuntimeServices.EqualityOperator(arr[arr.length - 1], go))
		{
			return;
		}
		arr.push(go);
	}

	/// <summary>
	/// Discards entries that compare equal to null, such as destroyed objects, until one is found.
	/// That entry is removed even when it is not go, and the mismatch is logged.
	/// </summary>
	public virtual void pop(GameObject go)
	{
		if (0 == arr.Count)
		{
			return;
		}
		GameObject gameObject = null;
		while (gameObject == null && 0 < arr.Count)
		{
			object obj = arr.pop();
			if (!(obj is GameObject))
			{
				obj = RuntimeServices.Coerce(obj, typeof(GameObject));
			}
			gameObject = (GameObject)obj;
		}
		if (gameObject != go)
		{
			Log.DebugError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("!!!! the current scene is not on the top of the stack:", (gameObject != null) ? gameObject.name : "null"), " vs. "), go.name));
		}
	}

	/// <summary>
	/// Null entries are dropped only from the bottom of the stack, and an empty stack counts every
	/// object as on top.
	/// </summary>
	public virtual bool isOnTop(GameObject go)
	{
		while (arr.length > 0 && RuntimeServices.EqualityOperator(arr[0], null))
		{
			arr.RemoveAt(0);
		}
		return 0 == arr.length ? true : RuntimeServices.EqualityOperator(arr[arr.length - 1], go);
	}

	public virtual GameObject getTopGameObject()
	{
		while (arr.length > 0 && RuntimeServices.EqualityOperator(arr[0], null))
		{
			arr.RemoveAt(0);
		}
		GameObject result;
		if (0 == arr.length)
		{
			result = null;
		}
		else
		{
			object obj = arr[arr.length - 1];
			if (!(obj is GameObject))
			{
				obj = RuntimeServices.Coerce(obj, typeof(GameObject));
			}
			result = (GameObject)obj;
		}
		return result;
	}

	public virtual void clear()
	{
		Log.Debug(RuntimeServices.op_Addition("===Clear overlayStack,delete the following things:", arr));
	}
}
