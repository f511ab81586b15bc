/*
 * Shows one shop entry from a DefBase and asks the player's basic info whether it is locked or
 * affordable. Setting baseDef redraws the cell at once, while setData only stores a BuildingDef,
 * so showBuildingCell has to be called after it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A shop cell (building, expansion or production order): name, picture, lock by player level,
/// and the cost checks the shop runs before buying.
/// </summary>
[System.Serializable]
public class BuildingCell : MonoBehaviour
{
	public SpriteText nameText;
	public tk2dSprite sprite;
	public GameObject lockIcon;
	public GameObject newEffect;
	public GameObject lights;
	public bool isLocked;
	private DefBase _baseDef;

	public DefBase baseDef
	{
		get { return _baseDef; }
		set { _baseDef = value; showBuildingCell(); }
	}

	public virtual void setData(BuildingDef def)
	{
		_baseDef = def;
	}

	public virtual void showBuildingCell()
	{
		if (_baseDef == null)
			return;
		// A building is locked by its first level's condition and a production order by its own;
		// any other definition has no condition and is never locked.
		CommonConditionDef cond = _baseDef is BuildingDef ? ((BuildingDef)_baseDef).levels[0].condition : _baseDef is ResOrderDef ? ((ResOrderDef)_baseDef).condition : null;
		isLocked = cond != null && !Game.instance.myNation.s_basicInfo.checkCondition(cond, new Hashtable());
		lockIcon.SetActive(isLocked);
		nameText.Text = _baseDef._name;
		// The picture is looked up by the definition's type id, so the sprite collection needs a
		// sprite with that exact name.
		sprite.spriteId = sprite.GetSpriteIdByName(_baseDef._typeId);
	}

	public virtual void rotateLight(float percent)
	{
		foreach (GameObject g in new GameObject[] { newEffect, lights })
			if (g != null)
				foreach (Transform t in g.transform)
				{
					tk2dBaseSprite s = (tk2dBaseSprite)t.GetComponent("tk2dBaseSprite");
					Color c = s.color;
					// Children named "cover" fade to half the given alpha: percent 0.8 gives cover
					// 0.4 and every other child 0.8.
					c.a = t.name == "cover" ? percent * 0.5f : percent;
					s.color = c;
				}
	}

	public virtual bool checkPopulation(CommonCostDef cost)
	{
		return Game.instance.myNation.s_basicInfo.checkPopulation(cost, new Hashtable());
	}

	public virtual bool checkCash(CommonCostDef cost)
	{
		return Game.instance.myNation.s_basicInfo.checkCash(cost, new Hashtable());
	}

	public virtual bool checkCost(CommonCostDef cost)
	{
		return Game.instance.myNation.s_basicInfo.checkCost(cost, new Hashtable());
	}
}
