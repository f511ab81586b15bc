/*
 * Shows a notice overlay with text and an image sprite. Clicking the image opens the stored URL,
 * while the back button and the Android home handler both destroy the dialog.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class NoticeDlg : MonoBehaviour
{
	public SpriteText text;
	public tk2dSlicedSprite mainImg;
	public tk2dButton backBtn;
	public string imgUrl;

	// Use this for initialization
	public virtual void Start()
	{
		// On start the dialog joins the overlay Z layer and is pushed onto the overlay stack.
		Global.InitZLayer(this.gameObject, Global.ZLayerType.OVERLAY);
		OverlayManager.instance().push(this.gameObject);
	}
	
	public virtual void setText(string str)
	{
		text.Text = str;
	}

	public virtual void setMainSprite(string spriteName)
	{
		mainImg.spriteId = mainImg.GetSpriteIdByName(spriteName);
	}
	
	public virtual void setUrl(string str)
	{
		imgUrl = str;
	}

	public virtual void  onBackButtonClick()
	{
		Debug.Log("onBackButtonClicked!!");
		UnityEngine.Object.DestroyObject(this.gameObject);
	}
	
	public virtual void  onImgClick()
	{
		Application.OpenURL(imgUrl);
	}
	
	public virtual void  onAndroidHome()
	{
		onBackButtonClick();
	}

	public virtual void Main()
	{
	}
}
