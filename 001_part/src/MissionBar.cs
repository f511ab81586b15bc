/*
 * Shows the player's missions as a scrolling row of cells and turns presses on them into opening
 * the mission dialog. Init fills the scroll with one cell per mission of the player's nation and
 * wires the scroll's press, release and click callbacks. Start registers the bar with
 * MissionContainerManager, so later add, remove and mark broadcasts reach it. A cell whose misRef
 * is null serves as the ad cell. Update adds one back about once a second while shouldShowAds is
 * set, and a press and release on it removes it. Selecting a real mission removes the ad cell,
 * closes open toolbar panels, blocks repeat clicks for a delay and opens a MissionUI for that
 * mission.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionBar : MonoBehaviour, IMissionContainer {
	public ScrollScript scroll;
	[NonSerialized]
	public static MissionBar instance;
	/// <summary>
	/// Index of the cell currently held down, or -1 when no press is in progress; CellClick_Down
	/// sets it and CellClick_Up clears it.
	/// </summary>
	public int clickIndex = -1;
	[HideInInspector] public MissionBarCell selectedCell;
	public bool adsClicked;
	
	public virtual void Init() {
		// With no scroll the bar stays empty and no scroll callbacks are wired.
		if(null==scroll) { Log.DebugError("** Scroll is Null!!! : MissionBar"); return; }
		
		scroll.Clear();
		var btnTips = this.GetComponent(typeof(tk2dButton)) as tk2dButton;
		var missionList = Game.instance.myNation.s_missionGroup.s_missions;
		for(var i = 0 ; i < missionList.Count ; ++i ) {
			var mission = Game.instance.myNation.s_missionGroup.s_missions[i];
			AddOne(mission);
		}
		// The callbacks are wired only after the cells exist, so a click cannot arrive during the
		// rebuild.
		scroll.OnClickEvent = new BooCallable(CellSelected);
		scroll.OnClickDown = new BooCallable(CellClick_Down);
		scroll.OnClickUp = new BooCallable(CellClick_Up);
	}
	
	
	public virtual void DeletateOne(Mission mis) {
		scroll.RemoveAndAnimateCell(findIndexByMission(mis));
	}

	public virtual void AddOne(Mission mis) {
		var cell = scroll.AddCell().GetComponent(typeof(MissionBarCell)) as MissionBarCell;
		cell.Init(mis);
	}

	public virtual void MarkFinish  (Mission mis) {
		// The scroll stays locked while the check mark animation runs; that chain ends in
		// RemoveMission, which removes this cell.
		scroll.Lock();
		var cell = scroll.GetCellByIndex(findIndexByMission(mis)).GetComponent(typeof(MissionBarCell)) as MissionBarCell;
		cell.setCheckMark(cell.misRef.isFinished);
	}

	public virtual void MarkIsNew(int cellIndex, bool isSelected) {
		var cell = scroll.GetCellByIndex(cellIndex).GetComponent(typeof(MissionBarCell)) as MissionBarCell;
		// For true, the cell's onSelect clears the mission's new flag and swaps in its small
		// picture.
		cell.onSelect(isSelected);
	}
	
	
	public virtual void CellClick_Down(int index) {
		// The scroll reports -1 when the press hits no cell.
		if(-1==index) return;
		var cell = scroll.GetCellByIndex(index).GetComponent(typeof(MissionBarCell)) as MissionBarCell;
		cell.onClick(true);
		clickIndex = index;
	}
	
	public virtual void CellClick_Up() {
		if(-1==clickIndex) return;
		var cell = scroll.GetCellByIndex(clickIndex).GetComponent(typeof(MissionBarCell)) as MissionBarCell;
		cell.onClick(false);
 
        // Releasing on the ad cell turns shouldShowAds off, so Update stops adding the cell back
        // until the flag is set again.
        if (cell.misRef == null)
        {
			EvsarixManager.getInstance().shouldShowAds = false;
            scroll.RemoveCell(clickIndex);
        }

		clickIndex = -1;
	}
	
    public virtual void CellSelected(int index)
    {
		var select = true;
		// Ignores the click while a previous selection's block is still running; see the delayed
		// reset below.
		if(MainToolBar.instance.clickBtn_dirty)	return;

		var cell = scroll.GetCellByIndex(index).GetComponent(typeof(MissionBarCell)) as MissionBarCell;
		selectedCell = cell;

        if (selectedCell.misRef == null)
        {
			Log.Debug("ads clicked");
            try
            {
				EvsarixManager.getInstance().AppEventCall("trigger");
            }
            catch (Exception e)
            {
                Log.DebugError(e.Message);
            }
        }
        else
        {
            // Passing null finds the ad cell. Example: the ad cell is at 1 and cell 3 was clicked,
            // so the mission moves to 2 after the removal.
            int ad = findIndexByMission(null);
            scroll.RemoveCell(ad);
            // The cells behind the ad cell move up one.
            if (-1 != ad && ad < index) index--;
            if (-1 != ad && ad < clickIndex) clickIndex--;
			EvsarixManager.getInstance().blockAds = true;

			if(MainToolBar.instance.is_level_2_showing && MainToolBar.instance.is_level_2_zshowing) {
				
				MainToolBar.instance.clickBtn_dirty = false;
				MainToolBar.instance.clickCancelBtn();
				
				MainToolBar.instance.clickBtn_dirty = false;
				MainToolBar.instance.onClickDoneButton();
			}
			else if(MainToolBar.instance.is_done_showing) {
				MainToolBar.instance.clickBtn_dirty = false;
				MainToolBar.instance.onClickDoneButton();
			}

			MainToolBar.instance.clickBtn_dirty = true;
			// A tween from 0 to 0 works only as a timer: after NOT_REPART_CLICK_TIME its
			// oncomplete calls updateClickBtnDirty to lift the click block, and OnNothing serves
			// as the update handler.
			iTween.ValueTo(this.gameObject, iTween.Hash("from",0,"to",0, "delay",Config.NOT_REPART_CLICK_TIME, "onupdate","OnNothing", "oncomplete","updateClickBtnDirty"));
			
			
			Log.Debug("** Selecte Mission One " + index);
			// The accept event is reported only on the first opening, because the new flag is
			// cleared right here.
			if(select==selectedCell.misRef.IsNew) {
				selectedCell.misRef.IsNew = false;
				AnalyticsReporter.reportEvent("mission_accept", "missionID", selectedCell.misRef.s_ID);
			}
			CreateMissionUI();
			// Broadcast to every registered container with the index already adjusted for the
			// removed ad cell.
			MissionContainerManager.getInstance().MarkIsNew(index, true);
	
			TotrialCenter.instance.goToStep2();
			TotrialCenter.instance.goToStep10();
			TotrialCenter.instance.goToStep11();
        }
	}
    

	public virtual void OnNothing() {}
	
	public virtual void updateClickBtnDirty() {
		MainToolBar.instance.clickBtn_dirty = false;
	}

	public virtual void CreateMissionUI() {
		// The dialog is loaded from the Resources prefab "MissionUI"; selectedCell must already be
		// set.
		var pref = (GameObject) Resources.Load("MissionUI");
		var ui = Instantiate(pref).GetComponent(typeof(MissionUI)) as MissionUI;
		ui.SelectDefault(selectedCell.misRef);
	}
	
	public virtual int findIndexByMission(Mission mis) {
		var tag = -1;
		// Linear scan over the scroll's children that returns the first cell holding mis, or -1.
		// Null matches the ad cell, and every child must carry a MissionBarCell.
		for(var i = 0 ; i < scroll.transform.childCount ; ++i) {
			var cell = scroll.GetCellByIndex(i).GetComponent(typeof(MissionBarCell)) as MissionBarCell;
			if(mis==cell.misRef) { tag = i; break; }
		}
		return tag;
	}
	
	public virtual void Start () {
		// If MissionManager is already initialised, AddContainer calls Init at once; otherwise the
		// bar waits for InitContainer.
		MissionContainerManager.getInstance().AddContainer(this);
	}
	
	public virtual void Awake() {
		// The last bar to wake owns the static instance; MissionBar_UIEx overrides Awake, so it
		// neither takes this slot nor sets a layer.
		instance = this;
		Global.InitZLayer(this.gameObject, Global.ZLayerType.Level4);}
		
		// Update is called once per frame
		public float accumulatedTime;
		public virtual void Update () {
			accumulatedTime += Time.deltaTime;
			// Checks about once a second. Example: frames of 0.4, 0.4 and 0.3 seconds reach 1.1,
			// pass the check and reset the total to 0, so the extra 0.1 is dropped.
			if(accumulatedTime<1) return; else accumulatedTime = 0;
			if(!EvsarixManager.getInstance().shouldShowAds) return;
			if(findIndexByMission(null)==-1)AddOne(null);
		}
		
	public virtual Transform getCell(int index) {
		// Reads the child directly from the scroll's transform, without checking that index is in
		// range.
		return scroll.transform.GetChild(index);
	}
    
	
	public virtual void OnDestroy() {
		// During app shutdown, or once App or MissionManager no longer exists, the bar skips
		// unregistering.
		if(null==App._instance)	return;
		if(App.getInstance().isShuttingDown) return;
		if(null==MissionManager._instance)	return;
		
		MissionContainerManager.getInstance().RemoveContainer(this);
    }
}
