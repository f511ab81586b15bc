/*
 * Sets this object's sprite and all three button states to the image named "avatar_" plus spId
 * when it awakes.
 */
using UnityEngine;

[System.Serializable]
public class AvatarSelected : MonoBehaviour
{
	public tk2dSprite checkMark;
	
	public int spId;
	
	public virtual void Awake()
	{
		tk2dSprite sp = (tk2dSprite)gameObject.GetComponent("tk2dSprite");	
		// With spId set to 3, the sprite and button images are all avatar_3.
		sp.spriteId = sp.GetSpriteIdByName("avatar_" + spId);
		
		tk2dButton sb = (tk2dButton)gameObject.GetComponent("tk2dButton");
		sb.buttonUpSprite = "avatar_" + spId;
		sb.buttonDownSprite = "avatar_" + spId;
		sb.buttonToggleSprite = "avatar_" + spId;
	}
	
	public virtual void Update	()
	{
		
	}
	
	public virtual void onSelect(tk2dButton button)
	{
	}
}
