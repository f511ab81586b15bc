/*
 * Assist variant of the unit selection screen: its list holds only the nation's assist candidates
 * for the given battle type, each flagged isAssist, and after onReset it lets one unit be added to
 * the battle session as an ally.
 */
using UnityEngine;

[System.Serializable]
public class UnitAssistSelectionUI : UnitSelectionUI {
	public UnitAssistSelectionUI () {
	}

	public override void initIsAssistUI () {
		isAssistUI = true;
		Log.Debug ("isAssistUI = true");
	}
	public override void initFightUnits (Global.BattleType battleTypePlayer) {
		fightUnits = new System.Collections.Generic.List<FightUnit>();
		
		FightUnit[] assistCandidateFUs = Game.instance.myNation.getAssistCandidateFUs (battleTypePlayer);
		for (int i = 0; i < assistCandidateFUs.Length; i++) {
			assistCandidateFUs[i].isAssist = true;
			fightUnits.Add (assistCandidateFUs[i]);
		}
	}
	
	public override void onCellClickd (int index) {
		bool selected = true;
		FightUnitCell cell = ((Component)scroll.GetCellByIndex(index)).GetComponent(typeof(FightUnitCell)) as FightUnitCell;
		// fuLimit counts the picks still allowed and drops only when addPlayerUnitToSession
		// reports success.
		if (fuLimit <= 0) // over limit
			return;
		if (battleMgr.addPlayerUnitToSession (fightUnits[index], "ALLI") == selected)
			fuLimit -= 1;
	}
	
	public override void onReset () {
		scroll.Clear ();
		fuLimit = 1;
	}
	
	public virtual void setOkBtnEnable (object enable) {
		btnOk.setDisabled (Boo.Lang.Runtime.RuntimeServices.ToBool(enable) ? false : true, true);
	}
}
