using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

/// <summary>
/// Drives one slot in the backpack dialog's scrolling grid. A slot is filled in one of four ways:
/// as a premium item that can be bought, as an owned building or fight unit that can be placed, as
/// a view-only reward, or as an empty slot. Placing and selling read the type IDs stored when the
/// slot was filled.
/// </summary>
[Serializable]
public class BpackCell : MonoBehaviour
{
	public GameObject container;

	public GameObject emptyObj;

	public SpriteText nameText;

	public SpriteText numText;

	public tk2dSprite cellBg;

	public tk2dSprite bgSpriteCover;

	public tk2dSprite countBottom;

	public tk2dSprite goodsSprite;

	public SpriteText amountText;

	public tk2dButton placeBtn;

	public tk2dButton buyBtn;

	public SpriteText cashText;

	/// <summary>
	/// Backpack or premium item ID that the slot was filled with; building sales use it to remove
	/// and look up the backpack entry.
	/// </summary>
	private string typeID;

	/// <summary>
	/// Definition ID used for population checks, sale prices and placement; for a building bought
	/// with premium currency it is derived from typeID.
	/// </summary>
	private string realTypeID;

	[HideInInspector] public BpackDlg bpackDlg;

	private PremiumItemDef _premItemDef;

	private ScrollPage scrollPage;

	public virtual void Start()
	{
		if (null != buyBtn)
		{
			buyBtn.ButtonDownEvent += bpackClickDown;
		}
		if (null != placeBtn)
		{
			placeBtn.ButtonDownEvent += bpackClickDown;
		}
		// The ScrollPage is taken from the grandparent, so the cell must sit exactly two levels
		// below the object carrying that component; the drag checks in clickPlaceBtn depend on it.
		scrollPage = (ScrollPage) transform.parent.parent.gameObject.GetComponent("ScrollPage");
	}

	/// <summary>
	/// Both buttons forward their press-down to the scroll page, which can then tell a tap from the
	/// start of a drag.
	/// </summary>
	public virtual void bpackClickDown(object button)
	{
		scrollPage.BpackClickDown();
	}

	public virtual void Update()
	{
	}

	public virtual void clickBuyBtn()
	{
	}

	public virtual void clickPlaceBtn(tk2dButton btn)
	{
		// A press that ends a drag (Dragging or DragStop) scrolls the page instead of placing the
		// item.
		if (MouseButtonState.Dragging == scrollPage.mBtnState || MouseButtonState.DragStop == scrollPage.mBtnState)
		{
			return;
		}
		Hashtable ht = new Hashtable();
		CommonCostDef commonCostDef = null;
		// Buildings with these prefixes are checked against the cost of their first level; fight
		// units are checked against their own cost. Any other prefix skips the population check
		// and goes straight to placement.
		if (realTypeID.StartsWith("RB") || realTypeID.StartsWith("OB") || realTypeID.StartsWith("MB"))
		{
			commonCostDef = Definations.instance.getBuildingDef(realTypeID).levels[0].cost;
			if (!Game.instance.myNation.s_basicInfo.checkPopulation(commonCostDef, ht))
			{
				CommonDlg.Show(Localization.instance.Get("POPULATION"), Localization.instance.Get("not_enough_population_to_do"), null, ButtonType.OK, null, string.Empty);
				return;
			}
		}
		else if (realTypeID.StartsWith("FU"))
		{
			Log.Debug("fu " + Definations.instance.getFightUnitDef(realTypeID));
			commonCostDef = Definations.instance.getFightUnitDef(realTypeID).cost;
			if (!Game.instance.myNation.s_basicInfo.checkPopulation(commonCostDef, ht))
			{
				CommonDlg.Show(Localization.instance.Get("POPULATION"), Localization.instance.Get("not_enough_population_to_do"), null, ButtonType.OK, null, string.Empty);
				return;
			}
		}
		// Placement receives both IDs so the map can use the definition while the backpack entry
		// is still known by its own ID. The dialog closes only after placement has been requested.
		MapController.instance.OnPlaceBPackageCell(typeID, realTypeID);
		bpackDlg.hide();
	}

	/// <summary>
	/// fuCount is the owned amount. It is shown in the count badge only when it is positive;
	/// otherwise the badge stays hidden and the amount text is turned off.
	/// </summary>
	public virtual void showCanBuyCell(PremiumItemDef premItemDef, int fuCount)
	{
		if (null != countBottom)
		{
			countBottom.gameObject.SetActiveRecursively(false);
		}
		if (null != amountText)
		{
			if (fuCount > 0)
			{
				countBottom.gameObject.SetActiveRecursively(true);
				setAmountText(fuCount);
			}
			else
			{
				amountText.active = false;
			}
		}
		if (null != placeBtn)
		{
			placeBtn.active = false;
		}
		if (null != bgSpriteCover)
		{
			bgSpriteCover.active = false;
		}
		emptyObj.SetActiveRecursively(false);
		_premItemDef = premItemDef;
		realTypeID = premItemDef.typeID;
		typeID = premItemDef.typeID;
		nameText.Text = premItemDef._name;
		// A bundle shows its size, so num 5 gives "+5"; a single item shows no number.
		if (premItemDef.num != 1)
		{
			numText.Text = "+" + premItemDef.num;
		}
		else
		{
			numText.Text = string.Empty;
		}
		string text = null;
		string type = premItemDef.type;
		// Each item type has its own icon name, scale and offset. Only buildings change
		// realTypeID, to the ID returned by getRealTypeID, while typeID keeps the premium ID.
		if (type == "fightunit")
		{
			text = "headicon_" + premItemDef.typeID;
			LoadPrefabAndSetSpriteID(premItemDef, 1.1f, -15f, -135f, text);
		}
		else if (type == "building")
		{
			text = premItemDef.typeID;
			realTypeID = new BPackItem(premItemDef.typeID, 1).getRealTypeID();
			LoadPrefabAndSetSpriteID(premItemDef, 0.9f, -15f, -65f, text);
		}
		else if (type == "resource")
		{
			text = "headicon_" + premItemDef.picName;
			LoadPrefabAndSetSpriteID(premItemDef, 1f, 0f, -100f, text);
		}
		else if (type == "special")
		{
			text = "headicon_" + premItemDef.picName;
			LoadPrefabAndSetSpriteID(premItemDef, 1f, 0f, -100f, text);
		}
		// The price is always drawn, whatever the item type.
		PelrotoUtilty.setTextWithShadow(cashText, premItemDef.cash.ToString());
	}

	public virtual void showBuildingCell(BPackItem bpackItem)
	{
		typeID = bpackItem.s_typeID;
		string text = bpackItem.s_typeID;
		// Except for IDs starting with MB, anything after the first underscore is dropped before
		// the definition lookup, so "X_2" looks up "X". The sprite still uses the full ID.
		if (!bpackItem.s_typeID.StartsWith("MB"))
		{
			text = bpackItem.s_typeID.Split("_"[0])[0];
		}
		BuildingDef buildingDef = Definations.instance.getBuildingDef(text);
		initCanPlaceCell(buildingDef, bpackItem.s_count, buildingDef._name);
		string spriteName = bpackItem.s_typeID;
		LoadPrefabAndSetSpriteID(bpackItem.def, 1f, 0f, -36f, spriteName);
	}

	public virtual void showFightUnitCell(BPackItem bpackItem)
	{
		typeID = bpackItem.s_typeID;
		FightUnitDef fightUnitDef = Definations.instance.getFightUnitDef(bpackItem.s_typeID);
		initCanPlaceCell(fightUnitDef, bpackItem.s_count, fightUnitDef._name);
		string spriteName = "headicon_" + fightUnitDef.typeID;
		LoadPrefabAndSetSpriteID(fightUnitDef, 1.1f, -15f, -140f, spriteName);
	}

	/// <summary>
	/// Shared setup for owned, placeable items. It records the definition ID, connects the place
	/// button to clickPlaceBtn, hides the empty marker and shows the owned count.
	/// </summary>
	private void initCanPlaceCell(DefBase defBase, int num, string name)
	{
		realTypeID = defBase._typeId;
		placeBtn.ButtonPressedEvent += clickPlaceBtn;
		nameText.Text = name;
		emptyObj.SetActiveRecursively(false);
		countBottom.gameObject.SetActiveRecursively(true);
		setAmountText(num);
	}

	/// <summary>
	/// num must be a boxed int, because the cast unboxes it. Reward items pick their sprite by
	/// picName and special items by typeID.
	/// </summary>
	public virtual void showViewOnlyCell(DefBase defBase, object num)
	{
		emptyObj.SetActiveRecursively(false);
		nameText.Text = defBase._name;
		setAmountText((int) num);
		if (defBase is RewardItemDef)
		{
			RewardItemDef rewardItemDef = (RewardItemDef)defBase;
			goodsSprite.spriteId = goodsSprite.GetSpriteIdByName(rewardItemDef.picName);
			return;
		}
		if (defBase is SpecialItemDef)
		{
			SpecialItemDef specialItemDef = (SpecialItemDef)defBase;
			goodsSprite.spriteId = goodsSprite.GetSpriteIdByName(specialItemDef.typeID);
			if (specialItemDef.typeID == "SI_NeuBook")
			{
				// This one special item gets a 2.5x scale on its icon.
				goodsSprite.gameObject.transform.localScale = new Vector3(2.5f, 2.5f, 2.5f);
			}
		}
	}

	public virtual void showEmptyCell(object str)
	{
		container.SetActiveRecursively(false);
		emptyObj.SetActiveRecursively(true);
	}

	/// <summary>
	/// A negative count leaves the current text as it is. Counts above 9 switch to font size 23, so
	/// 12 is drawn smaller than 9.
	/// </summary>
	private void setAmountText(int num)
	{
		if (num >= 0)
		{
			PelrotoUtilty.setTextWithShadow(amountText, num.ToString());
		}
		if (num > 9)
		{
			PelrotoUtilty.setSizeWithShadow(amountText, 23);
		}
	}

	private void LoadPrefabAndSetSpriteID(DefBase t_def, float scale, float x, float y, string spriteName)
	{
		GameObject gameObject = null;
		// IDs starting with OB use their own prefab; every other ID shares the default one.
		if (spriteName.StartsWith("OB"))
		{
			gameObject = (GameObject) Resources.Load("homeDecors/Default_bPack_obSprite");
		}
		else
		{
			gameObject = (GameObject) Resources.Load("homeDecors/Default_bPack_sprite");
		}
		tk2dSprite sprite = null;
		Transform child = null;
		// Looks for the child named "Sprite". If no child matches, the loop ends on the last
		// child, and that child is used.
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			child = gameObject.transform.GetChild(i);
			if ("Sprite" == child.name)
			{
				break;
			}
		}
		sprite = (tk2dSprite) child.GetComponent("tk2dSprite");
		// The sprite ID is set on the loaded prefab before it is instantiated, so every copy made
		// below shows this sprite.
		sprite.spriteId = sprite.GetSpriteIdByName(spriteName);
		// A missing definition, a missing _iconCount, or a value other than "2" or "3" gives one
		// icon at (x, y). Each icon is parented to this cell and placed at z = -2.
		if (null == t_def || null == t_def._iconCount || (t_def._iconCount != "2" && t_def._iconCount != "3"))
		{
			Transform icon = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon.parent = this.transform;
			icon.localScale = new Vector3(scale, scale, icon.localScale.z);
			icon.localPosition = new Vector3(x, y, -2f);
		}
		else if (t_def._iconCount == "2")
		{
			Transform icon1 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon1.parent = this.transform;
			icon1.localScale = new Vector3(scale, scale, icon1.localScale.z);
			icon1.localPosition = new Vector3(x - 30f, y - 10f, -2f);
			Transform icon2 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon2.parent = this.transform;
			icon2.localScale = new Vector3(scale, scale, icon2.localScale.z);
			icon2.localPosition = new Vector3(x + 10f, y - 10f, -2f);
			Transform icon3 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon3.parent = this.transform;
			icon3.localScale = new Vector3(scale, scale, icon3.localScale.z);
			icon3.localPosition = new Vector3(x, y + 10f, -2f);
		}
		else if (t_def._iconCount == "3")
		{
			Transform icon1 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon1.parent = this.transform;
			icon1.localScale = new Vector3(scale, scale, icon1.localScale.z);
			icon1.localPosition = new Vector3(x - 25f, y - 30f, -2f);
			Transform icon2 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon2.parent = this.transform;
			icon2.localScale = new Vector3(scale, scale, icon2.localScale.z);
			icon2.localPosition = new Vector3(x - 35f, y - 10f, -2f);
			Transform icon3 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon3.parent = this.transform;
			icon3.localScale = new Vector3(scale, scale, icon3.localScale.z);
			icon3.localPosition = new Vector3(x, y - 10f, -2f);
			Transform icon4 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon4.parent = this.transform;
			icon4.localScale = new Vector3(scale, scale, icon4.localScale.z);
			icon4.localPosition = new Vector3(x - 25f, y + 10f, -2f);
			Transform icon5 = ((GameObject) Instantiate(gameObject, transform.localPosition, transform.localRotation)).transform;
			icon5.parent = this.transform;
			icon5.localScale = new Vector3(scale, scale, icon5.localScale.z);
			icon5.localPosition = new Vector3(x + 15f, y + 10f, -2f);
		}
	}

	/// <summary>
	/// The owned count is read back from the displayed amount text, so a cell showing 0 or no
	/// positive number cannot be sold. The confirmation dialog is given this object and a callback
	/// name, and the chosen button is handled in onFightUnitSellCallBack or onBuildingSellCallBack.
	/// </summary>
	public virtual void sell()
	{
		if (UnityBuiltins.parseInt(amountText.Text) <= 0 || null == realTypeID)
		{
			return;
		}
		if (realTypeID.StartsWith("FU"))
		{
			FightUnitDef fightUnitDef = Definations.instance.getFightUnitDef(realTypeID);
			string str = fightUnitDef._name;
			FightUnit fightUnit = new FightUnit(realTypeID);
			// The price offered is the sale value of a freshly created unit of this type, taken
			// from its level.
			int num = fightUnit.level.sale;
			CommonDlg.Show(Localization.instance.Get("SELL_FIGHTUNIT"), string.Format(Localization.instance.Get("sell_sentence"), str, num), "tp0002", ButtonType.YesNo, this, "onFightUnitSellCallBack");
		}
		else if (realTypeID.StartsWith("MB") || realTypeID.StartsWith("GB") || realTypeID.StartsWith("RB") || realTypeID.StartsWith("OB"))
		{
			Building building = new Building(realTypeID);
			string str2 = building.Name;
			int num2 = building.level.sale;
			CommonDlg.Show(Localization.instance.Get("SELL_BUILDING"), string.Format(Localization.instance.Get("sell_sentence"), str2, num2), "tp0002", ButtonType.YesNo, this, "onBuildingSellCallBack");
		}
	}

	/// <summary>
	/// Runs only on YES. If removing the building from the backpack fails, no coins are added and
	/// nothing is saved.
	/// </summary>
	private void onBuildingSellCallBack(ButtonType msg)
	{
		if (ButtonType.YES == msg)
		{
			AnalyticsReporter.reportEvent("BPack_Sell_Building", "typeID", realTypeID);
			if (!Game.instance.myNation.s_bPack.subBuilding(typeID)) return;
			Building building = new Building(realTypeID);
			int sale = building.level.sale;
			Game.instance.myNation.s_basicInfo.add("coin", sale);
			// Once the last copy is sold the entry can no longer be found, so the count shows 0
			// and the place button is disabled.
			BPackItem bPackItem = Game.instance.myNation.s_bPack.Find(typeID);
			if (null != bPackItem)
			{
				setAmountText(bPackItem.s_count);
			}
			else
			{
				setAmountText(0);
				placeBtn.setDisabled(true, true);
			}
			// Only the INFO section is saved after a building sale.
			Game.instance.save(true, "INFO", false);
		}
	}

	private void onFightUnitSellCallBack(ButtonType msg)
	{
		if (ButtonType.YES == msg)
		{
			AnalyticsReporter.reportEvent("BPack_Sell_Unit", "typeID", realTypeID);
			// Units are removed and looked up by realTypeID, while buildings use typeID.
			if (!Game.instance.myNation.s_bPack.subUnit(realTypeID)) return;
			FightUnit fightUnit = new FightUnit(realTypeID);
			int sale = fightUnit.level.sale;
			Game.instance.myNation.s_basicInfo.add("coin", sale);
			BPackItem bPackItem = Game.instance.myNation.s_bPack.Find(realTypeID);
			if (null != bPackItem)
			{
				setAmountText(bPackItem.s_count);
			}
			else
			{
				setAmountText(0);
				placeBtn.setDisabled(true, true);
			}
			// A unit sale also saves the fight unit and unit class sections, next to INFO.
			Game.instance.save(true, "INFO" + "," + "FIGHTUNITS" + "," + "FUCLASSES", false);
		}
	}
}
