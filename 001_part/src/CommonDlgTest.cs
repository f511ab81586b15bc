/*
 * Shows a two-button sample dialog on start and logs whichever ButtonType the dialog sends back to
 * aaaa.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class CommonDlgTest : MonoBehaviour
{
	public virtual void Start()
	{
		CommonDlg.Show("Sell", "do you want to sell?", "tp0001", ButtonType.OK | ButtonType.CANCEL, this, "aaaa");
	}

	public virtual void Update()
	{
	}

	public virtual void aaaa(ButtonType msg)
	{
		Log.Debug(msg);
	}

	public virtual void Main()
	{
	}
}
