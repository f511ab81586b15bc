/*
 * Drives the icon bubble shown above a map decoration. showBalloon stores a type string, hides
 * every child visual, then turns on the one for that type and sets the scale; onClicked branches
 * on the same stored type. For the acceleration type, a click hides the bubble, disables its
 * button and tweens a progress bar from 0 to 100 over 4 s, then makes the decoration active on
 * MapController and calls doHelp. Update destroys the balloon when away from home in a nation
 * where canSocial is false, and otherwise pulls it forward after a 3 s warm-up.
 */
using UnityEngine;

[System.Serializable]
public class HeadBalloon : MonoBehaviour {

	[HideInInspector]
	public MapDecor mapDecor = null;
	/// <summary>
	/// Counts down in Update; when it crosses zero the balloon moves to local z = -1, and this
	/// happens only once.
	/// </summary>
	private float wormupTime;
	
	//balloon type
	public GameObject idleAnim;
	public tk2dSprite idle;
	
	public GameObject buildingHammer;
	
	public GameObject buildingGear;	
	public GameObject productingAnim;
	
	public tk2dSprite resIcon;
	
	public SpriteText progresslabel;
	public tk2dSprite progressbar;
	public tk2dSprite progressborder;
	
	public GameObject balloon;
	public tk2dSprite accIcon;
	
	public tk2dSprite neutralIcon;
	private float startTime;
	
	private bool DEBUG = false;
	
	private string type;
	
	public HeadBalloon () {
		this.wormupTime = 3;
	}
	
	public virtual void Start () {
	}
	
	public virtual void Update () {
		if (!Game.instance.atHome() && !Game.instance.currentNation.canSocial()) Destroy(this.gameObject);
		else if (this.wormupTime > 0) {
			this.wormupTime -= Time.deltaTime;
			if (this.wormupTime <= 0) {
				Vector3 localPos = this.transform.localPosition;
				localPos.z = -1;
				this.transform.localPosition = localPos;
			}
		}
	}
	
	public virtual void showBalloon (string type, string orderObjectName) {
		this.type = type;
		// Every variant is hidden first so only the one picked below stays visible; an unknown
		// type string leaves all of them hidden.
		this.idleAnim.SetActiveRecursively(false);
		this.idle.gameObject.SetActiveRecursively(false);
		this.resIcon.gameObject.SetActiveRecursively(false);
		this.accIcon.gameObject.SetActiveRecursively(false);
		this.progressborder.gameObject.SetActiveRecursively(false);
		this.buildingHammer.SetActiveRecursively(false);
		this.buildingGear.SetActiveRecursively(false);
		this.productingAnim.SetActiveRecursively(false);
		this.neutralIcon.gameObject.SetActiveRecursively(false);
		MyMoveEffect mme = (MyMoveEffect)this.GetComponent("MyMoveEffect");
		// moveMode is set to 0 only for idle, building and producting; the other types keep
		// whatever mode MyMoveEffect already has.
		switch (type) {
			case "BALLOON_IDLE":
				this.idle.gameObject.SetActiveRecursively(true);
				mme.moveMode = 0;
				this.transform.localScale = new Vector3(0.7f, 0.7f, 1);
				break;
			case "BALLOON_RES":
			case "BALLOON_FU":
				this.resIcon.gameObject.SetActiveRecursively(true);
				// Picks the sprite by name, e.g. orderObjectName "res2" selects "headicon_res2".
				resIcon.spriteId = this.resIcon.GetSpriteIdByName("headicon_" + orderObjectName);
				this.transform.localScale = new Vector3(1, 1, 1);
				break;
			case "BALLOON_ACC":
				this.accIcon.gameObject.SetActiveRecursively(true);
				this.transform.localScale = new Vector3(1, 1, 1);
				break;
			case "BALLOON_NEUTRAL":
				this.neutralIcon.gameObject.SetActiveRecursively(true);
				this.transform.localScale = new Vector3(1, 1, 1);
				break;
			case "BALLOON_BUILDING":
				this.buildingHammer.SetActiveRecursively(true);
				mme.moveMode = 0;
				this.transform.localScale = new Vector3(1, 1, 1);
				break;
			case "BALLOON_PRODUCTING":
				this.buildingGear.SetActiveRecursively(true);
				mme.moveMode = 0;
				this.transform.localScale = new Vector3(1, 1, 1);
				break;
		}
	}
	
	public virtual void onClicked () {
		// Resource balloons vanish on click; FU, idle and building clicks do nothing, and types
		// without a case are ignored.
		switch (this.type) {
			case "BALLOON_NEUTRAL":
				MapController.instance.activeDecor = this.mapDecor;
				MapController.instance.doHelp();
				Destroy(this.gameObject);
				break;
			case "BALLOON_RES":
				Destroy(this.gameObject);
				break;
			case "BALLOON_FU":
			case "BALLOON_IDLE":
			case "BALLOON_BUILDING":
				break;
			case "BALLOON_ACC":
				this.progress();
			    break;
		}
	}
	
	private void progress() {
		
		MyMoveEffect mme = (MyMoveEffect)this.GetComponent("MyMoveEffect");
        mme.moveMode = 0;
        
		// Hides the balloon's own sprite and the acc icon by zeroing their alpha, and disables the
		// button so another click cannot start a second tween while the bar runs.
		tk2dSprite sprite = (tk2dSprite) this.GetComponent("tk2dSprite");
		Color spriteColor = sprite.color;
		spriteColor.a = 0;
		sprite.color = spriteColor;
		tk2dSprite temp = (tk2dSprite) this.accIcon;
		Color tempColor = temp.color;
		tempColor.a = 0;
		temp.color = tempColor;
		tk2dButton but = (tk2dButton)this.GetComponent("tk2dButton");
		but.setDisabled(true, false);
		this.progressborder.gameObject.SetActiveRecursively(true);

		iTween.ValueTo(this.gameObject, iTween.Hash("from", 0, "to", 100, "time", 4, "onupdate", "UpdatePercentage", "onComplete", "CompletePercentage"));
	}
	
	public virtual void UpdatePercentage(float value) {
		Vector3 barScale = progressbar.transform.localScale;
		// value runs from 0 to 100, so the bar's x scale runs from 0 to 1; e.g. 37.2 gives scale
		// 0.372 and the label "Accelerating(38%)".
		barScale.x = value / 100;
		progressbar.transform.localScale = barScale;
		progresslabel.Text = "Accelerating(" +	Mathf.Ceil(value) + "%)";
	}
	
	public virtual void CompletePercentage() {
		Log.Debug("Accelerate Over");
		if (!DEBUG) {
			MapController.instance.activeDecor = this.mapDecor;
			MapController.instance.doHelp();
		}
		Destroy(this.gameObject);
	}
}
