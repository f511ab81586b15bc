/*
 * Adds a selection look to the mission cell, a background and an arrow; while the cell is
 * selected, presses no longer change the background. Init always leaves a new cell unselected.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionBarCell_UIEx : MissionBarCell {
	public GameObject objSelectedBg;
	public GameObject objSelectedArrow;
	private bool  isSelected;
	
	public override void Init(Mission mis) {
		base.Init(mis);
		onSelect(false);
	}
	
	public override void onClick(bool isOnClick) {
		if(true==isSelected) return; 
		objSelectedBg.active = isOnClick;
		((tk2dSprite)objSelectedBg.GetComponent(typeof(tk2dSprite))).color = true != isOnClick ? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.5f);
	}
	
	public override void onSelect(bool isSelect) {
		onClick(false);
		// onClick(false) runs before isSelected is updated, so a cell that was selected keeps its
		// old background state until this line sets it.
		objSelectedBg.active = isSelect;
		objSelectedArrow.active = isSelect;
		isSelected = isSelect;
		base.onSelect(isSelect);
	}
}
