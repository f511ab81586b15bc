/*
 * Builds and controls the mission target list: one target cell per mission target, stacked
 * vertically from startPos at offsetLength per row. SkipAll charges the player for every
 * unfinished target and then marks all targets finished. The last created panel is reachable
 * through the static instance.
 */
using System;

using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class MisUI_Targets : MonoBehaviour
{
    public MisUI_TargetCell[] targets;

    public Mission mission;

    public Vector3 startPos;

    public int offsetLength;

    [NonSerialized]
    public static MisUI_Targets instance;

    public virtual void Awake()
    {
        instance = this;
    }

    public virtual void Init(Mission mis)
    {
        Clear();
        mission = mis;
        // Cell count comes from s_targets, and SkipAll relies on it when indexing the mission's
        // targets.
        targets = new MisUI_TargetCell[mis.s_targets.Count];
        for (int index = 0; index < targets.Length; index++)
        {
            GameObject obj = (GameObject) Resources.Load("targetCell");
            var misUITargetCell = (MisUI_TargetCell) Instantiate(obj).GetComponent(typeof (MisUI_TargetCell));
            misUITargetCell.transform.parent = transform;
            // Row y = startPos.y + offsetLength × index; a negative offsetLength stacks the rows
            // downward.
            misUITargetCell.transform.localPosition = new Vector3(startPos.x, startPos.y + offsetLength * index, startPos.z);
            misUITargetCell.Init(mis, index);
            targets[index] = misUITargetCell;
        }
    }

    public virtual void Clear()
    {
        for (int i = targets.Length - 1; 0 <= i; i--)
            DestroyObject(targets[i].gameObject);
        // Leaves targets null, so Init must rebuild it before Clear or SkipAll runs again.
        targets = null;
    }

    public virtual bool SkipAll()
    {
        int i = 0;
        bool b = false;
        int index;
        for (index = default(int); index < targets.Length; index++)
        {
            // The price is the definition's cash summed over unfinished targets: with costs 10, 20
            // and 5 and the second target finished, the total is 15.
            if (!mission.s_targets[index].CheckIsFinished())
                i = i + mission.def.target[index].cash;
            else
                i = i + 0;
        }
        // When cash is short, nothing is changed and false is returned.
        if (Game.instance.myNation.s_basicInfo.s_cash < i)
        {
        }
        else
        {
            Nation m_0 = Game.instance.myNation;
            int num1 = m_0.s_basicInfo.s_cash - i;
            int num2 = m_0.s_basicInfo.s_cash = num1;
            for (index = 0; index < targets.Length; index++)
            {
                targets[index].setCheckMark(true);
                // Every target is checked and finished by cash, including targets already
                // finished.
                mission.s_targets[index].FinishByCash();
            }
            b = true;
        }
        return b;
    }

    public virtual void CreateCommonDlg(int cash)
    {
    }
}
