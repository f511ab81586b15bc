/*
 * Each button stores a fixed s_lgTimes value (11 to rate, 5 for later, 0 for feedback), saves, and
 * destroys the dialog. Rating opens a fixed URL, and feedback raises a "customersupport" app event
 * before the dialog is destroyed.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[System.Serializable]
public class RateItNowDlg_New : MonoBehaviour
{
	public virtual void  onRateItNowBtnClicked()
    {
        Game.instance.myNation.s_missionGroup.s_lgTimes = 11;
        Game.instance.save(true, "BATTLE", false);
        Application.OpenURL("market://details?id=com.example.game");
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
	public virtual void  onMaybeLaterBtnClicked()
    {
        Game.instance.myNation.s_missionGroup.s_lgTimes = 5;
        Game.instance.save(true, "BATTLE", false);
        UnityEngine.Object.Destroy(this.gameObject);
    }
    
	public virtual void  onFeedBackBtnClicked()
    {
        Game.instance.myNation.s_missionGroup.s_lgTimes = 0;

        Game.instance.save(true, "BATTLE", false);

        EvsarixManager.getInstance().AppEventCall("customersupport");

        UnityEngine.Object.Destroy(this.gameObject);
    }
    
	public virtual void Main()
	{
	}
}
