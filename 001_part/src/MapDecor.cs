/*
 * Drives the on-map view of a model object: each FixedUpdate asks the model to update, mirrors the
 * root, balloon and label to match the model's flip, and reacts when a Building's state changes by
 * toggling child product effects and spawning a head balloon through showHead. While a building is
 * constructing, it swaps its effect target sprite to a per-step construction frame, then restores
 * the normal sprite, offset and children once construction ends. startEffect and stopEffect apply
 * highlight tints, borders and an optional text label, and tintAll pushes a colour through all
 * child sprites. The balloon and label persist in fields and are destroyed when replaced or when
 * effects stop.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MapDecor : MonoBehaviour
{
	public Vector2 anchorTileCord;
	/// <summary>
	/// Its x and y are compared to 2 and 3 and written as digits into construction sprite names;
	/// together with anchorTileCord it is passed to the occupied-area check.
	/// </summary>
	public Vector2 placeHolding;
	public int mapLayer;
	public DecorModelBase model;
	public bool isSettled = true;

	private bool isConstructing;
	/// <summary>
	/// Starts at -1 so the first construction step read from the building always counts as a change
	/// and sets the frame.
	/// </summary>
	private int constructingStep = -1;
	private int normalSpriteId = -1;
	/// <summary>
	/// Local position of the effect target before construction moved it; restored when construction
	/// ends.
	/// </summary>
	private Vector3 normalOffset;

	public SpriteText effectLabel;
	[System.Serializable]
	public enum DECOR_EFFECT: int
	{
		NONE = 0,
		YELLO_BORDER = 1,
		BLUE_BORDER = 2,
		RED_BORDER = 3,
		SELECTED = 4,
		SELECTED_CONFLICT = 5,
		ATTACTED = 6,
		DEFENDED = 7,
		ADDITION = 8,
	}

	private OccupyBonusLabel occupyBonusLabel;

	public bool isKeepLocalScale = true;
	private DECOR_EFFECT currentEffect = DECOR_EFFECT.NONE;

	[HideInInspector]
	public GameObject balloon;

	private GameObject mylabel;

	public tk2dAnimatedSprite anim;

	public virtual void Awake()
	{
		// An out-of-range state never equals a real building state, so the first FixedUpdate
		// always runs the balloon switch.
		currentBalloonState = (Building.STATE)(-1);
	}

	public virtual void Start()
	{
		// The default grey tint is applied only when no effect was started before Start ran, so an
		// early highlight is not overwritten.
		if (this.currentEffect == DECOR_EFFECT.NONE)
			tintAll(this.gameObject, new Color(0.5f, 0.5f, 0.55f, 0.5f));

		MyEffect myEffect = this.gameObject.GetComponent("MyEffect") as MyEffect;
		// The effect target gets a BoxCollider only if it has no collider of any kind.
		if (null != myEffect && null != myEffect.EffectTarget && null == myEffect.EffectTarget.gameObject.GetComponent<Collider>())
			myEffect.EffectTarget.gameObject.AddComponent<BoxCollider>(); 

		if(null != model && model is Building)
		{
			Building building = (Building)model;
			// Only this building type listens for the notification that resets the balloon state.
			if("GB10" == building.s_typeID)
				NotificationCenter.DefaultCenter.AddObserver(this, "FinishInitNeutralState");
		}
		StartCoroutine("InitAnim");
	}

	public virtual IEnumerator InitAnim()
	{
		yield return new WaitForSeconds(0.05f);  
		
		if(null != model && model is FightUnit)
		{
			FightUnit fu = (FightUnit)model;
			// The id after its first two characters must be digits or int.Parse throws; a
			// remainder of "201" gives 201, which stops the animation and starts the periodic
			// replay, while 150 or 250 only stops it and 99 or less leaves it running.
			string tmpStr = fu.s_typeID.Substring(2);
			int share = int.Parse(tmpStr);
			if(share > 99)
			{
				if(share <= 199)
				{
					if(anim != null)
						anim.Stop();
				}
				else if(share <= 203)
				{
					if(anim != null)
					{
						anim.Stop();
						StartCoroutine("pauseAndResume");
					}
				}
				else if(share <= 299)
				{
					if(anim != null)
						anim.Stop();
				}
			}
		}
	}

	public virtual IEnumerator pauseAndResume()
	{
		while(true)
		{
			// Random.Range with integers returns 4 or 5, so the animation replays every 4 or 5
			// seconds until the coroutine ends with the object.
			yield return new WaitForSeconds(Random.Range(4,6));
			anim.Play();
		}
	}

	public virtual void FinishInitNeutralState()
	{
		// Forcing the out-of-range state makes the next FixedUpdate redo the balloon choice for
		// the current state.
		currentBalloonState = (Building.STATE)(-1);
	}

	void enableProductEffects(bool enable)
	{
		// Only children whose names start with "Product_" are touched; disabling stops them and
		// then darkens them.
		Component[] myEffects = null; myEffects = GetComponentsInChildren(typeof(MyEffect));
		foreach (MyEffect mye in myEffects)
		{
			if (mye.gameObject.name.StartsWith("Product_"))
			{
				if (enable) {
					mye.showDark(false);
					mye.startEffects();
				}
				else {
					mye.stopEffects();
					mye.showDark(true);
				}
			}
		}

		// Inactive sprites are included so that disabled product animations can be found and
		// switched back on.
		Component[] anis = null; anis = GetComponentsInChildren(typeof(tk2dAnimatedSprite), true);
		foreach (tk2dAnimatedSprite tas in anis)
		{
			if (tas.gameObject.name.StartsWith("Product_"))
			{
				if (enable) {
					tas.gameObject.active = true;  
					tas.Play();
				}
				else {
					tas.Stop();
					tas.gameObject.active = false;  
				}
			}
		}
	}

	public virtual void FixedUpdate()
	{
		bool true_ = true;
		if (null != model)
		{
			model.updateStates();

			// The root x scale is negative exactly when s_flip is 1; its magnitude is kept.
			float tmpFlip = Mathf.Abs(this.transform.localScale.x);
			tmpFlip = (model.s_flip == 1 ? -tmpFlip : tmpFlip);
			if (this.transform.localScale.x != tmpFlip)
			{
				Vector3 tmpVec3 = this.transform.localScale;
				tmpVec3.x = tmpFlip;
				this.transform.localScale = tmpVec3;
			}
			if (null != balloon)
			{
				float balloonFlip = Mathf.Abs(balloon.transform.localScale.x);
				// Balloon and label are children of this transform; when s_flip is 1 both they and
				// the root are negative, so their net horizontal scale stays positive.
				balloonFlip = (model.s_flip != 0 ? -balloonFlip : balloonFlip);
				if (balloon.transform.localScale.x != balloonFlip)
				{
					Vector3 tmpVec3 = balloon.transform.localScale;
					tmpVec3.x = balloonFlip;
					balloon.transform.localScale = tmpVec3;
				}
			}
			if (null != mylabel)
			{
				float labelFlip = Mathf.Abs(mylabel.transform.localScale.x);
				labelFlip = (model.s_flip != 0 ? -labelFlip : labelFlip);
				if (mylabel.transform.localScale.x != labelFlip)
				{
					Vector3 tmpVec3 = mylabel.transform.localScale;
					tmpVec3.x = labelFlip;
					mylabel.transform.localScale = tmpVec3;
				}
			}
			if (model is Building)
			{
				Building building = (Building)model;
				// Runs only on a state change; a balloon left from the COMPLETED state survives
				// the change, any other is destroyed before a new one may be created.
				if (currentBalloonState != building.state)
				{
					if (null != balloon && currentBalloonState != Building.STATE.COMPLETED)
						Object.Destroy(balloon);
					switch(building.state)
					{
					case Building.STATE.CONSTRUCTING:
						this.enableProductEffects(false);
						// At home the building balloon is shown; elsewhere only when the nation
						// allows social actions and this building's order qualifies.
						if (Game.instance.atHome())
							this.showHead("BALLOON_BUILDING");
						else if(Game.instance.currentNation.canSocial() && SocialLocalDataManager.instance.checkBuildingOrderCanSocial(building))
							this.showHead("BALLOON_ACC");
						break;
					case Building.STATE.COMPLETE:
						this.enableProductEffects(false);
						break;
					case Building.STATE.PRODUCTING:
						this.enableProductEffects(true);
						if(Game.instance.atHome())
						{
							// Production balloons appear only on objects whose names start with RB
							// or MB.
							if(this.gameObject.name.StartsWith("RB") || this.gameObject.name.StartsWith("MB"))
								this.showHead("BALLOON_PRODUCTING");
						}
						else if(Game.instance.currentNation.canSocial() && SocialLocalDataManager.instance.checkBuildingOrderCanSocial(building))
							this.showHead("BALLOON_ACC");
						break;
					case Building.STATE.COMPLETED:
						// The order id prefix picks the balloon: FU ids show BALLOON_FU at home
						// only and advance tutorial steps, RO or GO ids show BALLOON_RES at home
						// or on a social-enabled visit.
						string orderId = building.s_productionState.getOrderID();
						if(orderId.StartsWith("FU")) {
							if(Game.instance.atHome())
							{
								if(TotrialCenter.instance)
								{
									TotrialCenter.instance.goToStep7();
									TotrialCenter.instance.goToStep28();
								}
								this.showHead("BALLOON_FU");
							}
						}
						else if(orderId.StartsWith("RO") || orderId.StartsWith("GO")) {
							if(Game.instance.atHome())
								this.showHead("BALLOON_RES");
							else if(Game.instance.currentNation.canSocial() && SocialLocalDataManager.instance.checkBuildingOrderCanSocial(building))
								this.showHead("BALLOON_RES");
						}
						this.enableProductEffects(false);
						break;
					case Building.STATE.REMOVED:
						this.enableProductEffects(false);
						if (null != balloon)
							Object.Destroy(balloon);
						break;
					case Building.STATE.NEUTRAL:
						this.enableProductEffects(false);
						if(Game.instance.atHome())
						{
						}
						else if(Game.instance.currentNation.canSocial() && Game.instance.currentNation.s_owner.isNeutral)
							this.showHead("BALLOON_NEUTRAL");
						break;
					case Building.STATE.BUILD_READY:
						this.enableProductEffects(false);
						// Hides the balloon only at home when the first level lists a non-empty
						// first order id.
						if(Game.instance.atHome() && null != building.def.levels[0].orderIDs && building.def.levels[0].orderIDs.Length > 0 && string.Empty != building.def.levels[0].orderIDs[0])
							this.showBalloon(false);
						break;
					}
					// Recorded after the switch so the next frame compares against this state.
					currentBalloonState = building.state;
				}

				MyEffect myEffect = null;
				if (Building.STATE.CONSTRUCTING == building.state)
				{
					int constructingStep = building.s_buildState.ConstructingStep;
					// The sprite is swapped only when the construction step changes.
					if (constructingStep != this.constructingStep)
					{
						this.constructingStep = constructingStep;

						myEffect = (MyEffect)this.gameObject.GetComponent("MyEffect");					
						// Non-square footprints share the "23" frames; a square one with x 2 and y
						// 2 gives "22", so step 3 loads "Constructing22_3".
						string tmpStr = (placeHolding.x != placeHolding.y) ? "23" : (placeHolding.x.ToString() + placeHolding.y.ToString());
						int tmpSpriteId = myEffect.EffectTarget.GetSpriteIdByName("Constructing" + tmpStr + "_" + constructingStep);	
						
						myEffect.EffectTarget.spriteId = tmpSpriteId;  
						// First construction frame: all children of the target are hidden except
						// the target itself, its offset is saved, and it moves to a fixed position
						// chosen by footprint and flip.
						if (!isConstructing)
						{
							isConstructing = true;
							myEffect.EffectTarget.gameObject.SetActiveRecursively(false);
							myEffect.EffectTarget.gameObject.active = true;
							
							normalOffset = myEffect.EffectTarget.transform.localPosition;
							myEffect.EffectTarget.transform.localPosition = ("22" == tmpStr ? new Vector2(0, 49) : ("33" == tmpStr ? new Vector2(-1, 64) :
							 ((2 == placeHolding.x && model.s_flip == 0) || (3 == placeHolding.x && model.s_flip == 1) ? new Vector2(16, 53) : new Vector2(-16, 53))));
							flipTarget(myEffect.EffectTarget);

							if (!Game.instance.currentNation.isInOccupied(anchorTileCord, placeHolding))
								tintAll(this.gameObject, new Color(0.5f, 0.5f, 0.55f, 0.5f));
						}
					}
				}
				else if (true_ == isConstructing)
				{
					// Construction just ended: restore the saved offset, reactivate all children
					// and load the normal sprite.
					myEffect = (MyEffect)this.gameObject.GetComponent("MyEffect");
					myEffect.EffectTarget.transform.localPosition = normalOffset;
					isConstructing = false;
					myEffect.EffectTarget.gameObject.SetActiveRecursively(true);
					string str = building.s_typeID;
					// For RB and GB types the level is appended, so a type at level 3 uses its id
					// plus "_3".
					if(building.s_typeID.StartsWith("RB") || building.s_typeID.StartsWith("GB"))
						str += "_" + building.s_lv;
					myEffect.EffectTarget.spriteId = myEffect.EffectTarget.GetSpriteIdByName(str);
					flipTarget(myEffect.EffectTarget);

					// Outside the occupied area the default tint is reapplied after the sprite
					// swap.
					if (!Game.instance.currentNation.isInOccupied(anchorTileCord, placeHolding))
						tintAll(this.gameObject, new Color(0.5f, 0.5f, 0.55f, 0.5f));
				}
			}
		} 	
    }

	void flipTarget(tk2dSprite obj)
	{
		// Only non-square footprints are mirrored, when x is 2 with s_flip 1 or x is 3 with s_flip
		// 0; square ones never are.
		if(placeHolding.x != placeHolding.y && ((2 == placeHolding.x && model.s_flip == 1) || 
		  (3 == placeHolding.x && model.s_flip == 0)))
			obj.FlipX();	
	}
	
	public override string ToString()
	{
		return gameObject.name;
	}
	
	public virtual void startEffect(DECOR_EFFECT type)
	{
		// Clears the previous effect first so effects do not stack; stopEffect skips this inside
		// the occupied area.
		stopEffect();
		this.currentEffect = type;

		MyEffect myEffect = (MyEffect)this.gameObject.GetComponent("MyEffect");

			Transform tmpTf = this.gameObject.transform.GetChild(0);
			tk2dSprite tmptk2dSprite = null;
			if (null != tmpTf)
				tmptk2dSprite = (tk2dSprite)tmpTf.GetComponent("tk2dSprite");
			switch (type)
			{
				case DECOR_EFFECT.YELLO_BORDER:
					myEffect.isBodyFlash = false;
					myEffect.isBorderShown = true;
					myEffect.isBorderFlash = false;
					myEffect.borderColor0 = new Color(1.0f, 1.0f, 0.0f, 1.0f);
					myEffect.startEffects();
					break;
				case DECOR_EFFECT.BLUE_BORDER:
					myEffect.isBodyFlash = false;
					myEffect.isBorderShown = true;
					myEffect.isBorderFlash = false;
					myEffect.borderColor0 = new Color(0.0f, 0.0f, 1.0f, 1.0f);
					myEffect.startEffects();
				break;
			case DECOR_EFFECT.RED_BORDER:
				myEffect.isBodyFlash = false;
				myEffect.isBorderShown = true;
				myEffect.isBorderFlash = false;
				myEffect.borderColor0 = new Color(1.0f, 0.0f, 0.0f, 1.0f);
				myEffect.startEffects();
				myEffect.startEffects();
				break;
			case DECOR_EFFECT.SELECTED:
				// Tint-only effects; SELECTED_CONFLICT and ATTACTED use the same red tint.
				tintAll(this.gameObject, new Color(0.19f, 0.67f, 0.2f, 0.7f));
				break;
			case DECOR_EFFECT.SELECTED_CONFLICT:
				tintAll(this.gameObject, new Color(1.0f, 0.25f, 0.25f, 0.7f));
				break;
			case DECOR_EFFECT.ATTACTED:
				tintAll(this.gameObject, new Color(1.0f, 0.25f, 0.25f, 0.7f));
				break;
			case DECOR_EFFECT.DEFENDED:
				tintAll(this.gameObject, new Color(0.0f, 0.97f, 1.0f, 0.5f));
				// The label is created on demand from the EffectLabel resource, parented 50 units
				// above the decor, and reused while effectLabel is set.
				if (null == this.effectLabel)
				{
					GameObject labelElement = (GameObject)Resources.Load("EffectLabel");
					this.mylabel = (GameObject)Object.Instantiate(labelElement, new Vector3(0, 0, 1000), Quaternion.identity);
					this.mylabel.transform.parent = this.transform;
					this.mylabel.transform.localPosition = new Vector3(0, 50, -0.5f);
					this.effectLabel = (SpriteText)this.mylabel.GetComponent("SpriteText");
				}
				this.effectLabel.color = new Color(1f, 1f, 1f, 0.8f);
				break;
			case DECOR_EFFECT.ADDITION:
				tintAll(this.gameObject, new Color(0.22f, 0.17f, 0.56f, 0.5f));
				if (null == this.effectLabel)
				{
					GameObject labelElement = (GameObject)Resources.Load("EffectLabel");
					this.mylabel = (GameObject)Object.Instantiate(labelElement, new Vector3(0, 0, -0.01f), Quaternion.identity);
					this.mylabel.transform.parent = this.transform;
					this.mylabel.transform.localPosition = new Vector3(0, 50, -0.5f);
					this.effectLabel = (SpriteText)this.mylabel.GetComponent("SpriteText");
				}
				this.effectLabel.color = new Color(1f, 1f, 1f, 0.8f);
				break;
			default:
				break;
			}
	}

	public virtual void setEffectText(string s)
	{
		if (null != this.effectLabel)
			this.effectLabel.text = s;
	}

	public virtual void stopEffect()
	{
		// Inside the occupied area the current effect, tint and label are left untouched.
		if (Game.instance.currentNation.isInOccupied(anchorTileCord, placeHolding))
			return;

		this.currentEffect = DECOR_EFFECT.NONE;
		if (null == this.gameObject)
			return;
		MyEffect myEffect = (MyEffect)this.gameObject.GetComponent("MyEffect");
		if ((bool)myEffect)
			myEffect.stopEffects();
		
		tintAll(this.gameObject, new Color(0.5f, 0.5f, 0.55f, 0.5f));

		if (null != this.effectLabel)
		{
			// The label object is destroyed and the field cleared so the next DEFENDED or ADDITION
			// effect creates a new one.
			Object.Destroy(this.effectLabel.gameObject);
			this.effectLabel = null;
		}
		
	}

	private void tintAll(GameObject thisGo, Color color)
	{
		// Walks every descendant depth-first.
		for (int i = 0; i < thisGo.transform.childCount; ++i)
		{
			GameObject go = thisGo.transform.GetChild(i).gameObject;
			if(null != go)
			{
				tk2dSprite temp0 = (tk2dSprite)go.GetComponent("tk2dSprite");
				if (null != temp0)
					temp0.GetComponent<Renderer>().material.SetColor("_TintColor", color);
				
				tk2dAnimatedSprite temp1 = (tk2dAnimatedSprite)go.GetComponent("tk2dAnimatedSprite");
				if(null != temp1)
					temp1.color = color * 2;
			}
			
			if (null != go)
				this.tintAll(go, color);
		}
	}
	
	public virtual void showOccupyBonus(bool isShow)
	{
		if (isShow) {
			// An existing label is reused with its colour reset; a new one is made only for
			// buildings, from the level's occupy bonus.
			if (occupyBonusLabel)
				occupyBonusLabel.resetColor();
			else if(model is Building) {
				Building building = (Building)model;
				occupyBonusLabel = OccupyBonusLabel.show(building.level.occupyBonus, gameObject.transform);
			}
		}
		else if(occupyBonusLabel) {
			Destroy(occupyBonusLabel.gameObject);
			occupyBonusLabel = null;
		}
	}

	public virtual void showHead(string type)
	{
		// model must be a Building or the cast throws. A new balloon is instantiated on every
		// call; FixedUpdate destroys the previous one before calling here.
		Building b = (Building)model;
		GameObject balloon = null;
		balloon = (GameObject)Resources.Load("headicon/HeadBalloon");
		this.balloon = Object.Instantiate(balloon) as GameObject;
		this.balloon.transform.parent = this.transform;	
		this.balloon.transform.localPosition = new Vector3(0, 150, 0);
		this.balloon.transform.localScale = new Vector3(1, 1, 1);
		HeadBalloon tmpHB = (HeadBalloon)this.balloon.GetComponent("HeadBalloon");
		tmpHB.mapDecor = this;
		string tmpOrderType = null;
		// Only resource and unit balloons pass an order type; other types pass null.
		if(type == "BALLOON_RES")
			tmpOrderType = b.s_productionState.getResOrderType();
		else if(type == "BALLOON_FU")
			tmpOrderType = b.s_productionState.getFUOrderType();
		tmpHB.showBalloon(type, tmpOrderType);

		// Inside the occupied area the decor is marked with the ATTACTED effect instead of the
		// default tint.
		if (!Game.instance.currentNation.isInOccupied(anchorTileCord, placeHolding))
			tintAll(this.gameObject, new Color(0.5f, 0.5f, 0.55f, 0.5f));
		else
			startEffect(DECOR_EFFECT.ATTACTED);
	}
	
	public override int GetHashCode()
	{
		// The hash follows Unity's per-object instance ID.
		return GetInstanceID();
	}
	
	public virtual void showBalloon(bool isShow)
	{
		if(null == this.balloon)
			return;
		// Hiding moves the balloon to z 10000 instead of deactivating it; showing puts it back at
		// z 0.
		if(isShow)
		{
			int tmpInt = 0;
			Vector3 tmpVec3 = this.balloon.transform.localPosition;
			tmpVec3.z = tmpInt;
			this.balloon.transform.localPosition = tmpVec3;
		}
		else
		{
			int tmpInt = 10000;
			Vector3 tmpVec3 = this.balloon.transform.localPosition;
			tmpVec3.z = tmpInt;
			this.balloon.transform.localPosition = tmpVec3;
		}
	}

	/// <summary>
	/// Last building state the balloon was set up for; -1 means none yet.
	/// </summary>
	private Building.STATE currentBalloonState;
}
