/*
 * Daily login reward dialog. setCells lays out one tile per configured reward: tiles before the
 * given day are stamped as claimed, that day's tile is claimable and later tiles are covered.
 * Pressing the claimable tile reaches onGetRewards through GetRewardsCallable, which grants the
 * bonus, saves it and swaps the get button for the OK button. Ads are hidden from Start until
 * onOkBtn closes the dialog.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class DailyRewardsDlg : MonoBehaviour
{
    public GameObject cellContainer;

    public tk2dButton okBtn;

    public tk2dButton getBtn;

    /// <summary>
    /// Tile for the claimable day, set by setCells. It stays null when no tile index matches the
    /// day.
    /// </summary>
    private DailyRewardsCell curCell;

    /// <summary>
    /// Bonus granted by onGetRewards, taken from the same tile as curCell.
    /// </summary>
    private CommonBonusDef curBonus;

    /// <summary>
    /// Localization keys for the tile titles by index; the fifth tile uses "day_max".
    /// </summary>
    private Array dayArr;

    public ICallable callBack;

    public DailyRewardsDlg()
    {
        dayArr = new Array(new object[] { "day", "day", "day", "day", "day_max" });
    }

    public virtual void Start()
    {
        okBtn.gameObject.SetActiveRecursively(false);
        AdvertisementManager.getInstance().adShow(false);
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Clamps day to 4, so any later day keeps the fifth tile claimable. Tiles sit at y 415,
    /// starting at x 170 and stepping 150, or 160 after the fourth: x 170, 320, 470, 620, 780. With
    /// day 2, tiles 0 and 1 are stamped, tile 2 is lit and tiles 3 and 4 are covered.
    /// </summary>
    public virtual void setCells(int day)
    {
        if (day > 4)
        {
            day = 4;
        }
        float num = 170f;
        GameObject val = Resources.Load("pelrotoPrefab/DailyRewardsCell") as GameObject;
        for (int i = 0; i < Definations.instance.dailyRewardsList.Count; i++)
        {
            // Each title is a localized pattern filled with the one-based day number.
            string arg = string.Format(Localization.instance.Get((string)dayArr[i]), i + 1);
            CommonBonusDef bonus = Definations.instance.getDailyRewardByDay(i).bonus;
            GameObject val2 = (GameObject)UnityEngine.Object.Instantiate(val);
            val2.transform.parent = cellContainer.transform;
            DailyRewardsCell component;
            Vector3 localPosition = val2.transform.localPosition;
            localPosition.x = num;
            val2.transform.localPosition = localPosition;
            localPosition = val2.transform.localPosition;
            localPosition.y = 415;
            val2.transform.localPosition = localPosition;
            localPosition = val2.transform.localPosition;
            localPosition.z = 0;
            val2.transform.localPosition = localPosition;
            component = val2.GetComponent("DailyRewardsCell") as DailyRewardsCell;
            component.setCell(bonus, arg);
            if (i == 4)
            {
                val2.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
                component.changeTextSize();
            }
            if (i != 3)
            {
                num += 150f;
            }
            else
            {
                num += 160f;
            }
            if (i < day)
            {
                component.showSteamp();
            }
            else if (i == day)
            {
                component.showLight();
                component.changeBg();
                component.setBtnEvent(new GetRewardsCallable(this));
                curCell = component;
                curBonus = bonus;
            }
            else
            {
                component.changeColor();
            }
        }
    }

    /// <summary>
    /// Runs the external callback and swaps the buttons first. The stamp, the grant and the server
    /// commit happen only when setCells found a current tile.
    /// </summary>
    public virtual void onGetRewards()
    {
        AnalyticsReporter.reportEvent("daily_rewards_2_clicked");
        if (callBack != null)
        {
            callBack.Call(new object[0]);
        }
        okBtn.gameObject.SetActiveRecursively(true);
        getBtn.gameObject.SetActiveRecursively(false);
        if (curCell != null)
        {
            curCell.showSteamp();
            curCell.getCellStamped();
            addBonusToBasicInfo(curBonus);
            HTTPHelper.instance.commitDailyBonus();
        }
    }

    public virtual void onOkBtn()
    {
        UnityEngine.Object.Destroy(gameObject);
        AdvertisementManager.getInstance().adShow(true);
    }

    /// <summary>
    /// Adds the bonus to the player's basic info and puts each building whose type id does not
    /// start with "FU" into the pack. It then reports the bonus output to missions as a harvest and
    /// saves.
    /// </summary>
    public virtual void addBonusToBasicInfo(CommonBonusDef bonus)
    {
        bool flag = true;
        Game.instance.myNation.s_basicInfo.add(bonus);
        if (bonus.buildingsList.Count > 0)
        {
            for (int i = 0; i < bonus.buildingsList.Count; i++)
            {
                ItemBatch val = bonus.buildingsList[i];
                // flag is true, so this test passes only for type ids not starting with "FU".
                if (val.typeId.StartsWith("FU") != flag)
                {
                    Log.Debug(val.typeId + ": " + val.count);
                    Game.instance.myNation.s_bPack.addBuilding(val.typeId, val.count);
                }
            }
        }
        MissionManager.getInstance().Process("Harvest", bonus.GetOutput());
        Game.instance.save(true, "INFO", false);
    }

    public virtual void Main()
    {
    }

    /// <summary>
    /// Adapter that lets the tile's stored callable call back into this dialog's onGetRewards.
    /// </summary>
    private class GetRewardsCallable : ICallable
    {
        private readonly DailyRewardsDlg owner;

        public GetRewardsCallable(DailyRewardsDlg owner)
        {
            this.owner = owner;
        }

        public object Call(object[] args)
        {
            owner.onGetRewards();
            return null;
        }
    }
}
