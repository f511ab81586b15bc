/*
 * Fills one list cell for a FightUnit: count, head icon, name, HP, level, category and superior
 * sprites, exploit bar and owner avatar. init stores the unit as the upper bound for the count,
 * then fills the shared labels through initCommonUI. showCellInOrders refreshes the exploit bar
 * and the same shared labels. Most optional labels are null-checked, but sp, nameText, superiorObj
 * and exploitSprite are used without a check.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class FightUnitCell : MonoBehaviour
{
	[NonSerialized]
	public static int FU_MAX_COUNT = 10;

	public int count;

	public SpriteText countT;

	public tk2dSprite sp;

	public SpriteText nameText;

	public SpriteText hpText;

	public SpriteText valueText;

	public SpriteText lvText;

	public tk2dSprite selfTypeSprite;

	public GameObject superiorObj;

	public tk2dSlicedSprite exploitSprite;

	public tk2dSprite hpBg;

	public SpriteText getUnitPvpText;

	public FightUnit originalFightUnit;

	public tk2dSprite friendAvater;

	public SpriteText friendText;

	private int maxCount;

	private int curCount;

	public virtual void addFuCount(int fuCount)
	{
		this.setCount(count + fuCount);
	}

	public virtual void subFuCount(int fuCount)
	{
		this.setCount(count - fuCount);
	}

	/// <summary>
	/// Only an upper bound is checked: a value above the unit's original count is ignored and count
	/// stays as it was. Example: with original 5 and count 4, addFuCount(2) asks for 6 and is
	/// dropped.
	/// </summary>
	public virtual void setCount(int count)
	{
		if (count <= originalFightUnit.count)
		{
			this.count = count;
			if (null != countT)
			{
				countT.Text = this.count.ToString();
			}
		}
	}

	/// <summary>
	/// originalFightUnit is set first because setCount compares against it. If no FightUnits prefab
	/// exists for the type, the head icon is dimmed to 40 percent alpha.
	/// </summary>
	public virtual void init(FightUnit fightUnit)
	{
		originalFightUnit = fightUnit;
		setCount(fightUnit.count);
		if ((UnityEngine.Object)valueText != (UnityEngine.Object)null)
		{
			valueText.Text = fightUnit.ability.hp.ToString();
		}
		initCommonUI(fightUnit);
		nameText.Text = fightUnit.def._name;
		sp.spriteId = sp.GetSpriteIdByName(RuntimeServices.op_Addition("headicon_", fightUnit.s_typeID));
		string text = RuntimeServices.op_Addition("FightUnits/pref_", fightUnit.s_typeID);
		UnityEngine.Object @object = (UnityEngine.Object)Resources.Load(text);
		GameObject gameObject = (GameObject)@object;
		if (null == gameObject)
		{
			Color color = sp.color;
			color.a = 0.4f;
			sp.color = color;
		}
		initFuOwner(fightUnit.owner);
	}

	public virtual void initFuOwner(Player owner)
	{
		if (!RuntimeServices.EqualityOperator(null, owner))
		{
			if (null != friendAvater)
			{
				Log.Debug(RuntimeServices.op_Addition("avatar_", owner.avatarId));
				// Avatar ids outside 100 to 113 are replaced by 100 on the owner object itself, so
				// later readers of owner.avatarId see the change.
				if (owner.avatarId < 100 || owner.avatarId > 113)
				{
					owner.avatarId = 100;
				}
				friendAvater.spriteId = friendAvater.GetSpriteIdByName(RuntimeServices.op_Addition("avatar_", owner.avatarId));
			}
			if (null != friendText)
			{
				friendText.text = owner._name;
			}
		}
	}

	public virtual void initCommonUI(FightUnit fightUnit)
	{
		if ((UnityEngine.Object)hpText != (UnityEngine.Object)null)
		{
			hpText.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(Localization.instance.Get("HP"), " "), fightUnit.ability.hp.ToString());
		}
		if ((UnityEngine.Object)lvText != (UnityEngine.Object)null)
		{
			lvText.Text = fightUnit.lv.ToString();
		}
		if ((UnityEngine.Object)selfTypeSprite != (UnityEngine.Object)null)
		{
			selfTypeSprite.spriteId = selfTypeSprite.GetSpriteIdByName(RuntimeServices.op_Addition("blue_", fightUnit.def.category));
		}
		int num = default(int);
		// Copies def.superior entries 0 to 2 into the first three children of superiorObj, so both
		// need at least three entries.
		for (num = 0; num < 3; num++)
		{
			tk2dSprite tK2dSprite = (tk2dSprite)superiorObj.transform.GetChild(num).GetComponent("tk2dSprite");
			tK2dSprite.spriteId = tK2dSprite.GetSpriteIdByName(RuntimeServices.op_Addition("red_", fightUnit.def.superior[num]));
		}
		int num2 = default(int);
		Vector3 localPosition = default(Vector3);
		if (null != getUnitPvpText)
		{
			// Units gained through PVP show the label moved to local y -56; for all others the
			// label is hidden.
			if ("PVP" == fightUnit.def.condition.questItem)
			{
				num2 = -56;
				localPosition = getUnitPvpText.gameObject.transform.localPosition;
				localPosition.y = num2;
				getUnitPvpText.gameObject.transform.localPosition = localPosition;
			}
			else
			{
				getUnitPvpText.active = false;
			}
		}
	}

	/// <summary>
	/// Sets the bar width to 12 plus val1/val2 of 128 units; for example, 5 of 10 gives 12 + 64 =
	/// 76. A zero val1 hides the bar instead.
	/// </summary>
	public virtual void showExploit(int val1, int val2)
	{
		if ((UnityEngine.Object)valueText != (UnityEngine.Object)null)
		{
			valueText.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(val1.ToString(), "/"), val2.ToString());
		}
		if (val1 == 0)
		{
			exploitSprite.active = false;
		}
		else
		{
			exploitSprite.dimensions = new Vector2(12 + val1 * 128f / val2, 20);
		}
	}

	public virtual void showCellInOrders(FightUnit fu)
	{
		Log.Debug(RuntimeServices.op_Addition("exploit battle end ", fu.isClassLevelMax()));
		// At max class level both values are the current exploit, so the bar is drawn full.
		if (fu.isClassLevelMax())
		{
			showExploit(fu.exploit, fu.exploit);
		}
		else
		{
			showExploit(fu.exploit, fu.getNextLvExploit());
		}
		initCommonUI(fu);
	}

	public virtual int getCurCount()
	{
		return count;
	}

	public virtual void Main()
	{
	}
}
