/*
 * Runs a battle panel of six skill buttons. Each press plays a sound, calls the battle manager's
 * matching skill handler, calls hide and reports an analytics event. Every frame, and on show,
 * each cell is enabled only when three conditions hold: the player's energy reaches that slot's
 * cost, the tutorial allows skills, and the panel flag is set. Cells match costs by index, so
 * Global.skillEnergy needs an entry for every cell.
 */
using UnityEngine;

[System.Serializable]
public class SkillPanel : MonoBehaviour {

	public BattleManager mgr;
	public SkillCell[] cells;
	private bool canUseSkill;

	/// <summary>
	/// The flag starts true, so buttons depend only on energy and tutorial until
	/// setAllBtnEnable(false).
	/// </summary>
	public SkillPanel()		{ canUseSkill = true; }
	/////////////////////////////////////////////////////////
	// Unity events methods
	/////////////////////////////////////////////////////////
	public virtual void Start () {
		for(int i = 0; i < cells.Length; i++) cells[i].initEnergyTxt (Global.skillEnergy[i]);
	}

	public virtual void  Update () {
		updateBtnEnable ();
	} // end-Update()

	/////////////////////////////////////////////////////////
	// Button events methods
	/////////////////////////////////////////////////////////
	public virtual void onSkill1 () {
		playEffects (SoundManager.Effects.T392_Video_Ad);
		mgr.onSkill1 ();
		hide ();
		AnalyticsReporter.reportEvent ("Battle_Skill_Adrenalin1");
	} // end-onSkill1()

	public virtual void onSkill2 () {
		playEffects (SoundManager.Effects.T392_Video_Ad);
		mgr.onSkill2();
		hide();
		AnalyticsReporter.reportEvent ("Battle_Skill_Adrenalin2");
	}

	public virtual void onSkill3 () {
		playEffects (SoundManager.Effects.T392_Video_Ad);
		mgr.onSkill3();
		hide();
		AnalyticsReporter.reportEvent ("Battle_Skill_Adrenalin3");
	}

	public virtual void onSkill4 () {
		playEffects (SoundManager.Effects.T372_Button_beat);
		mgr.onSkill4();
		hide();
		AnalyticsReporter.reportEvent ("Battle_Skill_Xbomb1");
		
		// Of the six handlers, only skill 4 advances the tutorial, after the manager has handled
		// the skill.
		TotrialCenter.instance.goToStep23 ();
	}
	
	public virtual void onSkill5 () {
		playEffects (SoundManager.Effects.T372_Button_beat);
		mgr.onSkill5();
		hide();
		AnalyticsReporter.reportEvent ("Battle_Skill_Xbomb2");
	}
	
	public virtual void onSkill6 () {
		playEffects (SoundManager.Effects.T372_Button_beat);
		mgr.onSkill6();
		hide();
		AnalyticsReporter.reportEvent ("Battle_Skill_Xbomb3");
	}

	public virtual void  hide () {
	}

	public virtual void  show () {
		Vector3 pos = gameObject.transform.position;
		pos.y = 400;
		gameObject.transform.position = pos;
		// Refreshes the buttons at once rather than waiting for the next Update.
		updateBtnEnable ();
	}

	public virtual void  updateBtnEnable () {
		for (int i=0; i<cells.Length; i++) {
			// Example: energy 30 against cost 50 disables the cell; energy 50 enables it if both
			// flags allow.
			if (Game.instance.myNation.s_basicInfo.Energy < Global.skillEnergy[i] || !TotrialCenter.instance.CanUseSkill()
                || !canUseSkill) {
					cells[i].setBtnEnable(false);
			} else {
					cells[i].setBtnEnable(true);
			}
		}
	}

	public virtual void  onCloseBtn () {
		hide();
	} // end-onCloseBtn()

	/////////////////////////////////////////////////////////
	// Helper methods
	/////////////////////////////////////////////////////////
	public virtual void  playEffects (SoundManager.Effects se) {
		SoundManager.getInstance().playEffect(se);
	} // end-playEffects()

	public virtual void  setAllBtnEnable (bool isEnable) {
		// The flag is stored because Update recomputes every cell each frame.
		canUseSkill = isEnable;
		updateBtnEnable();
	} // end-setAllBtnEnable()
} // end-class
