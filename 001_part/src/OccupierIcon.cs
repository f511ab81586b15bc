/*
 * Shows a player's avatar and name as a map icon. init must run first, because it stores the
 * player that onAttackClick later uses. A click can open a detail panel, which closes itself after
 * five seconds. Update sets the icon's z each frame from the map controller's state.
 */
using UnityEngine;
using System.Collections;
[System.Serializable]
public class OccupierIcon : MonoBehaviour
{
public tk2dSprite avatar;
public GameObject arraw;
public GameObject detail;
public SpriteText nameText;
private Player player;
private bool detailShowing;
private float tmpZ;
[System.NonSerialized]
static private float HIDE_Z = 20000;
public virtual void init(Player player){
	this.player = player;
		
	// Ids outside 100–113 are written back to the player as 100, so 150 becomes 100 and the lookup
	// uses "avatar_100".
	if(player.avatarId<100 ||player.avatarId>113)
		player.avatarId = 100;
	
	avatar.spriteId = avatar.GetSpriteIdByName("avatar_"+player.avatarId);
	
	nameText.Text = player._name;
	
	// Only the first child named "playername" gets the name; the loop stops there.
	foreach (Transform child in detail.transform)
	{
		if (child.gameObject.name == "playername")
		{
			var t_SpriteText = (SpriteText)child.gameObject.GetComponent("SpriteText");
			if(t_SpriteText != null)
				t_SpriteText.Text = player._name;
			break;
		}
	}
	detail.SetActiveRecursively(false);
}
public virtual void onIconClick(){
	if(Game.instance.atHome() && ( Account.instance.state == 3 || Game.instance.myNation.s_missionGroup.s_totrial >= 34))
	{
		if(!detailShowing)
		{
			detailShowing = true;
			detail.SetActiveRecursively(true);
			arraw.SetActiveRecursively(false);
			// Moving by zero over zero time after a 5-second delay serves as a timer that calls
			// hideDetail; detailShowing blocks further clicks until then.
			iTween.MoveBy(this.gameObject,new Hashtable(){{"delay",5},{"amount", new Vector3(0,0,0)},{"time",0},{"onComplete" , "hideDetail" }});
		}
	}	
}
void hideDetail(){
	detailShowing = false;
	detail.SetActiveRecursively(false);
	arraw.SetActiveRecursively(true);
}
public virtual void onAttackClick(){
		Game.instance.attackContext = HomeMain.instance.getRecaptureAc(player);
		LoadingManager.LoadLevel("Battle");
}
public virtual void Update(){
	
	if(MapController.instance.state == (int)MapController.State.Attack || MapController.instance.state == (int)MapController.State.Battle){
		// The old z is kept in tmpZ before the icon is moved to HIDE_Z.
		if(transform.position.z != HIDE_Z){
			tmpZ = transform.position.z;
			transform.position = new Vector3(transform.position.x,transform.position.y,HIDE_Z);
		}
	}else if(MapController.instance.state == (int)MapController.State.Home){
		if(transform.localPosition.z != -1)
			transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,-1);
	}else{
		// In any other state, the z is worked out again only when it differs from tmpZ.
		if(transform.position.z != tmpZ){
			tmpZ = Global.InitZLayer(gameObject,Global.ZLayerType.HeadIcon);
			transform.position = new Vector3(transform.position.x,transform.position.y,tmpZ);
		}
	}
}

}
