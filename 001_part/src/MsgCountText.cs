using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// Unread-message badge: empty at zero, otherwise shows the count.
/// </summary>
[System.Serializable]
public class MsgCountText : MonoBehaviour
{
	public virtual void Start()
	{
		var label = (SpriteText)GetComponent(typeof(SpriteText));

		if(0==MsgManager.instance.unreadMsgCount){
			label.Text = string.Empty;
		}else{
			this.gameObject.SetActiveRecursively(true);
			label.Text = MsgManager.instance.unreadMsgCount.ToString();
		}
	}
	
	/// <summary>
	/// Only the copy under the main toolbar anchor refreshes each frame; others keep the value set
	/// in Start.
	/// </summary>
	public virtual void Update()
	{
		var trans_parent = this.transform.parent as Transform;
		if(trans_parent.name=="Anchor_LR_mainToolbar"){
			var label = (SpriteText)GetComponent(typeof(SpriteText));

			if(0==MsgManager.instance.unreadMsgCount){
				label.Text = string.Empty;
			}else{
				this.gameObject.SetActiveRecursively(true);
				label.Text = MsgManager.instance.unreadMsgCount.ToString();
			}
		}
	}

	public virtual void Main()
	{
	}
}
