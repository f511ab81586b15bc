/*
 * Each button stores a fixed s_lgTimes value on the mission group, 11 to rate or never ask again
 * and 9 for later, saves, and destroys the dialog. Rating also opens a fixed URL.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class RateItNowDlg : MonoBehaviour
{
		public virtual void onRateItNowBtnClicked()
		{
			Game.instance.myNation.s_missionGroup.s_lgTimes = 11;
			Game.instance.save(true, "BATTLE", false);
			Application.OpenURL("market://details?id=com.example.game");
			Destroy(this.gameObject);
		}
		
		public virtual void onMaybeLaterBtnClicked()
		{
			Game.instance.myNation.s_missionGroup.s_lgTimes = 9;
			Game.instance.save(true, "BATTLE", false);
			Destroy(this.gameObject);
		}
		
		public virtual void onDontAskAgainBtnClicked()
		{
			Game.instance.myNation.s_missionGroup.s_lgTimes = 11;
			Game.instance.save(true, "BATTLE", false);
			Destroy(this.gameObject);
		}
		
		public virtual void Main()
		{
		}
}
