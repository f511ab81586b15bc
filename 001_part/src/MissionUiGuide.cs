/*
 * Turns a mission target into guidance on screen. Guide closes the mission UI and routes on the
 * target's type string to a helper. The helper either selects and focuses a building already on
 * the map, opens a speed-up or production dialog for it, or opens the build, campaign or social
 * menus at the matching entry. Helpers share MapController.instance.activeDecor: they set it
 * before calling FocusOnMapDecor or the MapController dialogs that act on it. Order ids become
 * building type ids through the Definations tables, then placed decors through the map's
 * TMXMapRender.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class MissionUiGuide : MonoBehaviour
{
	[System.NonSerialized]
	public static MissionUiGuide _instance;
	private MissionTarget target = null;
	
	/// <summary>
	/// Returns the shared instance, creating it on its own GameObject on first call so its
	/// coroutines can run.
	/// </summary>
	public static MissionUiGuide getInstance()
	{
		if(null == _instance)
		{
			_instance = new GameObject("MissionUiGuide").AddComponent<MissionUiGuide>();
		}
		
		return _instance;
	}
	
	public virtual void  Guide(MissionTarget target, MissionTargetDef targetDef)
	{
		
		// A null or already finished target is ignored before anything else, so in that case the
		// mission UI stays open.
		if(null==(target) || true==target.CheckIsFinished()){
			return;
		}
		
		this.target = target;
		
		MissionUI.instance.onBackBtnClick();
		
		// The type string is matched exactly. Types whose branch returns, and any unlisted type,
		// end with only the mission UI closed. AddFriend and InviteFriend get the same handling.
		var i = target.s_type;
		
		if (i == "CreateFightUnit") {
			Guid_CreateFightUnit(target.s_targetName);
		} else if(i=="CreateBuilding"){
			CreateBuilding(target.s_targetName, targetDef.count);
		} else if(i=="UpgradeFightUnit"){
			return;
		} else if(i=="UpgradeBuilding"){
			UpgradeBuilding(target.s_targetName);
		} else if(i=="UnlockOrder"){
			return;
		} else if(i=="SelectEliteForce"){
			return;
		} else if(i=="Pve"){
			Pve(target.s_targetName);
		} else if(i=="ExtendMap"){
			ExtendMap();
		} else if(i == "PlaceFightUnit"){
			PlaceFightUnit(target.s_targetName);
		} else if(i=="PlaceBuilding"){
			return;
		} else if(i=="Harvest"){
			Harvest(target.s_targetName);
		} else if(i=="IncreasePop"){
			IncreasePop(target.s_count);
		} else if(i=="AddEnemy"){
			return;
		} else if(i=="AddFriend"){
			InviteFriend();
		} else if(i=="InviteFriend"){
			InviteFriend();
		} else if(i=="Visit"){
			Visit();
		} else if(i=="Interact"){
			return;
		} else if(i=="Invade"){
			return;
		} else if(i=="Occupied"){
			return;
		} else if(i=="OccupiedThirdParty"){
			return;
		} else if(i=="BeOccupied"){
			return;
		} else if(i=="Counterattack"){
			return;
		} else if(i=="DefeatEnemy"){
			return;
		} else if(i=="ZoomOutMap"){
			return;
		} else if(i=="ZoomInMap"){
			return;
		}
	}

	/// <summary>
	/// Finds the military building type that produces this order and guides by its state. Under
	/// construction opens a construction speed-up, at home only. Idle marks and focuses it.
	/// Producing opens a production speed-up flagged for government buildings. Any other state
	/// opens its product dialog for this order. With no such building placed, the build dialog
	/// opens on Militrary and scrolls to it.
	/// </summary>
	private void  Guid_CreateFightUnit(string orderId)
	{
		string srcBuildingId = GetBuildingIdByOrderId(orderId);
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		MapDecor srcBuildingDecor = render.getDecor(srcBuildingId);
		if(null!=srcBuildingDecor){
			MapController.instance.activeDecor = srcBuildingDecor;
			var buidling = (Building)MapController.instance.activeDecor.model;
			if(Building.STATE.STATE_BUILDING == buidling.state){
				// Away from home no dialog opens; the case is only logged.
				if(Game.instance.atHome()){
					MapController.instance.createSpeedUpDlg("contruction", false);
				}else{
					Log.Debug("count down to help building");
				
				}
			}else if(Building.STATE.STATE_IDLE == buidling.state){
				MapController.instance.setBuildingMark();
				FocusOnMapDecor();
			}else if(Building.STATE.STATE_PRODUCTING == buidling.state){
				if(Game.instance.atHome()){
					if(true==buidling.IsGovermentBuilding){
						MapController.instance.createSpeedUpDlg("production", true);
					}else{
						MapController.instance.createSpeedUpDlg("production", false);
					}
				}else{
					Log.Debug("count down to help product");
				}
			}else{
				MapController.instance.openProductDlg(orderId);
			}
		}else{
			MainMenuDlg.openBuildingBuildDlg();
			BuildingBuildDlg.instance().selecteCategory("Militrary");
			StartCoroutine(BuildingBuildDlg.instance().focusOnCellByFuId(srcBuildingId));
		}
	}
	
	/// <summary>
	/// The first military definition that lists orderId at any of its levels wins, in list order;
	/// null is returned when none does.
	/// </summary>
	private string GetBuildingIdByOrderId(string orderId){
		IList buildings = null;
		buildings = Definations.instance.getMilitraryBuildings();

		BuildingDef buidlingDef = null;
		int i;
		int j;
		BuildingLevelDef buildingLevelDef;
		int k;
		String order_string;
		for(i=0; i<buildings.Count; ++i){
			buidlingDef = (BuildingDef)buildings[i];
			for(j=0; j<buidlingDef.levels.Length; ++j){
				buildingLevelDef = buidlingDef.levels[j];
				for(k=0; k<buildingLevelDef.orderIDs.Length; ++k){
					order_string = buildingLevelDef.orderIDs[k];
					if(orderId == order_string){
						return buidlingDef.typeID;
					}
				}
			}
		}
		return null;
	}
	
	private bool CheckIsBuildingExist(string buildingId)
	{
		return false;
	}
	
	private Building GetProductingBuilding(string orderId, Building[] buildings)
	{
		return (Building)null;
	}
	
	/// <summary>
	/// Follows the same state-based guidance as Guid_CreateFightUnit, but over resource buildings,
	/// with the Industry category as the fallback.
	/// </summary>
	private void  Harvest(string orderId)
	{
		// Ids starting res0 to res3 are rewritten to fixed RO ids, e.g. "res2..." becomes "RO200";
		// other ids pass through unchanged.
		if(orderId.StartsWith("res0"))  orderId = "RO000"; //GOLD
		else if(orderId.StartsWith("res1"))  orderId = "RO100"; //RUBBER
		else if(orderId.StartsWith("res2"))  orderId = "RO200"; //ORE
		else if(orderId.StartsWith("res3"))  orderId = "RO300"; //OIL
		
		string srcBuildingId = GetHarvestBuildingID(orderId);
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		MapDecor srcBuildingDecor = render.getDecor(srcBuildingId);
		if(null!=srcBuildingDecor){
			MapController.instance.activeDecor = srcBuildingDecor;
			var buidling = (Building)MapController.instance.activeDecor.model;
			if(Building.STATE.STATE_BUILDING == buidling.state){
				if(Game.instance.atHome()){
					MapController.instance.createSpeedUpDlg("contruction", false);
				}else{
					Log.Debug("count down to help building");
				
				}
			}else if(Building.STATE.STATE_IDLE == buidling.state){
				MapController.instance.setBuildingMark();
				FocusOnMapDecor();
			}else if(Building.STATE.STATE_PRODUCTING == buidling.state){
				if(Game.instance.atHome()){
					if(true==buidling.IsGovermentBuilding){
						MapController.instance.createSpeedUpDlg("production", true);
					}else{
						MapController.instance.createSpeedUpDlg("production", false);
					}
				}else{
					Log.Debug("count down to help product");
				}
			}else{
				// The product dialog receives the rewritten RO id, not the original res id.
				MapController.instance.openProductDlg(orderId);
			}
		}else{
			MainToolBar.instance.clickBtn_dirty=false;
			MainMenuDlg.openBuildingBuildDlg();
			BuildingBuildDlg.instance().selecteCategory("Industry");
			StartCoroutine(BuildingBuildDlg.instance().focusOnCellByFuId(srcBuildingId));
		}
	}
	
	/// <summary>
	/// For RO ids both sides drop the character at index 3 before comparing, so "RO100" reduces to
	/// "RO10" and matches any order of the form "RO1x0".
	/// </summary>
	private string GetHarvestBuildingID(string orderId/*RO000*/){
		IList buildings = null;
		buildings = Definations.instance.getResourceBuildings();

		BuildingDef buidlingDef = null;
		int i;
		int j;
		BuildingLevelDef buildingLevelDef;
		int k;
		String order_string;
		String orderid2;
		String orderid2_string;
		for(i=0; i<buildings.Count; ++i){
			buidlingDef = (BuildingDef)buildings[i];
			for(j=0; j<buidlingDef.levels.Length; ++j){
				buildingLevelDef = buidlingDef.levels[j];
				for(k=0; k<buildingLevelDef.orderIDs.Length; ++k){
					order_string = buildingLevelDef.orderIDs[k];
					orderid2 = orderId;
					orderid2_string = order_string;
					
					if(orderId.StartsWith("RO")){
						orderid2 = orderId.Substring(0, 3)+orderId.Substring(4, 1);
						orderid2_string = order_string.Substring(0, 3)+order_string.Substring(4, 1);
					}
					
					if(orderid2 == orderid2_string){
						return buidlingDef.typeID;
					}
				}
			}
		}
		return null;
		
	}
	
	/// <summary>
	/// Enters editing mode first, then treats orderID as a decor id. A placed decor becomes active,
	/// gets the placement guide and is focused. Otherwise the same string goes to
	/// Guid_CreateFightUnit as an order id.
	/// </summary>
	private void PlaceFightUnit(string orderID)
	{
		MainMenuDlg.goEditingMode();
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		MapDecor srcBuildingDecor = render.getDecor(orderID);
		if(null!=srcBuildingDecor){
			MapController.instance.activeDecor = srcBuildingDecor;
			
			MapController.instance.placeFuGuide();
			
			FocusOnMapDecor();
		}else{
			Guid_CreateFightUnit(orderID);
		}
	}
	

	/// <summary>
	/// Only the part of targetName before the first '-' is used. Values under 10 give "MAP_" plus
	/// that part, e.g. "3-5" gives "MAP_3". Larger ones give "MAP_branch_" plus the character at
	/// index 2, e.g. "105-1" gives "MAP_branch_5".
	/// </summary>
	private void Pve(string targetName)
	{
		MainToolBar.instance.clickBtn_dirty=false;
		MainToolBar.instance.onCampaigns();
		var pve_map_info = targetName.Split(new char[]{"-"[0]});
		String map_gameobj_name = null;
		if(UnityBuiltins.parseInt((String)pve_map_info[0]) < 10){
			map_gameobj_name = "MAP_"+pve_map_info[0];
		}else{
			map_gameobj_name = "MAP_branch_"+((String)pve_map_info[0]).Substring(2,1);
		}
		var map = GameObject.Find(map_gameobj_name).transform.gameObject.GetComponent<MapPlate>() as MapPlate;

		map.mapPlateClicked();
		
		// After the plate is clicked, any open boss-wanted dialog, found by its clone name, is
		// dismissed.
		GameObject bossWantedDlgObj = GameObject.Find("BossWantedDlg(Clone)") as GameObject;
		if(null!=bossWantedDlgObj){
			BossWantedDlg bossInfoDlg = bossWantedDlgObj.GetComponent("BossWantedDlg") as BossWantedDlg;
			if(null!=bossInfoDlg){
				bossInfoDlg.DestroyBossWantedDlg();
			}
		}
	}
	
	/// <summary>
	/// Names not starting with "MB" lose everything from the first '_', e.g. "RB2_3" becomes "RB2".
	/// If a building decor of that id is found, guidance stops at the construction speed-up and the
	/// build dialog is not opened.
	/// </summary>
	private void  CreateBuilding(string targetName, int count)
	{
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		var building_id = targetName;
		if(targetName.StartsWith("MB") == false){
			var target_info = targetName.Split(new char[]{"_"[0]});
			building_id = target_info[0] as String;			
		}
		var count2 = render.getDecorCount(building_id);

		MapDecor buildDecor = render.getBuidingDecor(building_id);
		if(null != buildDecor){
			if(Game.instance.atHome()){
				MapController.instance.activeDecor = buildDecor;
				MapController.instance.createSpeedUpDlg("contruction", false);
			}else{
				Log.Debug("count down to help building");
				
			}
			return;
		}
		
		OpenBuildingBuildDlg(targetName);
		
		StartCoroutine(BuildingBuildDlg.instance().focusOnCellByFuId(building_id));
	}
	
	/// <summary>
	/// Picks the category from the prefix GB, MB, RB or OB; any other prefix leaves the category as
	/// openBuildingBuildDlg set it.
	/// </summary>
	private void OpenBuildingBuildDlg(string targetName)
	{
		MainToolBar.instance.clickBtn_dirty=false;
		MainMenuDlg.openBuildingBuildDlg();
		if(targetName.StartsWith("GB")){
			BuildingBuildDlg.instance().selecteCategory("Goverment");
		}else if(targetName.StartsWith("MB")){
			BuildingBuildDlg.instance().selecteCategory("Militrary");
		}else if(targetName.StartsWith("RB")){
			BuildingBuildDlg.instance().selecteCategory("Industry");
		}else if(targetName.StartsWith("OB")){
			BuildingBuildDlg.instance().selecteCategory("Dectors");
		}		
	}
	
	/// <summary>
	/// Visits the first friend whose id is the string "98", then hides the social dialog; with no
	/// match the dialog stays open.
	/// </summary>
	private void Visit()
	{
		MainToolBar.instance.clickBtn_dirty=false;
		MainMenuDlg.openSocialDlg();
		
		var islands = SocialManager.instance.getFriends();
		var i = 0;
		for(i=0; i<islands.Count; ++i){
			var player = islands[i] as Player;
			if("98" == player.id){
				SocialDlg.instance().friendsUI.curPlayer = player;
				SocialDlg.instance().friendsUI.onVisitBtn();
				SocialDlg.instance().hide();
				break;
			}
		}
	}
	
	/// <summary>
	/// If the map's building population is below residualCount (say 3 against 5), the build dialog
	/// scrolls to "GB0". Otherwise a building that can add population gets a construction speed-up
	/// at home; if none exists, nothing happens.
	/// </summary>
	private void IncreasePop(int residualCount)
	{
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		var popCount = render.getPopulationOfBuidingDecor();
		if(popCount<residualCount){
			MainToolBar.instance.clickBtn_dirty=false;
			MainMenuDlg.openBuildingBuildDlg();
			BuildingBuildDlg.instance().selecteCategory("Goverment");
			StartCoroutine(BuildingBuildDlg.instance().focusOnCellByFuId("GB0"));
		}else{
			MapDecor buildDecor = render.getBuidingDecorOfCanAddPop();
			if(null != buildDecor){
				if(Game.instance.atHome()){
					MapController.instance.activeDecor = buildDecor;
					MapController.instance.createSpeedUpDlg("contruction", false);
				}else{
					Log.Debug("count down to help building");
				}
			}
		}
	}
	
	private void InviteFriend()
	{
		MainToolBar.instance.clickBtn_dirty=false;
		MainMenuDlg.openSocialDlg();
	}
	
	private void ExtendMap()
	{
		MainToolBar.instance.clickBtn_dirty=false;
		MainMenuDlg.openBuildingBuildDlg();
		BuildingBuildDlg.instance().selecteCategory("Expansion");
	}
	
	/// <summary>
	/// A placed building gets its product dialog opened with no order, then its upgrade button
	/// pressed. An unplaced one falls back to the Industry category whatever its prefix.
	/// </summary>
	private void  UpgradeBuilding(string targetName)
	{
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		var target_info = targetName.Split(new char[]{"_"[0]});
		var srcBuildingDecor = render.getDecor(target_info[0] as String);

		if(null!=srcBuildingDecor){
			MapController.instance.activeDecor = srcBuildingDecor;
			MapController.instance.openProductDlg(null);
			MapController.instance.producingdlg.onUpgradeBtn();
		}else{
			MainToolBar.instance.clickBtn_dirty=false;
			MainMenuDlg.openBuildingBuildDlg();
			BuildingBuildDlg.instance().selecteCategory("Industry");
			StartCoroutine(BuildingBuildDlg.instance().focusOnCellByFuId(target_info[0] as String));
		}
	}
	
	/** ui operation **/
	private void  OpenDialog(string dialogName)
	{
		
	}
	
	/// <summary>
	/// Needs activeDecor set by the caller. The anchor is shifted by round(6 / (scaleDirty /
	/// START_ZOOM)) tiles toward lower coordinates on both axes: a ratio of 1 gives (-6,-6), a
	/// ratio of 2 gives (-3,-3).
	/// </summary>
	private void  FocusOnMapDecor()
	{
		var render = MapController.instance.tileMapObject.GetComponent("TMXMapRender") as TMXMapRender;
		var scaleBefore = render.scaleDirty;
		scaleBefore /= Config.START_ZOOM;
		render.FocusTile(MapController.instance.activeDecor.anchorTileCord + new Vector2(-Mathf.Round(6.0f/scaleBefore), -Mathf.Round(6.0f/scaleBefore)));
	}
	
	/** deprecated: instead with specific ui operation **/
	private void  EditMapDecor(GameObject mapDecor)
	{
		
	}
	
	private void  MakeAnArrowToPointBuilding(GameObject building)
	{
		
	}
	
	private void  SetMapState(string state)
	{
		
	}
}
