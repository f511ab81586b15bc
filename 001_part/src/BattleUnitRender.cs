/*
 * Draws one battle unit and reacts to its animation events. Awake finds the tk2d sprite, hooks
 * frame events and attaches a collider, so it must run before init or playAnim. init adds an HP
 * bar whose pool is unit count × per-unit hp, and sync turns remaining hp back into lost and
 * current counts. playAnim picks clips and sounds by side and unit type. onSelected recolours
 * enemy HP-bar icons by category advantage.
 */
using UnityEngine;
using System;

[System.Serializable]
public class BattleUnitRender : MonoBehaviour
{
	
	/// <summary>
	/// This tint is applied to the sprite while one of the player's units is selected; deselecting
	/// restores white.
	/// </summary>
	[System.NonSerialized]
	private static Color SELECTED_TINT = new Color(0.6f, 0.6f, 1, 1);

	[HideInInspector]
	public FightUnit unit;

	[HideInInspector]
	public tk2dAnimatedSprite unitSprite;
	
	public BattleHpBar hpBar;
	
	public tk2dAnimatedSprite buff;

	/// <summary>
	/// Stores the clip that was playing before the last playAnim call, which restoreAnim plays
	/// again.
	/// </summary>
	public string prevAnimName;
	/// <summary>
	/// Effect sprites are indexed by a frame event's int value; slot 0 is also used for buff and
	/// hurt effects.
	/// </summary>
	public tk2dAnimatedSprite[] effs;

	public tk2dAnimatedSprite anim;
	/// <summary>
	/// Chooses both the hit sound in playAnim and the hurt effect suffix in onEffect.
	/// </summary>
	[HideInInspector]
	public string hurtType = BattleDamageData.DMG_TYPE_PIERCE;
	
	
	
	/// <summary>
	/// These hold the stacked unit count set in init and the pooled hp; sync derives the lost and
	/// current counts from hp.
	/// </summary>
	public int _fuTotalCount;
	public int _fuLossCount;
	public int _fuCurCount;
	public int _fuTotalHp;
	public int _fuCurHp;

	[System.NonSerialized]	public static BattleUnitRender instance;
	public static BattleUnitRender getInstance() {
		return instance;
	}

	public virtual void Awake()
	{
		// The sprite is looked up on the root first, then on a child named "anim". The loop does
		// not break, so the last matching child wins.
		unitSprite = (tk2dAnimatedSprite) GetComponent("tk2dAnimatedSprite");
		if (unitSprite == null)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform child = transform.GetChild(i);
				if (child.name == "anim")
					unitSprite = (tk2dAnimatedSprite) child.GetComponent("tk2dAnimatedSprite");
			}
		}
		// Without a sprite, no animation or tint can work, so setup stops here.
		if (unitSprite == null)
			throw new Exception("Battle unit prefab wrong");
		
		unitSprite.animationEventDelegate = AnimationEventDelegate;

		// The collider prefab comes from Resources and is parented with a fixed local scale and
		// offset.
		GameObject collider = (GameObject) Resources.Load("BattleUnitCollider");
		GameObject obj = (GameObject)GameObject.Instantiate(collider);
		obj.transform.parent = transform;
		obj.transform.localScale = new Vector3(2.7f, 3.0f, 1.0f);
		obj.transform.localPosition = new Vector3(-17.0f, 12.8f, -1.0f);

		initAnim ();

	}

	public virtual void Update()
	{
		
	}
	
	public virtual void init(FightUnit _unit, int count)
	{
		bool b_ok = true;
		unit = _unit;
		try
		{
			GameObject objBar = (GameObject) Resources.Load("BattleHPBar");
			GameObject obj = (GameObject)GameObject.Instantiate(objBar);
			hpBar = (BattleHpBar) obj.GetComponent("BattleHpBar");
			hpBar.transform.parent = transform;
			hpBar.transform.localScale = new Vector3(1.1f, 1.1f, 1);
			hpBar.transform.localPosition = new Vector3(0, 100, -1);
			
			// The icon name is, for example, "blue_" plus the category for the player and "red_"
			// plus the category for an enemy.
			string hptIcon = (!unit.isPlayer ? "red_" : "blue_") + unit.def.category;
			
			if (unit.isPlayer)
			{
				// The player's icon is mirrored horizontally by negating its x scale.
				float f = -hpBar.icon.transform.localScale.x;
				Vector3 v = hpBar.icon.transform.localScale;
				v.x = f;
				hpBar.icon.transform.localScale = v;
			}
			
			// The player's own non-assist unit takes its count from the selection UI. An assist
			// unit uses its level, with 1 when the level is 0. Enemies use the count argument. For
			// example, an assist unit at lv 3 with 100 hp gets 300 total hp.
			if(unit.isPlayer && !unit.isAssist)
				this._fuTotalCount = UnitSelectionUI.getInstance().getTotalCount();
			else if(unit.isPlayer && b_ok==unit.isAssist)
			{
				if(unit.lv==0)
					this._fuTotalCount = 1;
				else
					this._fuTotalCount = unit.lv;
			}
			else
				this._fuTotalCount = count;
			
			int fuTotalHp =this._fuTotalCount * unit.ability.hp;
			this._fuTotalHp = fuTotalHp;
			int fuCurHp = this._fuTotalCount * unit.ability.hp;
			this._fuCurHp = fuCurHp;
			hpBar.init(hptIcon, fuCurHp, fuTotalHp, unit, this._fuTotalCount);
		}
		catch( Exception ex )
		{
			
			
			// Any setup exception is only logged, so hpBar may be left unset; sync checks for
			// null.
			Log.DebugError( "=========="+ex );
		}
	}

	public virtual void initAnim()
	{
		// Returns early once anim is set, and otherwise takes the first child named "anim".
		if (null!=anim) return;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if ("anim" == child.name)
			{
				anim = (tk2dAnimatedSprite) child.GetComponent("tk2dAnimatedSprite");
				break;
			}
		}
	}

	public virtual void sync()
	{
		if (hpBar != null)
		{
			// Integer division truncates the loss. For example, with 300 total, 150 current and
			// 100 per unit, loss is 1 and current is 2. With 250 current, loss is 0.
			this._fuLossCount = (this._fuTotalHp - this._fuCurHp) / unit.ability.hp;
			this._fuCurCount = this._fuTotalCount - this._fuLossCount;
			hpBar.setCurrentHp(this._fuCurHp,this._fuCurCount);
		}
		if (unit.tmpHp <= 0)
			Log.Debug("bubble_red?");
		
		
	}
	
	public virtual void onSelected(bool f, BattleArmy army)
	{
		bool b_ok = true;
		string icon = null;
		
		if (f && unit.isPlayer)
		{
			Log.Debug("Show selected Effect");
			unitSprite.color = SELECTED_TINT;
			float diff = 0.0f; // 相对优势
			
			for (int i = 0; i < army.units.length; i++)
			{
				FightUnit u = (FightUnit) army.units[i];
				BattleUnitRender ur = BattleManager.findInstance().findUnitRenderWithData(u);
				// The selected unit's superiority is checked first, so if both units list each
				// other, the icon is green.
				if (checkIsSuperior(unit, u) == b_ok) //true, unit1 is superior
					diff = 1;
				else if (checkIsSuperior(u, unit) == b_ok) // unit2 is superior
					diff = -1;
				else
					diff = 0;
				
				if (diff == 1)
					icon = "green";
				else if (diff == -1)
					icon = "red";
				else
					icon = "red_" + u.def.category;
				
				ur.hpBar.changeIcon(icon);
			}
		}
		else
		{
			Log.Debug("Show selected Effect");
			// On deselect, or for a non-player unit, the tint is cleared and every enemy icon is
			// reset to its category.
			unitSprite.color = Color.white;
			for (int i = 0; i < army.units.length; i++)
			{
				FightUnit u = (FightUnit) army.units[i];
				BattleUnitRender ur = BattleManager.findInstance().findUnitRenderWithData(u);
				icon = "red_" + u.def.category;
				ur.hpBar.changeIcon(icon);
			}
		}

		Log.Debug("[UnitRender] unit on selected - " + f);
	}

	public virtual bool checkIsSuperior(FightUnit a, FightUnit b)
	{
		// a.def.superior lists the categories that a beats.
		for (int i = 0; i < a.def.superior.Length; i++)
		{
			if (b.def.category == a.def.superior[i]){
				return true;
			}
		}
		return false;

	}

	public virtual void playAnim(string anim)
	{
		// Hurt and dead play a sound and refresh the HP bar, then fall through to play the
		// matching clip.
		if (anim == "hurt")
		{
			if (hurtType == BattleDamageData.DMG_TYPE_PIERCE)
				SoundManager.getInstance().playEffect(SoundManager.Effects.BULLET_HIT);
			else if (hurtType == BattleDamageData.DMG_TYPE_EXPLODE)
				SoundManager.getInstance().playEffect(SoundManager.Effects.MISSILE_HIT);
			sync();
		}
		if (anim == "dead")
		{
			// Type ids 200 to 203, after removing "FU", use the big death sound.
			string typeID = unit.def.typeID.Replace("FU", string.Empty);
			if (typeID == "200"||
			    typeID == "201"||
			    typeID == "202"||
			    typeID == "203")
				SoundManager.getInstance().playEffect(SoundManager.Effects.BIG_DEAD);
			else
				SoundManager.getInstance().playEffect(SoundManager.Effects.SMALL_DEAD);
			sync();
		}
		if (anim == "buff")
		{
			// Buff plays on effect slot 0 and returns without touching the main clip or
			// prevAnimName.
			effs[0].Play(anim);
			return ;
		}
		
		if ("attack" == anim )
		{
			if( unit.def.attackType == "P")
				SoundManager.getInstance().playEffect(SoundManager.Effects.BULLET_F);
			else if( unit.def.attackType == "E" )
				SoundManager.getInstance().playEffect(SoundManager.Effects.MISSILE_F);
		}
		
		// The suffix is "1" for the player and "2" for an enemy, e.g. "attack1". If no clip
		// matches, the sprite stays stopped.
		string anim_name = anim + (!unit.isPlayer ? "2" : "1");
		
		// The current clip is recorded before stopping so restoreAnim can return to it.
		prevAnimName = unitSprite.anim.clips[unitSprite.clipId].name;
		unitSprite.Stop();
		int i = unitSprite.anim.GetClipIdByName(anim_name);
		if (-1 != i)
			unitSprite.Play(anim_name);
		
		
	}

	public virtual void restoreAnim()
	{
		Log.Debug("[BattleUnitRender] restore Anim: " + prevAnimName);
		unitSprite.Play(prevAnimName);
	}

	public virtual void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// The frame's eventInt chooses the effect slot, and eventInfo names the effect.
		onEffect(clip.name, frame.eventInt, frame.eventInfo);
	}

	public virtual void onEffect(string name, int idx, string info)
	{
		int index = idx;
		string anim = info;
		
		// A hurt event becomes, e.g., "hurtPierce2" on slot 0; other damage types play no effect.
		if (info == "hurt")
		{
			if (hurtType == BattleDamageData.DMG_TYPE_PIERCE)
				anim += "Pierce";
			else if (hurtType == BattleDamageData.DMG_TYPE_EXPLODE)
				anim += "Explode";
			else
				return ;
			
			anim += (!unit.isPlayer ? "2" : "1");
			
			index = 0;
		}
		
		effs[index].Play(anim);
	}
}
