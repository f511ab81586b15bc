/*
 * Mission list inside MissionUI that keeps exactly one current cell and reports its mission
 * through onSelectEvent instead of opening a new dialog. Removing the current mission moves the
 * selection to a neighbour.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class MissionBar_UIEx : MissionBar {
	public ICallable onSelectEvent;
	public Mission defaultMission;
	[HideInInspector] public MissionBarCell_UIEx curCell;
	public ScrollArrowEffect arrows;
	public bool isInited;
	public override void Init() {
		base.Init();
		var index = findIndexByMission(defaultMission);
		// Selects the default mission's cell, or the first cell when it is not in the list.
		CellSelected( index>=0 ? index : 0 );
		
		isInited = true;
	}
	
	public override void AddOne(Mission mis){
		base.AddOne(mis);
		// After Init, a mission added to an empty selection becomes the current one.
		if(null==curCell&&true==isInited)
			CellSelected( findIndexByMission(mis) );
	}
	
	
	public override void CellSelected(int index){
		var cell = scroll.GetCellByIndex(index).GetComponent(typeof(MissionBarCell_UIEx)) as MissionBarCell_UIEx;
		if(null!=curCell) curCell.onSelect(false);
		// The broadcast reaches this bar as well, where MarkIsNew calls onSelect(true) on the cell
		// to highlight it.
		MissionContainerManager.getInstance().MarkIsNew(index, true);
		curCell = cell;
		if(null!=onSelectEvent) onSelectEvent.Call(new object[] { curCell.misRef });
	}
	
	public override void DeletateOne(Mission mis) {
		var isFinished = false;
		// Expects curCell to be set whenever a mission is deleted.
		if(mis==curCell.misRef) {
			var index = findIndexByMission(mis);
			// Prefers the previous cell, then the next one. Example: deleting index 0 of 3 selects
			// 1, and deleting index 0 of 1 gives -1, which clears curCell.
			index = index > 0 ? index - 1 : (index < scroll.transform.childCount -1 ? index+1 : -1 ) ;
			if(-1!=index) {
				CellSelected(index);
				var cell = scroll.GetCellByIndex(index).GetComponent(typeof(MissionBarCell_UIEx)) as MissionBarCell_UIEx;
				cell.onSelect(true);
			}
			else curCell = null;
		}
		
		base.DeletateOne(mis);
		// With one mission left in the group, null is sent, and MissionUI then closes the dialog.
		if(1==Game.instance.myNation.s_missionGroup.s_missions.Count) onSelectEvent.Call(new object[] { null });
	}
	
	
	
	
	public override void Start () {
		// The scroll's edge callbacks toggle the arrows; they are wired before base.Start
		// registers the bar.
		scroll.onFirstCellInOut = new BooCallable(arrows.setPreviousArrowEnable);
		scroll.onLastCellInOut = new BooCallable(arrows.setNextArrowEnable);
		
		base.Start();
	}
	
	public override void Awake() {
	}
}
