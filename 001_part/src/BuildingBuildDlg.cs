/*
 * Builds and runs a building-and-expansion picker dialog: four category scrolls are filled with
 * building cells at Awake, and the expansion scroll uses cells that already exist in it. Top-bar
 * buttons go through onButtonClick, which calls changeScroll to swap which scroll is on screen and
 * to rewire its click and cell-changed callbacks, and then calls switchBtn to switch the expand
 * button layout. onCellChanged and updateBottomBar keep the bottom bar, light effects and boost
 * badge in step with the centred cell, while Update animates that cell every frame. A click on a
 * building checks population, cash and resources before handing the build to MapController, and a
 * click on an expansion cell checks cash and resources before starting an expansion. show and hide
 * slide the dialog with iTween and push or pop it on the overlay stack.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class BuildingBuildDlg : MonoBehaviour
{
	/// <summary>
	/// Top-bar category buttons; each one is passed to onButtonClick together with its matching
	/// scroll.
	/// </summary>
	public tk2dButton industryBtn;
	public tk2dButton militraryBtn;
	public tk2dButton govBtn;
	public tk2dButton dectorsBtn;
	public tk2dButton expansionBtn;
	
	/// <summary>
	/// Scrolls are swapped by moving them between scrollViewPositionInScreen and
	/// scrollViewPositionOutScreen, not by activating or deactivating them.
	/// </summary>
	public ZalsarioScroll industryScrollView;
	public ZalsarioScroll militraryScrollView;
	public ZalsarioScroll govScrollView;
	public ZalsarioScroll dectorsScrollView;
	public ZalsarioScroll expansionScrollView;	
		
	public BottomBar bottomBar;
	
	public tk2dButton epnMBtn;
	public tk2dButton expandBtn;
	public SpriteText expandText;
	/// <summary>
	/// Written only by switchBtn; while true, Update picks which of the three expand buttons is
	/// visible from the current expansion index.
	/// </summary>
	public bool isInExpand;
	public tk2dButton getVBtn;
	public tk2dSprite blackSp;
	public GameObject BoostImg;
	public SpriteText BoostRate;
	public SpriteText BoostRateShadow;
	
    /// <summary>
    /// On-screen spot for the active scroll; the off-screen spot below keeps the same x and z but
    /// drops y to -2000.
    /// </summary>
    private Vector3 scrollViewPositionInScreen = new Vector3(512,408,-0.5f);
    private Vector3 scrollViewPositionOutScreen = new Vector3(512,-2000,-0.5f);
   
    /// <summary>
    /// Stays null until _start calls changeScroll; Update dereferences it without a check, so
    /// _start must have run first, which Awake ensures.
    /// </summary>
    private ZalsarioScroll currentScrollView;
    
    /// <summary>
    /// Lights and effect roots of the last centred cell, kept so their sprites can be faded to zero
    /// alpha when another cell is centred.
    /// </summary>
    private GameObject curLights;
    private GameObject curEffect;
    /// <summary>
    /// -1 means no cell has been recorded, so the next onCellChanged always takes the fade-and-swap
    /// branch.
    /// </summary>
    private int currentCellIndex = -1;
    
    /// <summary>
    /// Singleton slot; each Awake overwrites it, so the last dialog created wins.
    /// </summary>
    static private BuildingBuildDlg _instance;
    public static BuildingBuildDlg instance() {
        return _instance;
    }
    
    public void Awake()
    {
        _instance = this;		
		_start();
    }
	
	
	 /// <summary>
	 /// Button currently toggled on; onButtonClick uses it to release the previous selection.
	 /// </summary>
	 private tk2dButton lastClickedButtonOnTopBar;
     public tk2dButton defaultSelectedOnTopBar;	
	 /// <summary>
	 /// Every loop loads the BuildingCell prefab again and instantiates one cell per definition.
	 /// Government type GB6 is skipped. Ornament ids longer than six characters that start with
	 /// OB0005 or OB0046 are skipped too: "OB0005x" is left out, while "OB0005" is kept because of
	 /// the length test.
	 /// </summary>
	 public void _start()
	 {
		NotificationCenter.DefaultCenter.PostNotification(null,"hideMainToolbar");
		Global.InitZLayer(gameObject,Global.ZLayerType.NGUI_1000);
		
		int i = 0;
		BuildingDef tBaseDef = null;
		IList buildings = Definations.instance.getResourceBuildings();
		for (i = 0; i < buildings.Count; i++)
		{
			tBaseDef = (BuildingDef)buildings[i];
			
			GameObject cell_prefab = (GameObject)Resources.Load("BuildingCell");
			BuildingCell cell = (BuildingCell)((GameObject)GameObject.Instantiate(cell_prefab)).GetComponent("BuildingCell");
			cell.setData(tBaseDef);
			cell.showBuildingCell();
			industryScrollView.AddCell(cell.gameObject);
		}
		
		buildings = Definations.instance.getMilitraryBuildings();
		for (i = 0; i < buildings.Count; i++)
		{
			tBaseDef = (BuildingDef)buildings[i];
			
			GameObject cell_prefab = (GameObject)Resources.Load("BuildingCell");
			BuildingCell cell = (BuildingCell)((GameObject)GameObject.Instantiate(cell_prefab)).GetComponent("BuildingCell");
			cell.setData(tBaseDef);
			cell.showBuildingCell();
			militraryScrollView.AddCell(cell.gameObject);
		}
		
		buildings = Definations.instance.getGavenmentBuildings();
		for (i = 0; i < buildings.Count; i++)
		{
			tBaseDef = (BuildingDef)buildings[i];
			if(tBaseDef.typeID == "GB6")
			{
				continue;
			}
			GameObject cell_prefab = (GameObject)Resources.Load("BuildingCell");
			BuildingCell cell = (BuildingCell)((GameObject)GameObject.Instantiate(cell_prefab)).GetComponent("BuildingCell");
			cell.setData(tBaseDef);
			cell.showBuildingCell();
			govScrollView.AddCell(cell.gameObject);
		}
		
		buildings = Definations.instance.getOrnamentBuildings();
		for (i = 0; i < buildings.Count; i++)
		{
			tBaseDef = (BuildingDef)buildings[i];
			if(tBaseDef.typeID.Length > 6 && (tBaseDef.typeID.StartsWith("OB0005")||tBaseDef.typeID.StartsWith("OB0046")))
			{
				continue;
			}
			GameObject cell_prefab = (GameObject)Resources.Load("BuildingCell");
			BuildingCell cell = (BuildingCell)((GameObject)GameObject.Instantiate(cell_prefab)).GetComponent("BuildingCell");
			cell.setData(tBaseDef);
			cell.showBuildingCell();
			dectorsScrollView.AddCell(cell.gameObject);
		}	
		
		// Expansion cells are not created here; updateExpansionScroll assumes the scroll already
		// holds at least two.
		updateExpansionScroll();
		
		// Makes the industry scroll current, so currentScrollView is set before the first Update.
		changeScroll(industryScrollView);
		
		// Only sets the toggle flag; setDisabled is not applied here as it is in onButtonClick.
		if(defaultSelectedOnTopBar)
		  defaultSelectedOnTopBar.ToggleSwitch = true;
        lastClickedButtonOnTopBar = defaultSelectedOnTopBar;		
		
		// changeScroll has just set this through onCellChanged; resetting it makes the next cell
		// change swap the lights again.
		currentCellIndex = -1;
	}
	
	/// <summary>
	/// Called from show: hides the cover, redraws every cell in the four category scrolls, reloads
	/// the expansion definitions, then refreshes the bottom bar from the centred cell when the
	/// current scroll has children.
	/// </summary>
	public void UpdateState()
	{
		// update blackSp
		int x = -2000;
		Vector3 blackPosition = blackSp.gameObject.transform.localPosition;
		blackPosition.x= x;
		blackSp.gameObject.transform.localPosition = blackPosition;
		int i = 0;
		for(i = 0; i < industryScrollView.transform.childCount; i++)
		{
			BuildingCell cell = (BuildingCell)(industryScrollView.transform.GetChild(i)).GetComponent("BuildingCell");
			cell.showBuildingCell();
		}
		for(i = 0; i < militraryScrollView.transform.childCount; i++)
		{
			BuildingCell cell = (BuildingCell)(militraryScrollView.transform.GetChild(i)).GetComponent("BuildingCell");
			cell.showBuildingCell();
		}
		for(i = 0; i < govScrollView.transform.childCount; i++)
		{
			BuildingCell cell = (BuildingCell)(govScrollView.transform.GetChild(i)).GetComponent("BuildingCell");
			cell.showBuildingCell();
		}
		for(i = 0; i < dectorsScrollView.transform.childCount; i++)
		{
			BuildingCell cell = (BuildingCell)(dectorsScrollView.transform.GetChild(i)).GetComponent("BuildingCell");
			cell.showBuildingCell();
		}
		updateExpansionScroll();

		if(currentScrollView != null)
		{
			if(currentScrollView.gameObject.transform.childCount > 0)
			{
				BuildingCell cell = (BuildingCell)(currentScrollView.GetCurrentCell()).GetComponent("BuildingCell");
				DefBase tBaseDef = cell.baseDef;
				updateBottomBar(tBaseDef);									
			}
		}
	}
	
	/// <summary>
	/// Runs every frame. The same lerp value from the current scroll drives both the cell's light
	/// rotation and the bottom bar's alpha.
	/// </summary>
	public void Update()
	{
		Transform currentCell = currentScrollView.GetCurrentCell();
		if(currentCell == null) return;
		BuildingCell cell = (BuildingCell)(currentCell.gameObject.GetComponent("BuildingCell"));
		cell.rotateLight(currentScrollView.GetCurrentCellLerp());
		
		bottomBar.UpdateBottomBarAlpha(currentScrollView.GetCurrentCellLerp());
		
		if(isInExpand)
		{
			// Index 0 shows expandBtn, index 1 shows epnMBtn with the ExpandDef cash cost as text,
			// and any other index shows getVBtn.
			int index = currentScrollView.GetCurIndex();
			
				if(index == 0)
				{
					this.expandBtn.active = true;
					this.epnMBtn.gameObject.SetActiveRecursively(false);
					this.getVBtn.gameObject.SetActiveRecursively(false);
				}else if(index == 1)
				{
					this.epnMBtn.gameObject.SetActiveRecursively(true);
					this.getVBtn.gameObject.SetActiveRecursively(false);
					this.expandBtn.active = false;
					// Assumes the cell at index 1 carries an ExpandDef, which
					// updateExpansionScroll assigns.
					ExpandDef expandDef = (ExpandDef)cell.baseDef;
					PelrotoUtilty.setTextWithShadow(this.expandText,expandDef.cost.cash.ToString());
				}else
				{
					this.getVBtn.gameObject.SetActiveRecursively(true);
					this.epnMBtn.gameObject.SetActiveRecursively(false);
					this.expandBtn.active = false;
				}
		}
		
	}
	
	/// <summary>
	/// Overwrites the definitions of expansion cells 0 and 1 with the first two entries of
	/// getCurrentExpands. Both the scroll and the list need at least two entries, and any later
	/// cell keeps its definition.
	/// </summary>
	public void updateExpansionScroll ()
	{
		for(int i = 0; i < 2; ++i)
		{
			BuildingCell cell = (BuildingCell)(expansionScrollView.GetCellByIndex(i)).GetComponent("BuildingCell");
			cell.baseDef = ExpandManager.instance.getCurrentExpands()[i];
		}
	}
	
	
	/// <summary>
	/// The index arrives as an object from BooCallable and is converted with Convert.ToInt32. The
	/// checks run in order (locked, population, cash, resources), each one aborts, and all of them
	/// use the level 0 cost.
	/// </summary>
	public void onCellClicked (object index)
	{
		if(clickDirty) return;
		clickDirty = true;
			// A 0-to-0 ValueTo acts only as a one-second timer: updateClickDirty clears the flag
			// on completion, and OnNothing is the empty update hook it calls. The flag stays set
			// even when a check below aborts.
			iTween.ValueTo(base.gameObject, new Hashtable
			{
				{"from",0},
				{"to",0},
				{"delay",1f},
				{"onupdate","OnNothing"},
				{"oncomplete","updateClickDirty"}
			});
				
			Transform currentCell = currentScrollView.GetCellByIndex(Convert.ToInt32(index));
			
			BuildingCell cell = (BuildingCell)(currentCell.gameObject.GetComponent("BuildingCell"));
			BuildingDef baseDef = (BuildingDef)cell.baseDef;
			
			if(cell.isLocked)
			{
				Debug.Log("this building is locked");
				return;
			}
			
			if(!cell.checkPopulation(baseDef.levels[0].cost))   //  don't have enough population
			{
				AnalyticsReporter.reportEvent("Order_fail_population","orderID",baseDef.typeID);
				CommonDlg.Show(Localization.instance.Get("POPULATION"),Localization.instance.Get("not_enough_population_to_do"),null,ButtonType.OK,null,"hideCover");
				return;
			}
			
			if(!cell.checkCash(baseDef.levels[0].cost))   //  don't have enough cash
			{
				CommonDlg.ShowNotEnoughCarrots(this,"onBuyCash","tp0002","Order_"+ baseDef.typeID+"_fail_cash");
				return;
			}
			
			if(!cell.checkCost(baseDef.levels[0].cost))   //  don't have enough resources
			{
				Debug.Log("you cannot have enough resources");
				AnalyticsReporter.reportEvent("Order_fail_res","orderID",baseDef.typeID);
				CommonDlg.Show(Localization.instance.Get("OOPS")+"!",Localization.instance.Get("not_enough_res"),null,ButtonType.OK,null,"hideCover");
				
				return;
			}
			
			// Type ids with the OB prefix go to the ornament path; all other ids go to the normal
			// building path.
			if(cell.baseDef._typeId.StartsWith("OB"))
				MapController.instance.createNewOrnamentBuilding(cell.baseDef._typeId);
			else
				MapController.instance.createNewBuilding(cell.baseDef._typeId);
			
			hide();			
		}

    /// <summary>
    /// Passed by name to ShowNotEnoughCarrots. OK opens the purchase dialog; either way the cover
    /// is moved away.
    /// </summary>
    public void onBuyCash(ButtonType msg)
		{
			if(ButtonType.OK == msg)
			{
				GameObject SuperCarrotsDlgPrefab = (GameObject)Resources.Load("SuperCarrotsDlg");
				SuperCarrotsDlg SuperCarrotsDlg = (SuperCarrotsDlg)((GameObject)GameObject.Instantiate(SuperCarrotsDlgPrefab)).GetComponent("SuperCarrotsDlg");
			}
			hideCover();
		}
		
	    /// <summary>
	    /// Set on a click and cleared one second later by updateClickDirty, so repeated clicks in
	    /// that window are ignored.
	    /// </summary>
	    bool clickDirty;
		public void OnNothing(){
		}
		public void updateClickDirty(){
			clickDirty = false;
		}
	
	/// <summary>
	/// Wired as the expansion scroll's click handler; it ignores the clicked index and uses the
	/// scroll's current index. The cover is moved on screen first and is cleared later by hideCover
	/// through the dialog callbacks or UpdateState.
	/// </summary>
	public void onClickExpandButton()
	{
		
		int x = 512;
		var blackCorverPos = blackSp.gameObject.transform.localPosition;
		blackCorverPos.x = x;
		blackSp.gameObject.transform.localPosition = blackCorverPos;
		Transform currentCell = currentScrollView.GetCurrentCell();
		if(currentCell == null ) return;
		
		int index = currentScrollView.GetCurIndex();
		
		// Index 2 opens the PVE map dialog instead of expanding.
		if(index == 2)
		{
			GameObject pvcmap_prefab = (GameObject)Resources.Load("pelrotoPrefab/PveMapDlg");
			PveMapDlg pveDlg = (PveMapDlg)((GameObject)GameObject.Instantiate(pvcmap_prefab)).GetComponent("PveMapDlg");
			pveDlg.show();
		}else
		{
			BuildingCell cell = (BuildingCell)(currentCell.gameObject.GetComponent("BuildingCell"));
			ExpandDef expandDef = (ExpandDef)cell.baseDef;	
			// Both checks write into the same table; its contents are not read here.
			Hashtable res = new Hashtable();
		
			// don't have enough cash
			if(! Game.instance.myNation.s_basicInfo.checkCash(expandDef.cost, res))
			{
				CommonDlg.ShowNotEnoughCarrots(this,"onBuyCash","tp0002","Expand_not_enough_cash");
				
				return;
			}
			// don't have enough resources
			if(! Game.instance.myNation.s_basicInfo.checkCost(expandDef.cost,res))
			{
				Debug.Log("you do not have enough resources");
				CommonDlg.Show(Localization.instance.Get("OOPS")+"!",Localization.instance.Get("not_enough_res"),null,ButtonType.OK,this,"hideCover");
				AnalyticsReporter.reportEvent("Expand_not_enough_resources");
				return;
			}
			// enough		
			
			MapController.instance.expandCost = expandDef.cost;
			MapController.instance.beginExpand();
			Log.Debug("Expand with ");
		}
		hide();
	}
	
	public void onClickGetVBtn()
	{
		
	}
	
	/// <summary>
	/// Called by the scroll's change event and directly by changeScroll. The bottom bar is always
	/// refreshed; only a different index fades the previous cell's light and effect sprites and
	/// records the new cell's.
	/// </summary>
	public void onCellChanged(int newindex)
	{
		Transform currentCell = currentScrollView.GetCellByIndex(newindex);
		BuildingCell cell = (BuildingCell)(currentCell.gameObject.GetComponent("BuildingCell"));		
		DefBase tBaseDef = cell.baseDef;
		
		updateBottomBar(tBaseDef);
		
		if(currentCellIndex != newindex)
		{
			if(curLights != null)
			{			
				for(int i = 0; i < curLights.transform.childCount; i ++)
				{
					GameObject light = curLights.transform.GetChild(i).gameObject;
					tk2dBaseSprite lightSprite = (tk2dBaseSprite)light.GetComponent("tk2dBaseSprite");
					Color color = lightSprite.color;
					color.a = 0;
					lightSprite.color = color;
				}
			}
			
			if(curEffect != null)
			{
				for(int i = 0; i < curEffect.transform.childCount; i ++)
				{
					GameObject effect = curEffect.transform.GetChild(i).gameObject;
					tk2dBaseSprite lightSprite = (tk2dBaseSprite)effect.GetComponent("tk2dBaseSprite");
					Color color = lightSprite.color;
					color.a = 0;
					lightSprite.color = color;
				}
			}
			
			curEffect = cell.newEffect;
			curLights = cell.lights;
			
			currentCellIndex = newindex;
			
		}
		
		// The boost badge appears only when the shown time is not "0m 0s" and speedup_building is
		// below 1. For example, 0.75 gives (1 - 0.75) * 100 = 25, shown as "25%".
		if(bottomBar.midText.text != "0m 0s")
		{
			if(EvsarixManager.getInstance().speedup_building < 1)
			{
				BoostImg.SetActiveRecursively(true);
				BoostRate.text = ((1-EvsarixManager.getInstance().speedup_building)*100) + "%";
				BoostRateShadow.text = ((1-EvsarixManager.getInstance().speedup_building)*100) + "%";
			}
			else
			{
				BoostImg.SetActiveRecursively(false);
			}
		}
		else
		{
			BoostImg.SetActiveRecursively(false);
		}
		
	}
	
	/// <summary>
	/// For a BuildingDef, the level 0 build time is shown with its two largest units. Thus 1d 5h
	/// 30m gives "1","5" through day_hour, 0d 2h 15m gives "2","15" through hour_minute, and 45s
	/// gives "0","45" through minute_second. The description falls back to level 0's text when the
	/// building's own text is empty.
	/// </summary>
	public void updateBottomBar(DefBase t_def)
	{
		if(t_def is BuildingDef)
		{
			BuildingDef buildingDef = (BuildingDef)t_def;
			
				string _timeText=null;
							
				if(buildingDef.getLevelDef(0).cost.time.Days > 0)
				{
					_timeText = string.Format(Localization.instance.Get("day_hour"),
							    buildingDef.getLevelDef(0).cost.time.Days.ToString(),
							    buildingDef.getLevelDef(0).cost.time.Hours.ToString());
				}
				else if(buildingDef.getLevelDef(0).cost.time.Hours > 0)
				{
					_timeText = string.Format(Localization.instance.Get("hour_minute"),
							    buildingDef.getLevelDef(0).cost.time.Hours.ToString(),
							    buildingDef.getLevelDef(0).cost.time.Minutes.ToString());
				}
				else
				{				
					_timeText=  string.Format(Localization.instance.Get("minute_second"),
							    buildingDef.getLevelDef(0).cost.time.Minutes.ToString(),
							    buildingDef.getLevelDef(0).cost.time.Seconds.ToString());
				}			
				
				if(!string.IsNullOrEmpty(buildingDef.desc))
					bottomBar.updateBottomBar(buildingDef._desc, _timeText, buildingDef.getLevelDef(0).cost);
				else
					bottomBar.updateBottomBar(buildingDef.levels[0]._desc, _timeText, buildingDef.getLevelDef(0).cost);
		}
		else
		{
			// Any other definition is treated by the scroll index: index 2 shows the voucher text
			// with a fresh empty cost, and other indices show the expansion text with the
			// ExpandDef cost. Neither shows a time.
			int index = currentScrollView.GetCurIndex();
			if(index == 2)
			{
				CommonCostDef cost = new CommonCostDef();
				bottomBar.updateBottomBar(Localization.instance.Get("get_voucher_on_battle"),null, cost);
			}else
			{
				ExpandDef expandDef = (ExpandDef)t_def;
				bottomBar.updateBottomBar(Localization.instance.Get("expansion_desc"),null, expandDef.cost);
			}
		}
	}
			
		
		/// <summary>
		/// Hides ads, pushes the overlay, snaps y to -770, then after 0.4 s rises by 1000 - 230 =
		/// 770 over 0.5 s, which cancels the -770 start. UpdateState runs at once, while the dialog
		/// is still sliding.
		/// </summary>
		public void show()
		{
			AdvertisementManager.getInstance().adShow(false);
			OverlayManager.instance().push(gameObject);
			
			float specialY = -770;
			var pos = transform.localPosition;
			pos.y = specialY;
			transform.localPosition = pos;
			iTween.MoveBy(gameObject,new Hashtable
				{
					{"y",1000-230},
					{"time",.5f},
					{"delay",.4f}
				});
			
			UpdateState();
		}
		
	
	/// <summary>
	/// Posts the showMainToolbar notification, the counterpart of the hide sent in _start; a build
	/// from onCellClicked closes the dialog through hide and does not post it.
	/// </summary>
	public void onBackBtn ()
	{
		hide();		
		NotificationCenter.DefaultCenter.PostNotification(this,"showMainToolbar");		
	}
	
	/// <summary>
	/// Slides down by 1200 over 0.5 s, but pops the overlay and re-enables ads immediately rather
	/// than when the tween ends; the object itself is not destroyed.
	/// </summary>
	public void hide()
	{
		iTween.MoveBy(gameObject, new Hashtable
			{
				{"y",-1200},
				{"time",.5f}
			});

		
		
		OverlayManager.instance().pop(gameObject);
		AdvertisementManager.getInstance().adShow(true);
	}
	
	/// <summary>
	/// The outgoing scroll loses its cell-changed callback so it no longer drives the bottom bar.
	/// The expansion scroll gets a lambda that drops the index argument. Calling onCellChanged at
	/// the end syncs the bottom bar to the new scroll's current cell.
	/// </summary>
	void changeScroll(ZalsarioScroll scroll)
	{
		hideCover();
		if(currentScrollView!= null)
		{
			currentScrollView.gameObject.transform.localPosition = scrollViewPositionOutScreen;
			currentScrollView.OnCellChangedEvent = null;
		}
		currentScrollView = scroll;
		currentScrollView.gameObject.transform.localPosition = scrollViewPositionInScreen;
		if(scroll == expansionScrollView)
			currentScrollView.OnClickEvent = new BooCallable((Action<object>)(i => onClickExpandButton()));
		else
			currentScrollView.OnClickEvent = new BooCallable(onCellClicked);
		currentScrollView.OnCellChangedEvent = new BooCallable(onCellChanged);

		int curindex = scroll.GetCurIndex();
		
		onCellChanged(curindex);
	}
		
    
    public void onIndustryBtn(tk2dButton button)
    {
        onButtonClick(button, industryScrollView);
    }
	
	public void onMilitraryBtn(tk2dButton button)
	{
		onButtonClick(button, militraryScrollView);
	}
	
	public void onGovBtn(tk2dButton button)
	{
		onButtonClick(button, govScrollView);
	}
	
	public void onDectorsBtn(tk2dButton button)
	{
		onButtonClick(button, dectorsScrollView);
	}
	
	public void onExpansionBtn(tk2dButton button)
	{
		onButtonClick(button, expansionScrollView);
	}
	
	/// <summary>
	/// The previous button is untoggled and re-enabled, and the new one is toggled and disabled so
	/// it cannot be pressed again. changeScroll runs before switchBtn.
	/// </summary>
	public void onButtonClick(tk2dButton button, ZalsarioScroll scroll)
    {
		
		if( null != lastClickedButtonOnTopBar)
		{
			lastClickedButtonOnTopBar.ToggleSwitch = false;
            lastClickedButtonOnTopBar.setDisabled(false);
		}
		lastClickedButtonOnTopBar = button;
		lastClickedButtonOnTopBar.ToggleSwitch = true;
		lastClickedButtonOnTopBar.setDisabled(true);
		
		changeScroll(scroll);
		
		if(button == expansionBtn)
		{
			switchBtn(true);
		}else {
			switchBtn(false);
		}
    }
	
	/// <summary>
	/// Returns early when the layout already matches. Expand mode puts the three expand buttons at
	/// x 512 and moves midBottom to x -2000; normal mode parks the buttons at x -1000 and returns
	/// midBottom to x -836.
	/// </summary>
	public void switchBtn(bool isBtn)
	{
		if (isBtn == isInExpand) return;
		if(isBtn)
		{
			int x = 512;
			var epn_pos = this.epnMBtn.transform.localPosition;
			epn_pos.x = x;
			this.epnMBtn.transform.localPosition = epn_pos;
			
			int x1 = 512;
			var exp_pos = this.expandBtn.transform.localPosition;
			exp_pos.x = x1;
			this.expandBtn.transform.localPosition = exp_pos;
			
			var viego_pos= this.getVBtn.transform.localPosition;
			int x2 = 512;
			viego_pos.x = x2;
			this.getVBtn.transform.localPosition = viego_pos;
			
			int x3 = -2000;
			var mid_pos = this.bottomBar.midBottom.transform.localPosition;
			mid_pos.x = x3;
			this.bottomBar.midBottom.transform.localPosition = mid_pos;
			
		}else
		{
			int x = -1000;
			var epn_pos = this.epnMBtn.transform.localPosition;
			epn_pos.x = x;
			this.epnMBtn.transform.localPosition = epn_pos;
			
			int x1 = -1000;
			var exp_pos = this.expandBtn.transform.localPosition;
			exp_pos.x = x1;
			this.expandBtn.transform.localPosition = exp_pos;
			
			var viego_pos= this.getVBtn.transform.localPosition;
			int x2 = -1000;
			viego_pos.x = x2;
			this.getVBtn.transform.localPosition = viego_pos;
			int x3 = -836;
			var mid_pos = this.bottomBar.midBottom.transform.localPosition;
			mid_pos.x = x3;
			this.bottomBar.midBottom.transform.localPosition = mid_pos;
		}
		isInExpand = isBtn;
	}
	
	 #region instance functions
	 /// <summary>
	 /// Keys must match these spellings exactly, and an unknown string does nothing.
	 /// </summary>
	 public void selecteCategory(string category)
    {
        switch (category)
        {
            case "Industry":
                onIndustryBtn(industryBtn);
                break;
            case "Goverment":
                onGovBtn(govBtn);
                break;
            case "Militrary":
                onMilitraryBtn(militraryBtn);
                break;
            case "Dectors":
                onDectorsBtn(dectorsBtn);
                break;
            case "Expansion":
                onExpansionBtn(expansionBtn);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Coroutine, so it must be started with StartCoroutine. After a 0.01 s wait it scans the
    /// current scroll's children in order and floats to the first one whose _typeId matches; with
    /// no match the scroll stays put.
    /// </summary>
    public IEnumerator focusOnCellByFuId(string uniteId)
    {
        yield return new WaitForSeconds(0.01f);
		for(int i = 0;i<currentScrollView.gameObject.transform.childCount;i++)
		{
			GameObject go_child = currentScrollView.gameObject.transform.GetChild(i).gameObject;
	        BuildingCell cell = (BuildingCell)go_child.GetComponent("BuildingCell");
	        if(cell.baseDef._typeId == uniteId)
	        {
	            this.currentScrollView.FloatToByIndex(i);
	            break;
	        }
		}
    }
	
	/// <summary>
	/// Moves the cover to x -2000. It is also named as a string callback for CommonDlg, so its name
	/// must stay as it is.
	/// </summary>
	public void hideCover()
	{
		int x = -2000;
		var blackCorverPos = blackSp.gameObject.transform.localPosition;
		blackCorverPos.x = x;
		blackSp.gameObject.transform.localPosition = blackCorverPos;
	}
	
	/// <summary>
	/// The Android back key takes the same path as the back button, which also restores the main
	/// toolbar.
	/// </summary>
	public void onAndroidHome()//for android back key
	{
		onBackBtn();
	}
	#endregion
}
