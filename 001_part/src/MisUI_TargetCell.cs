/*
 * One row of a mission's target list. Init copies the target's state and definition, sets the
 * summary, picture, check mark and progress, and records whether a guide exists. The guide button
 * shows only when a guide exists and the target is not checked. A guide click may first move the
 * player home, then passes the stored target and definition to the mission guide.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class MisUI_TargetCell : MonoBehaviour
{
    public tk2dSprite picture;

    public tk2dSprite checkMark;

    public SpriteText summary;

    public SpriteText progressText;

    public tk2dButton guideBtn;

    public int targetIndex;

    private bool isBtnVisible;

    private MissionTarget _missionTarget;

    private MissionTargetDef _missionTargetDef;

    public MisUI_TargetCell()
    {
        // Defaults to showing the guide button until Init reads hasGuide.
        isBtnVisible = true;
    }

    public virtual void Init(Mission mis, int index)
    {
        MisUI_TargetCell ms = this;
        _missionTarget = mis.s_targets[index];
        _missionTargetDef = mis.def.target[index];
        isBtnVisible = mis.def.target[index].hasGuide;
        setSummary(mis.def.getTargetSummary(index));

        // Uses the next mini picture when there is one: with three picture ids, index 1 shows id
        // 2, and index 2 also shows id 2.
        if (index + 1 < mis.def.miniPictureID.Length)
            setPictureByName(mis.def.miniPictureID[index+1]);
        else
            setPictureByName(mis.def.miniPictureID[index]);

        MisUI_TargetCell mu = this;
        bool b = mis.s_targets[index].CheckIsFinished();
        
        // Targets with a count of 1, or of type "LevelUp", are treated as single-count and never
        // show progress text.
        bool c = mis.def.target[index].count == 1;
        if (!c)
        {
            c = "LevelUp" == mis.def.target[index].type;
        }
        mu.setCheckMark(b, c);
        ms.refreshGuideButton();
        targetIndex = index;
        // Progress reads (count - s_count)/count: with count 5 and s_count 3 it shows "(2/5)".
        progressText.Text = "(" + (mis.def.target[index].count - mis.s_targets[index].s_count) + "/" + mis.def.target[index].count + ")";
    }

    /// <summary>
    /// A coroutine: when away from home it goes home and waits 1.1 seconds before starting the
    /// guide.
    /// </summary>
    public virtual IEnumerator onGuideBtnClick()
    {
        if (!Game.instance.atHome())
        {
            HomeMain.instance.goHome();
            yield return new WaitForSeconds(1.1f);
        }
        MissionUiGuide.getInstance().Guide(_missionTarget, _missionTargetDef);
    }

    public virtual void onMeshNotEnoughCallBack(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            var obj = (GameObject)Resources.Load("SuperCarrotsDlg");
            var dlg = (SuperCarrotsDlg) Instantiate(obj).GetComponent("SuperCarrotsDlg");
        }
    }

    public virtual void setSummary(string text)
    {
        summary.Text = text;
    }

    public virtual void setPictureByName(string pic)
    {
        picture.spriteId = picture.GetSpriteIdByName(pic);
    }

    private void refreshGuideButton()
    {
        // Reads the check mark's active state, so it must run after setCheckMark has set it.
        guideBtn.gameObject.SetActiveRecursively(isBtnVisible ? !checkMark.gameObject.active : false);
    }

    public virtual void setCheckMark(bool isCheckMark)
    {
        setCheckMark(isCheckMark, false);
    }

    public virtual void setCheckMark(bool isCheckMark, bool isOnlyOneCount)
    {
        MisUI_TargetCell ms = this;
        checkMark.gameObject.active = isCheckMark;
        // Progress text shows only for a multi-count target that is not yet checked.
        progressText.active = !isOnlyOneCount && !isCheckMark;
        ms.refreshGuideButton();
    }
}
