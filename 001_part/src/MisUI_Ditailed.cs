/*
 * Detail panel for one mission: Load passes the mission to the targets, bonuses and summary panels
 * and then sets up the buttons. The skip-all flow asks for confirmation or, when cash is short,
 * offers the SuperCarrots dialog. It then lets the targets panel pay for and finish every target.
 * processSkip reports the finish, invokes the optional callback and saves. The last created panel
 * is reachable through the static instance.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class MisUI_Ditailed : MonoBehaviour
{
    public MisUI_Targets targets;

    public MisUI_Bonuses bonuses;

    public MisUI_Summary summary;

    public GameObject skipAllBtn;

    public GameObject backBtn;

    public SpriteText cashText;

    public Mission mission;

    public SpriteText title;

    public SpriteText leftTimeText;

    /// <summary>
    /// An optional callback, invoked with the mission as its only argument when a skip completes
    /// the whole mission.
    /// </summary>
    public ICallable onMissionFinshEvent;

    [NonSerialized]
    public static MisUI_Ditailed instance;

    public bool isSkipBtnVisible;

    public virtual void Awake()
    {
        // Each new panel replaces the static instance.
        instance = this;
    }

    public virtual void setSkipAllBtnVisible(bool result)
    {
        skipAllBtn.gameObject.SetActiveRecursively(result);
        isSkipBtnVisible = result;
    }

    public virtual void Load(Mission mis)
    {
        mission = mis;
        title.Text = mis.def._name;
        targets.Init(mis);
        bonuses.Init(mis);
        summary.Init(mis);
        InitButtons();
    }

    public virtual void InitButtons()
    {
        bool p = true;
        // p_1 is true when the mission is finished; a finished mission hides both the back and
        // skip buttons.
        bool p_1 = p == mission.isFinished;
        backBtn.SetActiveRecursively(!p_1);
        // The flag records whether any cash is needed, even when the button itself stays hidden
        // because the mission is finished.
        isSkipBtnVisible = 0 < mission.CashNeed;
        skipAllBtn.SetActiveRecursively(isSkipBtnVisible ? !p_1 : false);
        if (!p_1)
        {
            // The back button sits at x = 176 when skip is offered and at x = 108.0583 when it is
            // not.
            float num2 = p != isSkipBtnVisible ? 108.0583f : 176;
            Vector3 p0 = backBtn.transform.localPosition;
            float num4 = p0.x = num2;
            backBtn.transform.localPosition = p0;
        }
        cashText.Text = mission.CashNeed.ToString();
    }

    public virtual void FixedUpdate()
    {
        // Runs every physics step; mission must be set by Load before the first step.
        if (null != leftTimeText)
        {
            leftTimeText.Text = mission.LeftTime;
        }
        return;
    }

    public virtual void processSkip()
    {
        bool p = true;
        // Only a fully finished mission is reported, called back and saved; the buttons are
        // refreshed either way.
        if (p == mission.CheckIsFinishedAll())
        {
            AnalyticsReporter.reportEvent("mission_buyPass", "missonID", mission.s_ID);
            if (!ReferenceEquals(null, onMissionFinshEvent))
                onMissionFinshEvent.Call(new object[]{mission});
            // Saves with the info and battle sections named in a comma-joined string.
            Game.instance.save(true, "INFO" + "," + "BATTLE", false);
        }
        InitButtons();
        return;
    }

    public virtual void onSkipAllBtnClick()
    {
        // The confirm dialog calls onSkipAll on this object by name with the pressed button; when
        // cash is short, onMeshNotEnough is called instead.
        if (Game.instance.myNation.s_basicInfo.s_cash >= mission.CashNeed)
            CommonDlg.Show(Localization.instance.Get("GOT_STUCK"), string.Format(Localization.instance.Get("skip_mission_sentence"), mission.CashNeed), null, ButtonType.OKCANCEL, this, "onSkipAll");
        else
            CommonDlg.ShowNotEnoughCarrots(this, "onMeshNotEnough", "tp0002", null);
    }

    public virtual void onSkipAll(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            // SkipAll returns false and changes nothing when cash no longer covers the unfinished
            // targets.
            if (!targets.SkipAll())
            {
                return;
            }
            else
            {
                processSkip();
                return;
            }
        }
        else
        {
            return;
        }
    }

    public virtual void onMeshNotEnough(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            // Opening the dialog is the only effect; the component it gets is not used.
            var obj = (GameObject) Resources.Load("SuperCarrotsDlg");
            var dlg = (SuperCarrotsDlg) Instantiate(obj).GetComponent("SuperCarrotsDlg");
        }
    }
}
