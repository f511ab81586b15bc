/*
 * Turns taps and drags on the home map into actions chosen by state: in Home a tap harvests,
 * speeds up or opens production, and while visiting it helps; in Edit it selects, moves, sells or
 * restores decors; in Expand and Attack it moves a sized indicator. activeDecor, creating, oldCord
 * and oldFlip carry one edit from select or beginPlacing to onOK or onCancel, and both of these
 * clear them. The indicator is itself a MapDecor added to the map, and hideIndicator takes it off
 * again. confirmAttack builds an AttackContext from the indicated block and loads the Battle
 * scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The home map's input and modes: taps on tiles (OnTap "x,y", drags as OnDrag "dx,dy"), edit mode
/// (place, move, flip, sell), land expansion, production and speed-up, help while visiting, attacks.
/// </summary>
[Serializable]
public class MapController : MonoBehaviour
{
	[NonSerialized]
	public static MapController instance;

	/// <summary>
	/// Kept in the int field state; no member has the value 4.
	/// </summary>
	public enum State { Home = 0, Attack = 1, Edit = 2, Battle = 3, Expand = 5 }

	public int state;
	public int subState;
	[HideInInspector]
	public MapDecor activeDecor;
	public MapIndicator indicator;
	public bool isScrollClick;
	/// <summary>
	/// Passed to build in onOK as its first flag; createNewOrnamentBuilding sets it, and onOK and
	/// onCancel clear it.
	/// </summary>
	public bool isCreateOB;
	public CommonCostDef expandCost;
	[HideInInspector]
	public ProducingDlg producingdlg;

	/// <summary>
	/// creating is true while a new decor is being placed; indicatorShown records whether the
	/// indicator is on the map, so hideIndicator removes it only once.
	/// </summary>
	private bool creating, indicatorShown;
	/// <summary>
	/// Buildings under the attack indicator whose occupy bonus is on show; the set is replaced each
	/// time the indicator moves.
	/// </summary>
	private HashSet<MapDecor> bonusShown = new HashSet<MapDecor>();
	/// <summary>
	/// Non-null when the decor being placed came from the backpack; onOK then takes one of that
	/// entry out of the pack.
	/// </summary>
	private string bpackTypeID;
	/// <summary>
	/// Where the selected decor stood, and how it was flipped, before editing: onCancel puts it
	/// back that way, and onOK compares against them to see if it moved.
	/// </summary>
	private Vector2 oldCord;
	private int oldFlip;
	private Building speedUpBuilding;

	public GameObject tileMapObject { get { return MapManager.instance.gameObject; } }
	private TMXMapRender render { get { return (TMXMapRender)tileMapObject.GetComponent("TMXMapRender"); } }
	private Nation nation { get { return Game.instance.currentNation; } }

	public virtual void Awake()
	{
		instance = this;
	}

	public virtual void OnTap(string cord)
	{
		// Takes "x,y" or "x y" and reads the first and last fields, so "3, 7" (split into "3", "",
		// "7") still gives tile (3,7).
		string[] p = cord.Split(',', ' ');
		Vector2 c = new Vector2(float.Parse(p[0]), float.Parse(p[p.Length - 1]));
		if (isScrollClick)
			return;
		// Snaps the tap onto the 8-tile grid through Config.FIRST_EXPAND, rounding up. Example:
		// with FIRST_EXPAND.x 4, a tap at x 13 gives (-9 % 8 + 8) % 8 = 7, so x 20; the extra + 8
		// keeps a negative remainder in range.
		if (state == (int)State.Expand)
			showIndicator(new Vector2(c.x + ((Config.FIRST_EXPAND.x - c.x) % 8 + 8) % 8, c.y + ((Config.FIRST_EXPAND.y - c.y) % 8 + 8) % 8), Config.EXPAND_SIZE);
		else if (state == (int)State.Attack)
			showIndicator(c, Config.OCCUPY_SIZE);
		else if (state == (int)State.Edit && activeDecor != null)
			moveActiveTo(c);
		else if (state == (int)State.Edit)
			select(MapManager.instance.getDecorAt(c));
		else if (state == (int)State.Home)
			tapDecor(MapManager.instance.getDecorAt(c));
	}

	public virtual void OnDrag(string delta)
	{
		string[] p = delta.Split(',', ' ');
		// Same field parsing as OnTap; the delta goes to the renderer's Scroll as it is.
		render.Scroll(new Vector3(float.Parse(p[0]), float.Parse(p[p.Length - 1]), 0));
	}

	private void tapDecor(MapDecor d)
	{
		if (d == null || d.model == null)
			return;
		activeDecor = d;
		if (d.balloon != null)
			d.balloon.SendMessage("onClicked", SendMessageOptions.DontRequireReceiver);
		Building b = d.model as Building;
		if (b == null)
			return;
		// On another player's map, only a mature building responds, and only with help when the
		// nation allows social actions.
		if (!Game.instance.atHome())
		{
			if (b.state == Building.STATE.MATURE && nation.canSocial())
				doHelp();
			return;
		}
		switch (b.state)
		{
		case Building.STATE.BUILDING: createSpeedUpDlg("contruction", false); break;
		case Building.STATE.PRODUCTING: createSpeedUpDlg("production", b.IsGovermentBuilding); break;
		case Building.STATE.MATURE: harvest(d, b); break;
		case Building.STATE.NEUTRAL: openNeutralDlg(); break;
		case Building.STATE.IDLE:
			// An idle building opens production only if its level has orders and it does not
			// produce by itself.
			if (b.level.orderIDs.Length > 0 && !b.def.autoProducing)
				openProductDlg(null);
			break;
		}
	}

	private void harvest(MapDecor d, Building b)
	{
		ProductionState ps = b.s_productionState;
		string orderId = ps.getOrderID();
		CommonOutputDef output = ps.getRealOutput();
		// Order ids starting "FU" are fight units: the unit goes into the backpack, then the two
		// harvest steps run in that order; any other order harvests as a resource.
		if (orderId.StartsWith("FU"))
		{
			Game.instance.myNation.s_bPack.addUnit(orderId);
			ps.MB_Harvest_step1();
			ps.MB_Harvest_step2();
			MissionManager.getInstance().Process("CreateFightUnit", orderId);
		}
		else
			ps.GB_RB_Harvest();
		if (d.balloon != null)
			Destroy(d.balloon);
		HeadBalloonChild.showAllOutput(output, d.transform.position, b.addition);
		MissionManager.getInstance().Process("Harvest", output);
		Game.instance.save(true);
	}

	public virtual void doHelp()
	{
		Building b = activeDecor == null ? null : activeDecor.model as Building;
		if (b == null || Game.instance.atHome())
			return;
		Player owner = nation.s_owner;
		// A neutral building is answered with a visit report to the server and nothing else.
		if (b.state == Building.STATE.NEUTRAL)
		{
			HTTPHelper.instance.submitVisitNeutral(owner);
			return;
		}
		// Stops when this order can't be helped or this owner already has Config.MAX_SOCIAL_COUNT
		// help records.
		if (!SocialLocalDataManager.instance.checkBuildingOrderCanSocial(b) || SocialLocalDataManager.instance.getSocialCount(owner.id) >= Config.MAX_SOCIAL_COUNT)
			return;
		CommonOutputDef output = b.s_productionState.getHelpOutput();
		// The record key is the build sequence during construction and the production sequence
		// otherwise; it is stored below against the owner's id.
		string seq = b.state == Building.STATE.BUILDING ? b.s_buildState.seq_id : b.s_productionState.seq_id;
		// Construction and production are sped up; any other state, which from tapDecor is MATURE,
		// is harvested for the owner.
		if (b.state == Building.STATE.BUILDING)
			b.s_buildState.submitSocialAccelerateBuilding();
		else if (b.state == Building.STATE.PRODUCTING)
			b.s_productionState.submitSocialAccelerateProduce();
		else
			b.s_productionState.socialHarvest();
		SocialLocalDataManager.instance.addRecord(owner.id, seq);
		Game.instance.myNation.s_owner.accumulativeSocialCount++;
		HeadBalloonChild.showAllOutput(output, activeDecor.transform.position, 0);
		MissionManager.getInstance().Process("Interact");
	}

	public virtual Vector3 moveRestrict(Vector3 pos)
	{
		float s = tileMapObject.transform.localScale.x;
		// Clamps to half the map's pixel size times the x scale, around the origin: a 2000x1000
		// map at scale 0.5 allows x in -500..500 and y in -250..250.
		float hx = render.tmx.mapWidthInPixel * s / 2, hy = render.tmx.mapHeightInPixel * s / 2;
		return new Vector3(Mathf.Clamp(pos.x, -hx, hx), Mathf.Clamp(pos.y, -hy, hy), pos.z);
	}

	public virtual bool isInExpands(Vector2 cord, Vector2 placeHolding)
	{
		// The footprint runs from cord toward lower x and y: a 2x3 footprint at (10,10) tests x
		// 9..10 and y 8..10.
		for (int i = 0; i < placeHolding.x; i++)
			for (int j = 0; j < placeHolding.y; j++)
				if (!nation.isInExpands(cord - new Vector2(i, j)))
					return false;
		return true;
	}

	/// <summary>
	/// Puts the active decor on the map, settled only where it fits, with the indicator under it.
	/// </summary>
	public virtual void addToMap(Vector2 cord, MapDecor decor)
	{
		bool fits = MapManager.instance.canAddDecorTo(decor, cord);
		MapManager.instance.addToMap(decor, cord, 3, fits);
		// The indicator takes activeDecor's footprint, not decor's, so callers set activeDecor
		// before calling this method.
		updateAndShowCrossAffect(cord);
		indicator.setState(fits ? MapIndicator.IndicatorState.STATE_OK : MapIndicator.IndicatorState.STATE_CONFLICT);
		decor.startEffect(fits ? MapDecor.DECOR_EFFECT.SELECTED : MapDecor.DECOR_EFFECT.SELECTED_CONFLICT);
	}

	public virtual void updateAndShowCrossAffect(Vector2 cord)
	{
		// Needs activeDecor to be set.
		showIndicator(cord, activeDecor.placeHolding);
	}

	private void showIndicator(Vector2 cord, Vector2 size)
	{
		// A coordinate that is not on the tile map leaves the indicator where it was.
		if (MapManager.instance.getTileAt(cord) == null)
			return;
		hideIndicator();
		// The indicator is added with no footprint of its own; setScale sizes it instead.
		indicator.placeHolding = Vector2.zero;
		MapManager.instance.addToMap(indicator, cord, 2, true);
		indicatorShown = true;
		indicator.setScale(size);
		// In Expand the indicator itself becomes activeDecor, which endMode later clears; its
		// colour shows whether the nation can expand there.
		if (state == (int)State.Expand)
		{
			activeDecor = indicator;
			indicator.setState(Game.instance.myNation.canExpandAt(cord) ? MapIndicator.IndicatorState.STATE_OK : MapIndicator.IndicatorState.STATE_CONFLICT);
		}
		if (state == (int)State.Attack)
		{
			// Hides the old set's bonus labels before showing those of the buildings under the new
			// block.
			showBonus(false);
			bonusShown = buildingsIn(cord);
			showBonus(true);
		}
	}

	private void showBonus(bool show)
	{
		foreach (MapDecor d in bonusShown)
			if (d != null)
				d.showOccupyBonus(show);
	}

	private void hideIndicator()
	{
		if (!indicatorShown)
			return;
		MapManager.instance.removeFromMap(indicator);
		indicator.transform.parent = transform;
		indicatorShown = false;
	}

	public virtual bool isActiveDecorCreating()
	{
		return activeDecor != null && creating;
	}

	public virtual bool isRoad()
	{
		Building b = activeDecor == null ? null : activeDecor.model as Building;
		// The type id must be longer than 6 characters and start with one of the two prefixes, so
		// a bare "OB0005" is not a road.
		return b != null && b.s_typeID.Length > 6 && (b.s_typeID.StartsWith("OB0005") || b.s_typeID.StartsWith("OB0046"));
	}

	public virtual void onEdit()
	{
		state = (int)State.Edit;
	}

	private void select(MapDecor d)
	{
		// Empty tiles, decors without a model and the indicator can't be selected.
		if (d == null || d.model == null || d is MapIndicator)
			return;
		activeDecor = d;
		creating = false;
		// Saves the place and flip for onCancel and onOK, then re-adds the decor at the same spot
		// so it shows as selected.
		oldCord = d.anchorTileCord;
		oldFlip = d.model.s_flip;
		MapManager.instance.removeFromMap(d);
		addToMap(oldCord, d);
		NotificationCenter.DefaultCenter.PostNotification(this, "show_group_Level_2");
	}

	private void moveActiveTo(Vector2 cord)
	{
		MapManager.instance.removeFromMap(activeDecor);
		addToMap(cord, activeDecor);
	}

	private void beginPlacing(MapDecor d)
	{
		state = (int)State.Edit;
		creating = true;
		activeDecor = d;
		// Starts from the tile under the screen centre, clamped to the map.
		Vector2 c = render.worldToTile(Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0)));
		c = new Vector2(Mathf.Clamp(c.x, 0, render.tmx.mapWidth - 1), Mathf.Clamp(c.y, 0, render.tmx.mapHeight - 1));
		Vector2 free = c;
		// Scans squares of growing radius, up to 15, around the centre and takes the first tile
		// off the centre where the decor fits; if none is found, the decor stays at the centre.
		for (int r = 0; r < 16 && free == c; r++)
			for (int i = -r; i <= r && free == c; i++)
				for (int j = -r; j <= r; j++)
					if (MapManager.instance.canAddDecorTo(d, c + new Vector2(i, j)))
					{
						free = c + new Vector2(i, j);
						break;
					}
		addToMap(free, d);
		NotificationCenter.DefaultCenter.PostNotification(this, "showDoneButton");
		NotificationCenter.DefaultCenter.PostNotification(this, "show_group_Level_2");
	}

	public virtual void createNewBuilding(string typeId)
	{
		Building b = new Building(typeId);
		// Stays EDITING until onOK calls build on it.
		b.s_buildState.state = BuildState.STATE.EDITING;
		// A shop building is not from the backpack.
		bpackTypeID = null;
		beginPlacing(MyFactory.instance.drawABuilding(b, string.Empty));
	}

	public virtual void createNewOrnamentBuilding(string typeId)
	{
		isCreateOB = true;
		createNewBuilding(typeId);
	}

	public virtual void OnPlaceBPackageCell(string typeID, string realTypeID)
	{
		MapDecor d;
		if (realTypeID.StartsWith("FU"))
			d = MyFactory.instance.drawAFightUnit(realTypeID);
		else
		{
			Building b = new Building(realTypeID);
			b.s_buildState.state = BuildState.STATE.EDITING;
			d = MyFactory.instance.drawABuilding(b, string.Empty);
		}
		beginPlacing(d);
		// typeID is the backpack entry and realTypeID the model drawn; this is set after
		// beginPlacing so that onOK removes that entry.
		bpackTypeID = typeID;
	}

	public virtual void onOK()
	{
		if (state == (int)State.Expand)
		{
			Vector2 c = indicator.anchorTileCord;
			// Nothing happens unless the nation can expand at the indicator's anchor and can pay
			// expandCost; the caller sets expandCost before this.
			if (!Game.instance.myNation.canExpandAt(c) || !Game.instance.myNation.s_basicInfo.checkCost(expandCost, new System.Collections.Hashtable()))
				return;
			Game.instance.myNation.s_basicInfo.sub(expandCost);
			Game.instance.myNation.s_expands.Add(new MyVector2(c));
			endMode();
			MapManager.instance.forceUpdate();
			ResPointManager.instance.refreshResPointEffect();
			Game.instance.save(true);
			return;
		}
		MapDecor d = activeDecor;
		// Only a decor that was settled where it fits can be confirmed.
		if (d == null || !d.isSettled)
			return;
		Nation my = Game.instance.myNation;
		if (creating && d.model is Building)
		{
			Building b = (Building)d.model;
			b.updateStates();
			b.s_buildState.build(isCreateOB, bpackTypeID != null);
			my.addBuilding(b);
			ResPointManager.instance.setDisplay(b, false);
		}
		else if (creating)
		{
			// A new decor that is not a building is taken as a fight unit, and its population cost
			// is paid now.
			FightUnit fu = (FightUnit)d.model;
			my.s_basicInfo.subPopulation(fu.def.cost);
			my.addFightUnit(fu);
		}
		else if (d.model is Building && (d.anchorTileCord != oldCord || d.model.s_flip != oldFlip))
			HTTPHelper.instance.submitModifyBuiliding((Building)d.model);
		// The entry is taken from the backpack as a building, or as a unit when subBuilding
		// returns false.
		if (creating && bpackTypeID != null && !my.s_bPack.subBuilding(bpackTypeID))
			my.s_bPack.subUnit(bpackTypeID);
		d.stopEffect();
		activeDecor = null;
		creating = isCreateOB = false;
		bpackTypeID = null;
		hideIndicator();
		Game.instance.save(true);
	}

	public virtual void onCancel()
	{
		MapDecor d = activeDecor;
		// Outside Edit, cancel only ends the mode.
		if (state != (int)State.Edit)
			endMode();
		if (state != (int)State.Edit || d == null)
			return;
		MapManager.instance.removeFromMap(d);
		if (creating)
			Destroy(d.gameObject);
		else
		{
			// A flipped decor is flipped back and its footprint's sides swapped back, e.g. 2x3 to
			// 3x2, before it is re-added at oldCord.
			if (d.model.s_flip != oldFlip)
			{
				d.model.s_flip = oldFlip;
				d.placeHolding = new Vector2(d.placeHolding.y, d.placeHolding.x);
			}
			MapManager.instance.addToMap(d, oldCord, 3, true);
			d.stopEffect();
		}
		activeDecor = null;
		creating = isCreateOB = false;
		bpackTypeID = null;
		hideIndicator();
	}

	public virtual void onSell()
	{
		MapDecor d = activeDecor;
		// A decor that is still being placed can't be sold.
		if (d == null || creating || d.model == null)
			return;
		Nation my = Game.instance.myNation;
		if (d.model is Building)
		{
			Building b = (Building)d.model;
			// A building refunds level.sale coins and is reported destroyed; a fight unit goes
			// back into the backpack.
			my.s_basicInfo.s_coins += b.level.sale;
			HTTPHelper.instance.submitDestroyBuiliding(b);
			my.removeBuilding(b);
			my.SubBuildingNums(b.s_typeID);
			ResPointManager.instance.setDisplay(b, true);
		}
		else
		{
			FightUnit fu = (FightUnit)d.model;
			my.removeFightUnit(fu);
			my.s_bPack.addUnit(fu.s_typeID);
		}
		MapManager.instance.removeFromMap(d);
		Destroy(d.gameObject);
		activeDecor = null;
		hideIndicator();
		// Population is recomputed after the decor is gone.
		my.s_basicInfo.initPopulation();
		NotificationCenter.DefaultCenter.PostNotification(this, "hide_group_Level_2");
		Game.instance.save(true);
	}

	public virtual void onDone()
	{
		if (activeDecor != null)
			onCancel();
		endMode();
	}

	private void endMode()
	{
		hideIndicator();
		showBonus(false);
		bonusShown.Clear();
		// In Expand the indicator was activeDecor; clearing it stops a later tap from treating it
		// as a selection.
		if (activeDecor == indicator)
			activeDecor = null;
		state = (int)State.Home;
	}

	public virtual void beginExpand()
	{
		state = (int)State.Expand;
		// Tries the four neighbours 8 tiles away from each owned block, in order, and shows the
		// first one that can be expanded and lies on the map; with none, state returns to Home.
		foreach (MyVector2 e in Game.instance.myNation.s_expands)
			foreach (Vector2 off in new Vector2[] { new Vector2(-8, 0), new Vector2(8, 0), new Vector2(0, -8), new Vector2(0, 8) })
			{
				Vector2 c = new Vector2(e.x, e.y) + off;
				if (!Game.instance.myNation.canExpandAt(c) || MapManager.instance.getTileAt(c) == null)
					continue;
				showIndicator(c, Config.EXPAND_SIZE);
				// Focuses 4 tiles back from the anchor, toward the block's other tiles.
				render.FocusTile(c - new Vector2(4, 4));
				NotificationCenter.DefaultCenter.PostNotification(this, "hideMainToolbar");
				NotificationCenter.DefaultCenter.PostNotification(this, "show_group_Level_2");
				return;
			}
		state = (int)State.Home;
	}

	public virtual void zoomTo(float zoom)
	{
		render.zoomTo(zoom, 0);
	}

	public virtual void createSpeedUpDlg(string type, bool isGov)
	{
		// activeDecor's model must be a Building here.
		speedUpBuilding = (Building)activeDecor.model;
		SpeedUpDlg dlg = (SpeedUpDlg)((GameObject)Instantiate(Resources.Load("SpeedUpDlg"))).GetComponent("SpeedUpDlg");
		dlg.building = speedUpBuilding;
		// "contruction" matches the spelling tapDecor passes; any other type shows the running
		// production order.
		string orderId = type == "contruction" ? speedUpBuilding.s_typeID : speedUpBuilding.s_productionState.getOrderID();
		dlg.Set(speedUpBuilding.Name, speedUpBuilding.StateString, orderId, this, "onSpeedUp");
		NotificationCenter.DefaultCenter.PostNotification(this, "hideMainToolbar");
	}

	public virtual void onSpeedUp(Notification n)
	{
		Building b = speedUpBuilding;
		// Any button but OK cancels a running production; with no building, nothing happens.
		if (b == null || (ButtonType)n.data["button"] != ButtonType.OK)
		{
			if (b != null && b.s_productionState.state == ProductionState.STATE.PRODUCTING)
				b.s_productionState.cancel();
			return;
		}
		// A false result from accelerate leads to the not-enough-carrots dialog, whose answer goes
		// to onBuyCash.
		if (!b.accelerate())
			CommonDlg.ShowNotEnoughCarrots(this, "onBuyCash", "tp0002", "Accelerate_not_enough_cash");
	}

	public virtual void onBuyCash(ButtonType msg)
	{
		if (msg == ButtonType.OK)
			Instantiate(Resources.Load("SuperCarrotsDlg"));
	}

	public virtual void openProductDlg(string orderId)
	{
		producingdlg = (ProducingDlg)((GameObject)Instantiate(Resources.Load("ProducingDlg"))).GetComponent("ProducingDlg");
		producingdlg.show((Building)activeDecor.model);
		// With an order id, a coroutine on the dialog scrolls to that unit's cell.
		if (orderId != null)
			producingdlg.StartCoroutine(producingdlg.focusOnCellByFuId(orderId));
	}

	public virtual void setBuildingMark()
	{
		activeDecor.startEffect(MapDecor.DECOR_EFFECT.YELLO_BORDER);
	}

	public virtual void placeFuGuide()
	{
		activeDecor.startEffect(MapDecor.DECOR_EFFECT.BLUE_BORDER);
	}

	public virtual void CreateBPackage()
	{
		((BpackDlg)((GameObject)Instantiate(Resources.Load("BpackDlg"))).GetComponent("BpackDlg")).show();
	}

	public virtual void openNeutralDlg()
	{
		Instantiate(Resources.Load("OpenNeutralDlg"));
	}

	public virtual void beginAttack()
	{
		state = (int)State.Attack;
		// Starts at the first building's position, or at Config.START_FOCUS when the map has none.
		showIndicator(nation.s_buildings.Count > 0 ? nation.s_buildings[0].pos : Config.START_FOCUS, Config.OCCUPY_SIZE);
		indicator.setState(MapIndicator.IndicatorState.STATE_OK);
	}

	public virtual void cancelAttack()
	{
		endMode();
	}

	public virtual void confirmAttack(int lv)
	{
		Vector2 c = indicator.anchorTileCord;
		// Buildings and fight units are both gathered from the same block under the indicator.
		HashSet<MapDecor> buildings = buildingsIn(c), units = decorsIn(c, typeof(FightUnit));
		AttackContext ac = new AttackContext();
		ac.purpose = AttackContext.PURPOSE.RAID;
		ac.enemy = ac.landOwner = nation.s_owner;
		ac.attackedCord = c;
		ac.bonusSum = getOccupy_BuildingBonus(buildings);
		// Example: bonus 25 and hp 450 give 2 + 2 = 4; lv 23 adds 23 / 10 = 2, giving 6, capped at
		// Global.MAX_DEFENDLEVEL.
		ac.defendLevel = Mathf.Min(Global.MAX_DEFENDLEVEL, getDefendLevel(ac.bonusSum, getOccupy_FightUnitHp(units), false) + lv / 10);
		fillAttackContextFUs(ac);
		ac.pvpBonus = Definations.instance.getPvpBonusByLv();
		Game.instance.attackContext = ac;
		endMode();
		// Set after endMode, which has just reset state to Home.
		state = (int)State.Battle;
		LoadingManager.LoadLevel("Battle");
	}

	/// <summary>
	/// A 6x6 block of the player's expanded land with no occupier and at most range buildings (the
	/// level band's), or (10000,10000).
	/// </summary>
	public virtual Vector2 selectAutoAttackedTileCord(int range, int tribeID)
	{
		List<Vector2> found = new List<Vector2>();
		foreach (MyVector2 e in Game.instance.myNation.s_expands)
		{
			Vector2 c = new Vector2(e.x, e.y);
			// Each owned block's anchor is a candidate; one is drawn at random from those that
			// qualify.
			if (!Game.instance.myNation.isInOccupied(c, Config.OCCUPY_SIZE) && buildingsIn(c).Count <= range)
				found.Add(c);
		}
		return found.Count == 0 ? new Vector2(10000, 10000) : found[UnityEngine.Random.Range(0, found.Count)];
	}

	private HashSet<MapDecor> buildingsIn(Vector2 c)
	{
		return decorsIn(c, typeof(Building));
	}

	private HashSet<MapDecor> decorsIn(Vector2 c, Type model)
	{
		HashSet<MapDecor> set = new HashSet<MapDecor>();
		// Scans the Config.OCCUPY_SIZE block from c toward lower x and y; a decor covering several
		// tiles appears once because the set holds it once.
		for (int x = 0; x < Config.OCCUPY_SIZE.x; x++)
			for (int y = 0; y < Config.OCCUPY_SIZE.y; y++)
			{
				MapDecor d = MapManager.instance.getDecorAt(c - new Vector2(x, y));
				if (d != null && model.IsInstanceOfType(d.model))
					set.Add(d);
			}
		return set;
	}

	public virtual int getAutoAttackedBonus(Vector2 pos)
	{
		return getOccupy_BuildingBonus(buildingsIn(pos));
	}

	public virtual int getOccupy_BuildingBonus(HashSet<MapDecor> decors)
	{
		int sum = 0;
		foreach (MapDecor d in decors)
			if (d.model is Building)
				sum += ((Building)d.model).level.occupyBonus;
		return sum;
	}

	public virtual int getOccupy_FightUnitHp(HashSet<MapDecor> decors)
	{
		int sum = 0;
		foreach (MapDecor d in decors)
			if (d.model is FightUnit)
				sum += ((FightUnit)d.model).ability.hp;
		return sum;
	}

	/// <summary>
	/// One level per 10 bonus points and per 200 hp; a recapture starts one level lower.
	/// </summary>
	public virtual int getDefendLevel(int bonusSum, int hpSum, bool isRecapture)
	{
		// Example: bonus 35 and hp 450 give 3 + 2 = 5, or 4 for a recapture; the result stays
		// within 0..Global.MAX_DEFENDLEVEL.
		return Mathf.Clamp(bonusSum / 10 + hpSum / 200 - (isRecapture ? 1 : 0), 0, Global.MAX_DEFENDLEVEL);
	}

	public virtual void fillAttackContextFUs(AttackContext ac)
	{
		// Random.Range with ints excludes the upper bound, so the type is 0, 1 or 2.
		fillAttackContextFUs(ac, UnityEngine.Random.Range(0, 3));
	}

	public virtual void fillAttackContextFUs(AttackContext ac, int battleTypeAI)
	{
		ac.battleType = (Global.BattleType)battleTypeAI;
		// Makes 2 + defendLevel / 4 groups of 1 + defendLevel / 2 units each: level 6 gives 3
		// groups of 4, picked by index 0, 1 and 2.
		for (int i = 0; i < 2 + ac.defendLevel / 4; i++)
			ac.fuContexts.Add(generateAcFu(battleTypeAI, 1 + ac.defendLevel / 2, i.ToString()));
	}

	/// <summary>
	/// count units of the battle type's category (0 air, 1 sea, 2 land) that need no quest item;
	/// the number picks which.
	/// </summary>
	public virtual FightUnitContext generateAcFu(int battleTypeAI, int count, string pick)
	{
		string category = new string[] { "air", "sea", "land" }[battleTypeAI];
		List<FightUnitDef> defs = Definations.instance.getAllFightUnits().FindAll(d => d.category == category && string.IsNullOrEmpty(d.condition.questItem));
		// pick is parsed as a number and wrapped over the matches: with 3 matching units, pick "4"
		// selects defs[1].
		return new FightUnitContext(new FightUnit(defs[int.Parse(pick) % defs.Count].typeID), count);
	}
}
