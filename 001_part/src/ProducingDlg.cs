/*
 * Shows the production orders of a building's current level as cells on a ZalsarioScroll and lets
 * the player start one or upgrade the building. show() fills the scroll and wires its callbacks.
 * Centring a cell (onCellChanged) refreshes the bottom bar for that order. A tap (onCellClicked)
 * checks the lock, the idle state, cash and then resources before handing the order's type id to
 * the production state. onUpgradeBtn pays the next level's cost from the nation, levels up and
 * saves. Every successful action ends in hide(), which pops the overlay, restores the main toolbar
 * and destroys the dialog.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A building's production dialog: one cell per order of its level; a tap on the centred cell
/// submits that order, the upgrade button starts the next level.
/// </summary>
[Serializable]
public class ProducingDlg : MonoBehaviour
{
	/// <summary>
	/// Points at the most recently awakened dialog.
	/// </summary>
	[NonSerialized]
	public static ProducingDlg instance;
	public ZalsarioScroll scrollView;
	public BottomBar bottomBar;
	public SpriteText titleText;
	private Building building;

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void show(Building b)
	{
		building = b;
		titleText.Text = b.Name;
		OverlayManager.instance().push(gameObject);
		NotificationCenter.DefaultCenter.PostNotification(this, "hideMainToolbar");
		// Cells are added in orderIDs order, so cell index i is orderIDs[i], the same index
		// BuildingLevelDef.getIndexById returns.
		foreach (string id in b.level.orderIDs)
		{
			BuildingCell cell = (BuildingCell)((GameObject)Instantiate(Resources.Load("BuildingCell"))).GetComponent("BuildingCell");
			cell.baseDef = Definations.instance.getResOrderDef(id);
			scrollView.AddCell(cell.gameObject);
		}
		scrollView.OnClickEvent = new BooCallable(onCellClicked);
		scrollView.OnCellChangedEvent = new BooCallable(onCellChanged);
		// Fills the bottom bar for the first order before any scroll event has fired.
		onCellChanged(0);
	}

	public virtual void onCellChanged(int index)
	{
		ResOrderDef def = (ResOrderDef)cell(index).baseDef;
		bottomBar.updateBottomBar(def._desc, def.cost.time.ToString(), def.cost);
	}

	/// <summary>
	/// Takes object because the scroll's click callback passes a boxed index; Convert.ToInt32 turns
	/// it back into the cell position.
	/// </summary>
	private BuildingCell cell(object index)
	{
		return (BuildingCell)scrollView.GetCellByIndex(Convert.ToInt32(index)).GetComponent("BuildingCell");
	}

	public virtual void onCellClicked(object index)
	{
		BuildingCell c = cell(index);
		ResOrderDef def = (ResOrderDef)c.baseDef;
		ProductionState ps = building.s_productionState;
		// A crop order is charged resetCost's adjusted cost instead of the order's own cost, and
		// that same value is used for both the cash and the resource checks.
		CommonCostDef cost = ps.isCrop(def.cost, def.output) ? ps.resetCost(def.cost) : def.cost;
		// A locked cell or a building that is already producing ignores the tap without any
		// message.
		if (c.isLocked || ps.state != ProductionState.STATE.IDLE)
			return;
		// A cash shortage is handled before other resources, so it gets the buy dialog, whose
		// answer comes back to onBuyCash.
		if (!c.checkCash(cost))
		{
			CommonDlg.ShowNotEnoughCarrots(this, "onBuyCash", "tp0002", "Order_" + def._typeId + "_fail_cash");
			return;
		}
		if (!c.checkCost(cost))
		{
			CommonDlg.Show(Localization.instance.Get("OOPS") + "!", Localization.instance.Get("not_enough_res"), null, ButtonType.OK, null, string.Empty);
			return;
		}
		ps.produce(def._typeId);
		hide();
	}

	public virtual void onBuyCash(ButtonType msg)
	{
		if (msg == ButtonType.OK)
			Instantiate(Resources.Load("SuperCarrotsDlg"));
	}

	public virtual void onUpgradeBtn()
	{
		if (building.isMaxLevel() || building.state != Building.STATE.IDLE)
			return;
		// Index s_lv + 1 exists because a building at its maximum level has already returned
		// above.
		CommonCostDef cost = building.def.levels[building.s_lv + 1].cost;
		if (!Game.instance.myNation.s_basicInfo.checkCost(cost, new Hashtable()))
		{
			CommonDlg.Show(Localization.instance.Get("OOPS") + "!", Localization.instance.Get("not_enough_res"), null, ButtonType.OK, null, string.Empty);
			return;
		}
		// The cost is taken from the nation before the level rises, and the game is saved straight
		// after.
		Game.instance.myNation.s_basicInfo.sub(cost);
		building.s_buildState.levelUp();
		Game.instance.save(true);
		hide();
	}

	/// <summary>
	/// Waits 0.01 s, then scrolls to the first cell whose order typeId matches. If no cell matches,
	/// the scroll stays where it is.
	/// </summary>
	public virtual IEnumerator focusOnCellByFuId(string id)
	{
		yield return new WaitForSeconds(0.01f);
		for (int i = 0; i < scrollView.transform.childCount; i++)
			if (cell(i).baseDef._typeId == id)
			{
				scrollView.FloatToByIndex(i);
				break;
			}
	}

	public virtual void hide()
	{
		OverlayManager.instance().pop(gameObject);
		NotificationCenter.DefaultCenter.PostNotification(this, "showMainToolbar");
		Destroy(gameObject);
	}

	public virtual void onAndroidHome()
	{
		hide();
	}
}
