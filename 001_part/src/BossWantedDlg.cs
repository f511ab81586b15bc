/*
 * Boss-wanted popup: on start it plays a sound effect and pushes itself to z = -21, and callers
 * fill it either from a single boss name, via setBossName, or from separate name, icon, title and
 * description strings, via setBossInfo. Closing it destroys the whole popup object.
 */
using UnityEngine;
[System.Serializable]
public class BossWantedDlg : MonoBehaviour {
	public tk2dSprite 	bossImgSprite ;
	public SpriteText 	textName ;
	public SpriteText 	textDescribe ;
	
	public SpriteText 	textTitleBlack ;
	public SpriteText 	textTitleRed ;
	
	
	public virtual void  Start (){
		SoundManager.getInstance().playEffect( SoundManager.Effects.initStrong1 ) ;
		Vector3 pos = gameObject.transform.position ;
		pos.z = -21 ;
		gameObject.transform.position = pos ;
	}
	
	
	public virtual void  Update (){
		
	}
	
	/// <summary>
	/// The same string is used twice: as the sprite name for the portrait and as the text shown in
	/// both labels.
	/// </summary>
	public virtual void  setBossName ( string bossName  ) {
		setBossImgByName( bossName ) ;
		setTextByName( bossName ) ;
	}
	
	public virtual void  setBossImgByName ( string name  ) {
		// A null or empty name hides the portrait instead of looking up a sprite.
		if( null == name || string.Empty == name )
			bossImgSprite.active = false ;
		else bossImgSprite.spriteId = bossImgSprite.GetSpriteIdByName(  name )  ;
	}
	
	public virtual void  setTextByName ( string name  ) {
		textName.Text = name ;
		
		textDescribe.Text = name + "! You have no loss of battle units!" ;
	}
	
	public virtual void  DestroyBossWantedDlg (){
		Object.Destroy(gameObject);
	}
	
	public virtual void  setBossInfo ( string name ,   string icon ,   string title ,   string des  ){
		textName.Text = name ;
		textDescribe.Text = des ;
		textTitleBlack.Text = title;
		// The black and red title labels always receive the same text.
		textTitleRed.Text = title;
		bossImgSprite.spriteId = bossImgSprite.GetSpriteIdByName(  icon )  ;
	}
	
	public virtual void Main () {}
}
