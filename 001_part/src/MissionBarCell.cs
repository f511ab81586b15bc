/*
 * Draws one mission cell: its picture, the new badge and the check mark, and runs the animations
 * that take a finished mission out of the list. Init with a mission shows its icon and state. Init
 * with null sets up an ad cell with a fixed sprite and hides the badges. Marking a mission
 * finished sets off a chain: the check mark fades in and shrinks for 0.25 s, then the cell shakes
 * for 0.2 s, then MissionContainerManager.RemoveMission is broadcast. KickOut detaches the cell,
 * flies it up and scales it, then hands the mission to MissionRewardsDlg and destroys the cell.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionBarCell : MonoBehaviour {
	public GameObject objCheckMark;
	public tk2dAnimatedSprite aspNew;
	public tk2dSprite spMisPicture, spMisPictureInit;
	/// <summary>
	/// Null marks the ad cell; MissionBar tells the two kinds of cell apart only by this field.
	/// </summary>
	public Mission misRef;
	private tk2dBaseSprite markSp;
	/// <summary>
	/// Position saved before the shake and put back when it ends.
	/// </summary>
	private Vector3 shakePoint;
	public virtual void Init(Mission mis) {
		if(null!=mis) {
			misRef = mis; 
			setIconByName();
			setIsNew(mis.isNew);
			setCheckMark(mis.isFinished);
		}
		else {
			// An ad cell shows only spMisPicture at scale 1 and y 0, with the fixed sprite below.
			objCheckMark.SetActive(false);
			spMisPictureInit.gameObject.SetActive(false);
			aspNew.gameObject.SetActive(false);
			var spriteID = "tp0000";
			var id = 0;
			spMisPicture.active = true;
			spMisPictureInit.active = false;
			var scale = spMisPicture.transform.localScale;
			scale.x = 1;
			scale.y = 1;
			spMisPicture.transform.localScale = scale;
			var position = spMisPicture.transform.localPosition;
			position.y = 0;
			spMisPicture.transform.localPosition = position;
			id = spMisPicture.GetSpriteIdByName(spriteID) ; 
			// A missing sprite name gives -1; the old sprite is then kept and an error is logged.
			if(-1!=id) spMisPicture.spriteId = id;
			else Log.DebugError("** Sprite name is Null !!!");
		}
		
	}
	
	
	
	public virtual void setIsNew(bool isNew) {
		// Returns before touching misRef when aspNew is unset; otherwise it also writes the flag
		// back to the mission.
		if( null == aspNew ) return;
		aspNew.gameObject.SetActive(isNew);
		misRef.IsNew = isNew;
		if(true==isNew) 
			aspNew.Play();
		else
			aspNew.Stop();
	}
	
	public virtual void setCheckMark(bool isCheck) {
		if( null == objCheckMark) return;
		if(true==isCheck) {
			// The new flag is cleared first, so setIconByName then picks the small picture.
			setIsNew(false);
			setIconByName();
			AnimateCheckMark();
		}
		else objCheckMark.active = false;
	}
	
	
	public virtual void AnimateCheckMark() {
		objCheckMark.active = true;
		markSp = objCheckMark.GetComponent("tk2dBaseSprite") as tk2dBaseSprite;
		if(null!= markSp) {
			markSp.color = new Color(1,1,1,0);
			// The tween runs on objCheckMark but calls back on this object, so
			// UpdateCheckMarkAnimation here gets the 0 to 1 factor.
			iTween.ValueTo( objCheckMark, iTween.Hash("from",0, "to",1, "time",0.25f, "easeType","easeInCubic", "onupdate","UpdateCheckMarkAnimation", "onupdatetarget",this.gameObject, "oncomplete","CompleteCheckMarkAnimation", "oncompletetarget",this.gameObject));
		}
	}
	
	public virtual void UpdateCheckMarkAnimation(float factor) {
		// Example: factor 0.5 gives scale 1.5 and alpha 0.5; the mark ends opaque at scale 1.
		var  scale = 2 -  factor;
		objCheckMark.transform.localScale = new Vector3(scale,scale,scale);
		var color = markSp.color;
		color.a = factor;
		markSp.color = color;
	}
	
	public virtual void CompleteCheckMarkAnimation() {
		ShakeCell();
	}
	
	public virtual void ShakeCell() {
		shakePoint = this.transform.localPosition;
		iTween.ValueTo( this.gameObject, iTween.Hash("from",0, "to",10, "time",0.2f, "easeType","linear", "onupdate","UpdateShackCellAnimation", "onupdatetarget",this.gameObject, "oncomplete","CompleteShackCellAnimation", "oncompletetarget",this.gameObject));
		
	}
	
	public virtual void UpdateShackCellAnimation(float factor) {
		var x = (int) factor;
		// The 0 to 10 factor is truncated, and only even whole parts jitter. Example: 3.7
		// truncates to 3 and is skipped, while 4.2 moves the cell. Unity's int Random.Range
		// excludes its maximum, so each offset is -1 or 0.
		if( 0 != x % 2 ) return;
		this.transform.localPosition = new Vector3 ( shakePoint.x + UnityEngine.Random.Range(-1, 1) , shakePoint.y + UnityEngine.Random.Range(-1, 1), shakePoint.z );
	}
	
	public virtual void CompleteShackCellAnimation() {
		this.transform.localPosition = shakePoint;
		// Every registered container drops this mission, this bar included.
		MissionContainerManager.getInstance().RemoveMission(misRef);
		
	}
	
	public virtual void KickOut() {
		
		var delay = UnityEngine.Random.value;
		// Detached from the scroll so its layout no longer moves the cell; its world z is then
		// lowered by 10.
		this.transform.parent = null;
		var position = this.transform.position;
		position.z = this.transform.position.z - 10;
		this.transform.position = position;
		// Stops any tween still running on the cell before the fly-out starts.
		iTween.Stop ( this.gameObject );
		// The y target simplifies to orthographicSize. Example: size 5 gives y 5, the top edge of
		// an orthographic camera at y 0. x is fixed at 512, and both tweens start after 0.25 s and
		// run for 0.7 s.
		iTween.MoveTo( this.gameObject, iTween.Hash( "x", 512 , "y", Screen.height * (Camera.main.orthographicSize*2/Screen.height/2), "time",0.7f,  "delay",0.25f, "easeType","easeOutQuad", "oncomplete","CompleteKickOutAnimation"));
		iTween.ScaleBy( this.gameObject, iTween.Hash( "x",1.5f , "y",1.5f , "time",0.7f,  "delay",0.25f, "easeType","linear"));
	}
	
	/// <summary>
	/// Sets only the local x and keeps y and z.
	/// </summary>
	public virtual void XX(float x) {
		var position = this.transform.localPosition;
		position.x = x;
		this.transform.localPosition = position;
	}
	
	/// <summary>
	/// Sets only the local y and keeps x and z.
	/// </summary>
	public virtual void YY(float y) {
		var position = this.transform.localPosition;
		position.y = y;
		this.transform.localPosition = position;
	}
	
	public virtual void CompleteKickOutAnimation() {
		// The mission goes to the rewards dialog before the cell is destroyed.
		MissionRewardsDlg.getInstance().addMission(misRef);
		DestroyObject(this.gameObject);
	}

	
	public virtual void setIconByName() {
		// Needs misRef to be set. New missions use pictureID and others use miniPictureID[0];
		// scale x and y and position y are then reset to 1, 1 and 0.
		var IsNew = true;
		var spriteName = misRef.def.miniPictureID[0];
		var spriteID = 0;
		if(IsNew==misRef.IsNew) { spriteName = misRef.def.pictureID ; var y = 6; var newPosition = spMisPicture.transform.localPosition; newPosition.y = y; spMisPicture.transform.localPosition = newPosition; }
		spMisPicture.active = true;
		spMisPictureInit.active = false;
		var scale = spMisPicture.transform.localScale;
		scale.x = 1;
		spMisPicture.transform.localScale = scale;
		scale = spMisPicture.transform.localScale;
		scale.y = 1;
		spMisPicture.transform.localScale = scale;
		var position = spMisPicture.transform.localPosition;
		position.y = 0;
		spMisPicture.transform.localPosition = position;
		spriteID = spMisPicture.GetSpriteIdByName(spriteName) ; 
		if(-1!=spriteID) spMisPicture.spriteId = spriteID;
		else Log.DebugError("** Sprite name is Null !!!");
	}
	
	public virtual void onClick(bool isOnClick) {
		// A pressed cell is drawn at half brightness, a released one at full white.
		spMisPicture.color = true != isOnClick ? new Color(1f, 1f, 1f, 1f) : new Color(0.5f, 0.5f, 0.5f, 1f);
	}
	
	public virtual void onSelect(bool isSelect) {
		// Only true does anything: it clears the new flag and refreshes the icon.
		if(true==isSelect) {
			misRef.IsNew = false;
			setIsNew(false);
			setIconByName();
		}
	}
}
