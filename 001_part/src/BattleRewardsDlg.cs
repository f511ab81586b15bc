/*
 * Shows the rewards dialog after a battle and credits those rewards to the player's nation. A
 * setData overload must run first: one copies a battle bonus (resources plus items), and the other
 * takes a ready bonus and, for a miners encounter, draws random fight-unit rewards.
 * showCommonBonus then fills the resource labels and clones one cell per item or unit. It also
 * lays the cells out and calls addBonusToBasicInfo, which records the level before crediting.
 * onOkBtn compares that recorded level with the new one to choose between the level-up dialog and
 * the Home scene.
 */
using System;

using UnityEngine;

using Boo.Lang;

using Boo.Lang.Runtime;





[Serializable]
public class BattleRewardsDlg : MonoBehaviour
{
	public GameObject coinObj;

	public GameObject res0Obj;

	public GameObject res1Obj;

	public GameObject res2Obj;

	public GameObject res3Obj;

	public GameObject rewardsObj;

	public GameObject voucherObj;

	public GameObject onionObj;

	public GameObject neuObj;

	public tk2dSprite fuSp;

	public GameObject xpObj;

	public GameObject tipText;

	private BattleBonusDef thisBonus;

	private CommonBonusDef comBonus;

	private bool checkBonus;

	private BasicBonusDef basicBonus = new BasicBonusDef();

	private UnityScript.Lang.Array bonusItems = new UnityScript.Lang.Array();

	private UnityScript.Lang.Array bonusFu = new UnityScript.Lang.Array();

	[NonSerialized]
	private static UnityScript.Lang.Array posArr1 = new UnityScript.Lang.Array(new object[4]
	{
		new Vector3(460f, 405f, -0.9f),
		new Vector3(645f, 405f, -0.9f),
		new Vector3(460f, 327f, -0.9f),
		new Vector3(645f, 327f, -0.9f)
	});

	private int oldLv;

	private int newLv;

	public virtual void Start()
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.Dlg);
	}

	public virtual void showCommonBonus()
	{
		// Coin is always shown as given; each other value that is zero gets a faded icon and the
		// text "+0".
		setObjText(coinObj, "+" + basicBonus.coin);
		if (basicBonus.xp != 0)
		{
			setObjText(xpObj, "+" + basicBonus.xp);
		}
		else
		{
			fadeResource(xpObj, true);
			setObjText(xpObj, "+0");
		}
		if (basicBonus.res0 != 0)
		{
			setObjText(res0Obj, "+" + basicBonus.res0);
		}
		else
		{
			fadeResource(res0Obj, true);
			setObjText(res0Obj, "+0");
		}
		if (basicBonus.res1 != 0)
		{
			setObjText(res1Obj, "+" + basicBonus.res1);
		}
		else
		{
			fadeResource(res1Obj, true);
			setObjText(res1Obj, "+0");
		}
		if (basicBonus.res2 != 0)
		{
			setObjText(res2Obj, "+" + basicBonus.res2);
		}
		else
		{
			fadeResource(res2Obj, true);
			setObjText(res2Obj, "+0");
		}
		if (basicBonus.res3 != 0)
		{
			setObjText(res3Obj, "+" + basicBonus.res3);
		}
		else
		{
			fadeResource(res3Obj, true);
			setObjText(res3Obj, "+0");
		}
		// Collects every cloned item and unit cell so placeCellInContainer can lay them out in one
		// row.
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		for (int i = 0; i < bonusItems.Count; i++)
		{
			BonusItemDef bonusItemDef = (BonusItemDef)RuntimeServices.Coerce(bonusItems[i], typeof(BonusItemDef));
			GameObject gameObject = UnityEngine.Object.Instantiate(onionObj) as GameObject;
			gameObject.transform.parent = rewardsObj.transform;
			setObjText(gameObject, "x" + bonusItemDef.count);
			tk2dSprite tk2dSprite = (tk2dSprite)(object)gameObject.GetComponent("tk2dSprite");
			tk2dSprite.spriteId = tk2dSprite.GetSpriteIdByName(bonusItemDef.picName);
			array.Add(gameObject);
		}
		if (bonusFu.length > 0)
		{
			for (int j = 0; j < bonusFu.length; j++)
			{
				GameObject gameObject2 = UnityEngine.Object.Instantiate(fuSp.gameObject) as GameObject;
				gameObject2.transform.parent = rewardsObj.transform;
				tk2dSprite tk2dSprite2 = (tk2dSprite)(object)gameObject2.GetComponent("tk2dSprite");
				FightUnitContext fightUnitContext = (FightUnitContext)RuntimeServices.Coerce(bonusFu[j], typeof(FightUnitContext));
				// The unit's head icon sprite name is "headicon_" followed by its type id.
				tk2dSprite2.spriteId = tk2dSprite2.GetSpriteIdByName("headicon_" + fightUnitContext.fightUnit.s_typeID);
				Vector3 localPosition = tk2dSprite2.gameObject.transform.localPosition;
				float x;
				// This x is replaced later by placeCellInContainer, which sets x, y and z on every
				// collected cell.
				localPosition.x = (x = 506f);
				tk2dSprite2.gameObject.transform.localPosition = localPosition;
				setObjText(tk2dSprite2.gameObject, "x" + fightUnitContext.count);
				array.Add(gameObject2);
			}
		}
		// The tip line is shown only when at least one item or unit reward exists.
		if (bonusItems.Count > 0 || bonusFu.length > 0)
		{
			tipText.active = true;
		}
		else
		{
			tipText.active = false;
		}
		Vector3 localPosition2 = fuSp.gameObject.transform.localPosition;
		float x2;
		// The template is moved only after all clones are made, so the clones start from its
		// earlier position.
		localPosition2.x = (x2 = -300f);
		fuSp.gameObject.transform.localPosition = localPosition2;
		placeCellInContainer(array);
		// Crediting happens here, so calling showCommonBonus twice would add the rewards twice.
		addBonusToBasicInfo();
	}

	public virtual void setData(CommonBonusDef bonus)
	{
		basicBonus = bonus;
		// Unit rewards are drawn only for a miners encounter; otherwise bonusFu stays as it was,
		// empty by default.
		if (AttackContext.PURPOSE.MINERSENCOUNTER == Game.instance.attackContext.purpose)
		{
			bonusFu = getBonusFuArray();
		}
	}

	private UnityScript.Lang.Array getBonusFuArray()
	{
		UnityScript.Lang.Array array = new UnityScript.Lang.Array();
		// Picks how many unit rewards to give. Random.Range(0, 2) yields 0 or 1: on 0 none are
		// given; on 1, a single available context gives 1, otherwise Random.Range(1, 3) gives 1 or
		// 2.
		int num = ((UnityEngine.Random.Range(0, 2) <= 0) ? 0 : ((Game.instance.attackContext.fuContexts.Count <= 1) ? 1 : UnityEngine.Random.Range(1, 3)));
		for (int i = 0; i < num; i++)
		{
			array.Add(getBonusFu(array));
		}
		return array;
	}

	private FightUnitContext getBonusFu(UnityScript.Lang.Array list)
	{
		bool flag = false;
		FightUnitContext fightUnitContext = null;
		// Redraws a random context until it is not already in list, so the same unit is not picked
		// twice.
		while (true)
		{
			flag = false;
			fightUnitContext = Game.instance.attackContext.fuContexts[UnityEngine.Random.Range(0, Game.instance.attackContext.fuContexts.Count)];
			for (int i = 0; i < list.length; i++)
			{
				if (RuntimeServices.EqualityOperator(fightUnitContext, list[i]))
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				break;
			}
		}
		// Replaces the context's count with a random value from 1 to its previous count inclusive;
		// for example, 3 becomes 1, 2 or 3.
		fightUnitContext.count = UnityEngine.Random.Range(1, fightUnitContext.count + 1);
		return fightUnitContext;
	}

	public virtual void setData(BattleBonusDef bonus)
	{
		basicBonus.xp = bonus.xp;
		basicBonus.coin = bonus.coin;
		basicBonus.res0 = bonus.res0;
		basicBonus.res1 = bonus.res1;
		basicBonus.res2 = bonus.res2;
		basicBonus.res3 = bonus.res3;
		// Fills the existing basicBonus field by field and takes the items as an array.
		bonusItems = (UnityScript.Lang.Array)bonus.items.ToArray();
	}

	public virtual void setObjText(GameObject obj, string text)
	{
		// The label is expected on the first child of obj as a SpriteText component.
		SpriteText spriteText = (SpriteText)(object)obj.transform.GetChild(0).gameObject.GetComponent("SpriteText");
		spriteText.Text = text;
	}

	public virtual void onOkBtn()
	{
		// Saves before any scene change.
		Game.instance.save(true, "INFO" + "," + "BPACK", false);
		if (!Game.instance.atHome())
		{
			Game.instance.homeSceneContext = new HomeSceneContext();
			Game.instance.homeSceneContext.purpose = HomeSceneContext.PURPOSE.DEFAULT;
			// When away from home, the next home scene is set to visit the owner of the nation
			// currently shown.
			Game.instance.homeSceneContext.playerToVisit = Game.instance.currentNation.s_owner;
		}
		newLv = Game.instance.myNation.s_basicInfo.lv;
		// oldLv is set in addBonusToBasicInfo, so this comparison depends on showCommonBonus
		// having run. On a level-up this dialog is replaced by the level-up dialog instead of
		// loading Home.
		if (oldLv < newLv)
		{
			GameObject gameObject = (GameObject)Resources.Load("garderelPrefab/XPLevelUpDlg");
			UnityEngine.Object.Instantiate(gameObject);
			UnityEngine.Object.Destroy(this.gameObject);
		}
		else
		{
			LoadingManager.LoadLevel("Home");
		}
	}

	public virtual void addBonusToBasicInfo()
	{
		// Reads the level before the bonus is added so onOkBtn can detect a level-up.
		oldLv = Game.instance.myNation.s_basicInfo.lv;
		Game.instance.myNation.s_basicInfo.add(basicBonus);
		for (int i = 0; i < bonusItems.length; i++)
		{
			BonusItemDef bonusItemDef = (BonusItemDef)RuntimeServices.Coerce(bonusItems[i], typeof(BonusItemDef));
			Game.instance.myNation.s_bPack.addReward(bonusItemDef.typeId, bonusItemDef.count);
		}
		// The sixth constructor argument is passed as 0.
		CommonOutputDef d = new CommonOutputDef(basicBonus.coin, basicBonus.res0, basicBonus.res1, basicBonus.res2, basicBonus.res3, 0);
		// Plain miners attacks report the harvest as "HarvestFromPve"; every other purpose reports
		// "Harvest".
		if (AttackContext.PURPOSE.MINERS == Game.instance.attackContext.purpose)
		{
			MissionManager.getInstance().Process("HarvestFromPve", d);
		}
		else
		{
			MissionManager.getInstance().Process("Harvest", d);
		}
		if (bonusFu.length <= 0)
		{
			return;
		}
		for (int j = 0; j < bonusFu.length; j++)
		{
			FightUnitContext fightUnitContext = (FightUnitContext)RuntimeServices.Coerce(bonusFu[j], typeof(FightUnitContext));
			Game.instance.myNation.s_bPack.addUnit(fightUnitContext.fightUnit.s_typeID, fightUnitContext.count);
		}
	}

	public virtual void fadeResource(GameObject obj, bool isTint)
	{
		bool flag = true;
		SpriteText spriteText = (SpriteText)(object)obj.transform.GetChild(0).gameObject.GetComponent("SpriteText");
		tk2dSprite tk2dSprite = (tk2dSprite)(object)obj.GetComponent("tk2dSprite");
		// true fades the icon and label to partial alpha; false restores both to full alpha.
		if (isTint == flag)
		{
			float num = 0.41568628f;
			Color color = tk2dSprite.color;
			float a;
			color.a = (a = num);
			tk2dSprite.color = color;
			spriteText.color.a = 0.2509804f;
			return;
		}
		int a2 = 1;
		Color color2 = tk2dSprite.color;
		float a3;
		color2.a = (a3 = a2);
		tk2dSprite.color = color2;
		spriteText.color.a = 1;
	}

	public virtual void placeCellInContainer(UnityScript.Lang.Array arr)
	{
		// Lays the cells out in a row at y 260 and z -1, 247 apart, starting at 485 - 123 × (n -
		// 1). For n = 3 the x values are 239, 486 and 733; for n = 1 the single cell sits at 485.
		int num = arr.length;
		float num2 = 485f;
		num2 -= 123 * (num - 1);
		for (int i = 0; i < num; i++)
		{
			GameObject gameObject = (GameObject)RuntimeServices.Coerce(arr[i], typeof(GameObject));
			float num3 = num2;
			Vector3 localPosition = gameObject.transform.localPosition;
			localPosition.x = num3;
			gameObject.transform.localPosition = localPosition;
			Vector3 vector = gameObject.transform.localPosition;
			vector.y = 260f;
			gameObject.transform.localPosition = vector;
			Vector3 vector2 = gameObject.transform.localPosition;
			vector2.z = -1f;
			gameObject.transform.localPosition = vector2;
			num2 += 247f;
		}
	}

	public virtual void Main()
	{
	}
}
