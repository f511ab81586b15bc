/*
 * Shows the player's backpack as three tabbed scroll pages (units, buildings and special items
 * plus rewards), each built from the nation's backpack lists on its first visit and padded with
 * empty cells to whole pages of eight. The static flags record which pages are built; they are
 * shared by every instance and cleared in _Start. Tabs switch pages by moving them between an
 * on-screen and an off-screen position, rather than enabling or disabling them. Scroll events from
 * the visible page drive the left and right arrows, and clicking a unit or building cell calls
 * that cell's sell.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class BpackDlg : MonoBehaviour
{
	public tk2dButton unitsBtn;
	
	public tk2dButton dectorsBtn;
	
	public tk2dButton specialBtn;
	
	public tk2dButton backBtn;
	
	public ScrollPage unitsPage;
	
	public ScrollPage dectorsPage;
	
	public ScrollPage specialPage;
	
	public tk2dSprite leftArrow;
	
	public tk2dSprite rightArrow;
	
	/// <summary>
	/// The four page flags hold boxed booleans and are read through RuntimeServices.ToBool. True
	/// means the page is already filled, so the page's init method returns without adding cells
	/// again.
	/// </summary>
	[NonSerialized]
	public static object buildingDirty;
	
	[NonSerialized]
	public static object fightUnitDirty;
	
	[NonSerialized]
	public static object resourceDirty;
	
	[NonSerialized]
	public static object specialDirty;
	
	/// <summary>
	/// When true, Start skips _Start. disableOtherBtnsExceptPremium sets it after running _Start
	/// itself, so a later Start does not reset the flags and build the units page twice.
	/// </summary>
	[NonSerialized]
	public static bool buyfuDirty_battle;
	
	/// <summary>
	/// Tracks the tab that is currently disabled, so onButtonClick can re-enable and untoggle it
	/// before disabling the newly chosen tab.
	/// </summary>
	private tk2dButton lastClickedButtonOnTopBar;
	
	public tk2dButton defaultSelectedOnTopBar;
	
	private Vector3 scrollViewPositionInScreen;
	
	private Vector3 scrollViewPositionOutScreen;
	
	private ScrollPage currentScrollView;
	
	[NonSerialized]
	private static tk2dButton clickButton;
	
	private GameObject buyBuildingOrSpecialPrefab;
	
	private GameObject buildingPrefab;
	
	private GameObject fightUnitPrefab;
	
	private GameObject viewOnlyPrefab;
	
	private GameObject buyFuPrefab;
	
	private GameObject resourcePrefab;
	
	/// <summary>
	/// page is a 1-based index taken from the scroll page's current index plus one. It is compared
	/// against maxPage to decide which arrows to show.
	/// </summary>
	private int page;
	
	private int maxPage;
	
	private int pageSize;
	
	public BpackDlg()
	{
		scrollViewPositionInScreen = new Vector3(512f, 308f, -0.5f);
		scrollViewPositionOutScreen = new Vector3(512f, -2000f, -0.5f);
		pageSize = 8;
	}
	
	public virtual void Start()
	{
		if (!buyfuDirty_battle)
		{
			_Start();
		}
	}
	
	public virtual void _Start()
	{
		// Order matters here. The flags are cleared before initFightUnitsPage so the units page
		// gets built, and all pages are moved off-screen before changeScroll brings the units page
		// in. At this point currentScrollView is still null, so changeScroll moves nothing out.
		NotificationCenter.DefaultCenter.PostNotification(null, "hideMainToolbar");
		buildingDirty = false;
		fightUnitDirty = false;
		resourceDirty = false;
		specialDirty = false;
		Global.InitZLayer(gameObject, (Global.ZLayerType)50);
		if (defaultSelectedOnTopBar)
		{
			defaultSelectedOnTopBar.ToggleSwitch = true;
		}
		lastClickedButtonOnTopBar = defaultSelectedOnTopBar;
		// Only the units and buildings pages get a click handler, so clicks on special-page cells
		// never reach onCellClick.
		unitsPage.OnClickEvent = new BooCallable(this.onCellClick);
		dectorsPage.OnClickEvent = new BooCallable(this.onCellClick);
		initFightUnitsPage();
		unitsPage.gameObject.transform.localPosition = scrollViewPositionOutScreen;
		dectorsPage.gameObject.transform.localPosition = scrollViewPositionOutScreen;
		specialPage.gameObject.transform.localPosition = scrollViewPositionOutScreen;
		changeScroll(unitsPage);
	}
	
	private void initFightUnitsPage()
	{
		if (RuntimeServices.ToBool(fightUnitDirty))
		{
			return;
		}
		fightUnitPrefab = (GameObject)Resources.Load("BpackCell_PlaceUnit");
		IList units = Game.instance.myNation.s_bPack.s_units;
		for (int i = 0; i < units.Count; i++)
		{
			object item = units[i];
			if (!(item is BPackItem))
			{
				// List entries that are not already BPackItem are converted by Boo's runtime
				// coercion before the cast.
				item = RuntimeServices.Coerce(item, typeof(BPackItem));
			}
			BPackItem bPackItem = (BPackItem)item;
			BpackCell bpackCell = (BpackCell)Instantiate(fightUnitPrefab).GetComponent("BpackCell");
			bpackCell.bpackDlg = this;
			addCellToPage(bpackCell, unitsPage, "place");
			bpackCell.showFightUnitCell(bPackItem);
			FightUnitCell fightUnitCell = (FightUnitCell)bpackCell.gameObject.GetComponent("FightUnitCell");
			// The FightUnitCell's common UI is built from a fresh FightUnit of the item's type id,
			// after showFightUnitCell has filled the BpackCell.
			fightUnitCell.initCommonUI(new FightUnit(bPackItem.s_typeID));
		}
		fightUnitDirty = true;
		fillUpPageView(units.Count, unitsPage, fightUnitPrefab, "place");
	}
	
	private void initDectorsPage()
	{
		if (RuntimeServices.ToBool(buildingDirty))
		{
			return;
		}
		buildingPrefab = (GameObject)Resources.Load("BpackCell_PlaceBuilding");
		IList buildings = Game.instance.myNation.s_bPack.s_buildings;
		for (int i = 0; i < buildings.Count; i++)
		{
			object item = buildings[i];
			if (!(item is BPackItem))
			{
				item = RuntimeServices.Coerce(item, typeof(BPackItem));
			}
			BPackItem bPackItem = (BPackItem)item;
			BpackCell bpackCell = (BpackCell)Instantiate(buildingPrefab).GetComponent("BpackCell");
			bpackCell.bpackDlg = this;
			addCellToPage(bpackCell, dectorsPage, "place");
			bpackCell.showBuildingCell(bPackItem);
		}
		buildingDirty = true;
		fillUpPageView(buildings.Count, dectorsPage, buildingPrefab, "place");
	}
	
	private void initSpecialPage()
	{
		if (RuntimeServices.ToBool(specialDirty))
		{
			return;
		}
		initSpecial();
		initRewards();
		viewOnlyPrefab = (GameObject)Resources.Load("BpackCell_ViewOnly");
		// Padding is computed from the combined length of both lists. For example, 5 specials plus
		// 6 rewards gives 11, so 5 empty cells are added, for 16 in total.
		fillUpPageView(Game.instance.myNation.s_bPack.s_specialItems.Count + Game.instance.myNation.s_bPack.s_rewards.Count, specialPage, viewOnlyPrefab, string.Empty);
		specialDirty = true;
	}
	
	private void initSpecial()
	{
		viewOnlyPrefab = (GameObject)Resources.Load("BpackCell_ViewOnly");
		IList specialItems = Game.instance.myNation.s_bPack.s_specialItems;
		for (int i = 0; i < specialItems.Count; i++)
		{
			object item = specialItems[i];
			if (!(item is BPackItem))
			{
				item = RuntimeServices.Coerce(item, typeof(BPackItem));
			}
			BPackItem bPackItem = (BPackItem)item;
			// If the definition lookup throws any exception, that item is skipped and no cell is
			// created for it.
			SpecialItemDef specialItemDef;
			try
			{
				specialItemDef = Definations.instance.getSpecialItemDef(bPackItem.s_typeID);
			}
			catch (Exception)
			{
				continue;
			}
			BpackCell bpackCell = (BpackCell)Instantiate(viewOnlyPrefab).GetComponent("BpackCell");
			bpackCell.bpackDlg = this;
			addCellToPage(bpackCell, specialPage, "view");
			bpackCell.showViewOnlyCell(specialItemDef, bPackItem.s_count);
		}
	}
	
	private void initRewards()
	{
		viewOnlyPrefab = (GameObject)Resources.Load("BpackCell_ViewOnly");
		IList rewards = Game.instance.myNation.s_bPack.s_rewards;
		for (int i = 0; i < rewards.Count; i++)
		{
			object item = rewards[i];
			if (!(item is BPackItem))
			{
				item = RuntimeServices.Coerce(item, typeof(BPackItem));
			}
			BPackItem bPackItem = (BPackItem)item;
			RewardItemDef rewardItemDef;
			try
			{
				rewardItemDef = Definations.instance.getRewardItemDef(bPackItem.s_typeID);
			}
			catch (Exception)
			{
				continue;
			}
			BpackCell bpackCell = (BpackCell)Instantiate(viewOnlyPrefab).GetComponent("BpackCell");
			bpackCell.bpackDlg = this;
			addCellToPage(bpackCell, specialPage, "view");
			bpackCell.showViewOnlyCell(rewardItemDef, bPackItem.s_count);
		}
	}
	
	private void addCellToPage(BpackCell bPackcell, ScrollPage page, string str)
	{
		// After the cell is added to the page, its local z is forced to -0.5 so every cell sits at
		// the same depth.
		page.AddCell(bPackcell.gameObject.transform, false);
		float num = -0.5f;
		Vector3 localPosition = bPackcell.gameObject.transform.localPosition;
		float num2;
		Vector3 vector;
		localPosition.z = (num2 = num);
		bPackcell.gameObject.transform.localPosition = vector = localPosition;
	}
	
	public virtual void onBackBtn()
	{
		// Destroys the dialog, asks for the main toolbar to be shown again and turns ads back on.
		// This reverses what _Start and show did.
		hide();
		NotificationCenter.DefaultCenter.PostNotification(this, "showMainToolbar");
		AdvertisementManager.getInstance().adShow(true);
	}
	
	public virtual void onUnitsBtn(tk2dButton button)
	{
		initFightUnitsPage();
		onButtonClick(button, unitsPage);
	}
	
	public virtual void onDectorsBtn(tk2dButton button)
	{
		initDectorsPage();
		onButtonClick(button, dectorsPage);
	}
	
	public virtual void onSpecialBtn()
	{
		initSpecialPage();
		onButtonClick(specialBtn, specialPage);
	}
	
	public virtual void onButtonClick(tk2dButton button, ScrollPage scroll)
	{
		// The previous tab is untoggled and re-enabled first; then the new tab is disabled so it
		// cannot be clicked again while active.
		if (null != lastClickedButtonOnTopBar)
		{
			lastClickedButtonOnTopBar.ToggleSwitch = false;
			lastClickedButtonOnTopBar.setDisabled(false, false);
		}
		lastClickedButtonOnTopBar = button;
		lastClickedButtonOnTopBar.setDisabled(true, false);
		changeScroll(scroll);
	}
	
	private void changeScroll(ScrollPage scroll)
	{
		if (currentScrollView != null)
		{
			// The outgoing page is parked off-screen. Its events are not unbound, but it cannot be
			// seen there.
			currentScrollView.gameObject.transform.localPosition = scrollViewPositionOutScreen;
		}
		currentScrollView = scroll;
		currentScrollView.gameObject.transform.localPosition = scrollViewPositionInScreen;
		// The completion and moving callbacks are rebound to whichever page is visible, so arrows
		// follow only that page.
		currentScrollView.OnCompleteEvent = new BooCallable(this.showDirectionArrow);
		currentScrollView.OnMovingEvent = new BooCallable(this.deactiveArrow);
		computeMaxPage(currentScrollView.gameObject.transform.childCount);
	}
	
	public virtual void computeMaxPage(int count)
	{
		// maxPage takes the child count of the page's transform as given.
		maxPage = count;
	}
	
	public virtual void showDirectionArrow()
	{
		// Example with maxPage 3: index 0 gives page 1, showing only the right arrow; index 1
		// shows both arrows; index 2 shows only the left arrow. With maxPage 1, no arrow is shown.
		page = currentScrollView.GetCurPageIndex() + 1;
		if (maxPage == 1)
		{
			setArrowActive(false, false);
		}
		else if (page == 1)
		{
			setArrowActive(false, true);
		}
		else if (page < maxPage)
		{
			setArrowActive(true, true);
		}
		else
		{
			setArrowActive(true, false);
		}
	}
	
	private void setArrowActive(object bo1, object bo2)
	{
		leftArrow.active = RuntimeServices.UnboxBoolean(bo1);
		rightArrow.active = RuntimeServices.UnboxBoolean(bo2);
	}
	
	public virtual void deactiveArrow()
	{
		setArrowActive(false, false);
	}
	
	public virtual void fillUpPageView(int length, ScrollPage page, GameObject prefab, string str)
	{
		int num;
		num = 0;
		// An empty list still gets one full page of pageSize empty cells. Otherwise the count
		// rounds up to a multiple of pageSize. For example, 11 gives 11 % 8 = 3, so 5 empty cells
		// are added; 16 gives 0, so none are added.
		if (length == 0)
		{
			num = pageSize;
		}
		else
		{
			num = length % pageSize;
			if (num != 0)
			{
				num = pageSize - num;
			}
		}
		for (int i = 0; i < num; i++)
		{
			BpackCell bpackCell = (BpackCell)Instantiate(prefab).GetComponent("BpackCell");
			addCellToPage(bpackCell, page, str);
			bpackCell.showEmptyCell(str);
		}
	}
	
	public virtual void show()
	{
		// Pushes the dialog as an overlay and hides ads. It then places the dialog 770 units down
		// and tweens it up by 770 over 0.5 s, after a 0.4 s delay.
		OverlayManager.instance().push(gameObject);
		AdvertisementManager.getInstance().adShow(false);
		int num2;
		Vector3 localPosition;
		Vector3 vector;
		localPosition = transform.localPosition;
		localPosition.y = (num2 = -770);
		transform.localPosition = vector = localPosition;
		iTween.MoveBy(gameObject, new Hashtable { { "y", 770 }, { "time", 0.5f }, { "delay", 0.4f } });
	}
	
	public virtual void hide()
	{
		// Unity's Destroy takes effect at the end of the frame, so gameObject is still valid when
		// it is passed to pop.
		Destroy(gameObject);
		OverlayManager.instance().pop(gameObject);
	}
	
	public virtual void disableOtherBtnsExceptPremium()
	{
		// Only the units tab stays usable. The back button's message is switched to hide, so
		// leaving skips onBackBtn's toolbar and ad calls.
		dectorsBtn.setDisabled(true, true);
		specialBtn.setDisabled(true, true);
		unitsBtn.setDisabled(true, false);
		backBtn.messageName = "hide";
		_Start();
		buyfuDirty_battle = true;
		// The units page is already built by _Start here, so this call returns at once;
		// changeScroll then re-selects the units page and its tab is toggled on.
		initFightUnitsPage();
		changeScroll(unitsPage);
		unitsBtn.ToggleSwitch = true;
	}
	
	public virtual bool checkIsLocked(CommonConditionDef condition)
	{
		bool result;
		result = false;
		// An item is locked when the player's level is below xplv. Otherwise, if a quest item is
		// named, it is locked only when the backpack cannot find that item. With neither
		// condition, it is unlocked.
		if (Game.instance.myNation.s_basicInfo.lv < condition.xplv)
		{
			result = true;
		}
		else if (null != condition.questItem && string.Empty != condition.questItem)
		{
			result = RuntimeServices.EqualityOperator(null, Game.instance.myNation.s_bPack.Find(condition.questItem));
		}
		else
		{
			result = false;
		}
		return result;
	}
	
	public virtual void onAndroidHome()
	{
		onBackBtn();
	}
	
	public virtual void onCellClick(Transform transform)
	{
		// Gets the BpackCell on the clicked transform and hands the sale to that cell.
		BpackCell bpackCell = (BpackCell)transform.GetComponent("BpackCell");
		bpackCell.sell();
	}
	
	public virtual void Main()
	{
	}
}
