/*
 * Shows a picker dialog over the other UI, lays the avatar buttons out in a grid and marks one
 * with a check mark. Start registers the dialog with the overlay manager and lays out the buttons;
 * Init can preselect an id and lay them out again. onSelect moves the check mark and reports its
 * spId; onOkBtn may store the choice, runs onOkCallBack and destroys the dialog.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;


[Serializable]
public class SelectAvatarDlg : MonoBehaviour
{
	/// <summary>
	/// Avatar with the visible check mark, or null when none matched.
	/// </summary>
	private AvatarSelected curAvatar;
	
	public GameObject avatarContainer;
	public Action onOkCallBack;
	public Action<int> onSelectCallBack  ;
	
	/// <summary>
	/// Id passed to Init; 0 means none, so the owner's saved avatar is marked instead.
	/// </summary>
	int avatarId;
	// Use this for initialization
	virtual public void Start ()
	{
		OverlayManager.instance().push(gameObject);
		
		Vector3 dlgPos = gameObject.transform.localPosition;
		dlgPos.z = -10;
		gameObject.transform.localPosition = dlgPos;
		displayAvatars();
	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
		
	}
	
	virtual public AvatarSelected getCurAvatar(){
		return curAvatar;
	}
	
	/// <summary>
	/// Clears the previous mark so only one avatar is checked at a time.
	/// </summary>
	virtual public void onSelect(tk2dButton button ){
		if(null!=curAvatar)
			curAvatar.checkMark.active = false;
		AvatarSelected avatar  = (AvatarSelected)button.gameObject.GetComponent("AvatarSelected");
		curAvatar = avatar;
		curAvatar.checkMark.active = true;
		if(null != onSelectCallBack)
			onSelectCallBack(curAvatar.spId);
	}
	
	virtual public void onOkBtn(){
		// The selection is stored, sent and saved only in account state 3 or 5; the callback and
		// close below run in every state.
		if((Account.instance.state == 3 || Account.instance.state == 5)){
			if( null!= curAvatar){
				Game.instance.currentNation.s_owner.avatarId = curAvatar.spId;
				HTTPHelper.instance.changeAvatar(curAvatar.spId); 
				Game.instance.save(true,"INFO",false);
			}
		}
		
		if(null != onOkCallBack)
			onOkCallBack();
		Destroy(gameObject);
	}
	
	virtual public void onAndroidHome(){
		Destroy(gameObject);
	}
	
	virtual public void displayAvatars(){
		AdvertisementManager.getInstance().adShow(false);
		UnityScript.Lang.Array avatarPos = new UnityScript.Lang.Array();
		// The outer loop steps x and the inner loop steps y, so child i gets column i/3 and row
		// i%3. Example: child 4 goes to (6, 126).
		Vector3 avatarP = new Vector3(-116,-59,-0.4f);
		int X = -162;
		for (int row = 0; row < 4 ; row++) {
			avatarP.x = X;
			int Y = 259;
			for(int column = 0; column < 3; column ++) {
				avatarP.y = Y;
				avatarPos.Push(avatarP);
				Y = Y - 133;
			}
			X = X + 168;
		}
		for (int i = 0; i < avatarContainer.transform.childCount; i ++) {
			GameObject obj = avatarContainer.transform.GetChild(i).gameObject;
			Vector3 pos = (Vector3)avatarPos[i];
			obj.transform.localPosition = pos;
			AvatarSelected avatar = (AvatarSelected) obj.GetComponent("AvatarSelected");
			// The owner's saved avatar is checked only when no id was passed to Init; a
			// non-zero id takes precedence.
			if(avatarId == 0 && Game.instance.currentNation!= null && Game.instance.currentNation.s_owner.avatarId == avatar.spId){
				avatar.checkMark.active = true;
				curAvatar = avatar;
			}else{
				avatar.checkMark.active = false;
			}
			if (avatarId != 0 && avatarId == avatar.spId) {
				avatar.checkMark.active = true;
				curAvatar = avatar;
			}
		}
	}
	
	/// <summary>
	/// A zero id leaves any earlier id in place; the layout and check marks are then rebuilt.
	/// </summary>
	virtual public void Init(int id){
		if (id != 0) avatarId = id;
		displayAvatars();
	} 
}
