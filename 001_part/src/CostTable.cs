/*
 * Shows a cost as a table of icon-plus-number cells (level, coin, cash, voucher, population and
 * four resources) under a container or this object. A caller first fixes the layout once through
 * showTable or showUpgradeUITable. Then placeIconAndText runs checkIsRequire, which creates
 * missing cells on demand and sorts them into an upper row, a lower block and a hidden list. It
 * moves each cell to its slot and recolors the numbers through checkCost. Created sprites are kept
 * in iconHstable, which checkCost and setAlpha walk, while upArray, downArray and unusedResArray
 * only carry cells between sorting and placing.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class CostTable : MonoBehaviour
{
    public tk2dSprite coinIcon;

    public tk2dSprite res0Icon;

    public tk2dSprite res1Icon;

    public tk2dSprite res2Icon;

    public tk2dSprite res3Icon;

    public tk2dSprite cashIcon;

    public tk2dSprite voucherIcon;

    public tk2dSprite populationIcon;

    public tk2dSprite lvIcon;

    /// <summary>
    /// Loaded again on each checkIsRequire call. initPrefab clones it and is only reached from
    /// checkIsRequire after that load.
    /// </summary>
    private GameObject default_prefab;

    /// <summary>
    /// Cells for the upper slots, placed by index onto posArray1. It is emptied at the end of
    /// placeIconAndText, so entries do not carry into the next layout.
    /// </summary>
    public Array upArray;

    /// <summary>
    /// Cells for the lower slots, placed by index onto posArray2 and emptied together with upArray.
    /// </summary>
    public Array downArray;

    /// <summary>
    /// Every created cell sprite, keyed by its sprite name, except that "popuL" is stored as
    /// "population". checkCost matches these keys against the table filled by the payment check,
    /// and setAlpha fades all of them.
    /// </summary>
    private Hashtable iconHstable;

    /// <summary>
    /// When set, the level requirement is shown, and coin is placed in the lower block instead of
    /// the upper row.
    /// </summary>
    public CommonConditionDef condition;

    /// <summary>
    /// Upper slot positions. They are built by whichever of showTable or showUpgradeUITable runs
    /// first and are not rebuilt while non-null, so that first call fixes the layout for this
    /// component.
    /// </summary>
    private Array posArray1;

    private Array posArray2;

    public GameObject container;

    /// <summary>
    /// Cells whose amount is zero this time. placeIconAndText parks them off view at y -500 rather
    /// than destroying them, so a later cost can reuse them.
    /// </summary>
    private Array unusedResArray;

    private Array textArray;

    /// <summary>
    /// upArray and downArray are appended to by checkIsRequire and iconHstable by initPrefab, so
    /// all three must exist before the first layout.
    /// </summary>
    public CostTable()
    {
        upArray = new Array();
        downArray = new Array();
        iconHstable = new Hashtable();
    }

    /// <summary>
    /// Panel layout with three upper slots at x -116, 37 and 199 (y about -60) and a 2x2 lower
    /// grid. The loop steps x by 153 and y by -49, giving (-116,-114), (37,-114), (-116,-163) and
    /// (37,-163), with z kept at -1 from the first vector.
    /// </summary>
    private void initPosArray()
    {
        Vector3 val = new Vector3(-116, -59, -1);
        posArray1 = new Array();
        posArray1.Push(val);
        Vector3 val2 = new Vector3(37, -60, -1);
        posArray1.Push(val2);
        Vector3 val3 = new Vector3(199, -60, -1);
        posArray1.Push(val3);
        posArray2 = new Array();
        int num = -114;
        for (int i = 0; i < 2; i++)
        {
            val.y = num;
            int num2 = -116;
            for (int j = 0; j < 2; j++)
            {
                val.x = num2;
                posArray2.Push(val);
                num2 += 153;
            }
            num -= 49;
        }
    }

    /// <summary>
    /// Upgrade-screen layout: one column at x 50 stepping down 63 per slot. The two upper slots sit
    /// at y 360 and 297 and the four lower slots at 234, 171, 108 and 45.
    /// </summary>
    private void initUpgradeUIPosArray()
    {
        Vector3 val = new Vector3(50, 360, -1);
        posArray1 = new Array();
        posArray1.Push(val);
        val.y -= 63;
        posArray1.Push(val);
        posArray2 = new Array();
        for (int i = 0; i < 4; i++)
        {
            val.y -= 63;
            posArray2.Push(val);
        }
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// Clones the cell prefab, shows the named sprite and parents the clone to container when set,
    /// otherwise to this object, then registers it. Callers only reach this when the matching icon
    /// field is null, so each key is added once; Hashtable.Add throws on a repeated key.
    /// </summary>
    public virtual tk2dSprite initPrefab(string str)
    {
        GameObject val = (GameObject)UnityEngine.Object.Instantiate(default_prefab);
        tk2dSprite component = val.GetComponent("tk2dSprite") as tk2dSprite;
        component.spriteId = component.GetSpriteIdByName(str);
        if (container != null)
        {
            component.gameObject.transform.parent = container.transform;
        }
        else
        {
            component.gameObject.transform.parent = gameObject.transform;
        }
        // The sprite was looked up as "popuL" above, but the table key becomes "population", which
        // is the name checkCost compares against.
        if (str == "popuL")
        {
            str = "population";
        }
        iconHstable.Add(str, component);
        return component;
    }

    public virtual void moveCell(GameObject obj, Array arr)
    {
        if (obj != null)
        {
            arr.Add(obj);
        }
    }

    /// <summary>
    /// Sorts cells for one cost. A nonzero amount gets its cell created if needed, its number set
    /// and the cell queued for the upper row (level, cash, voucher, population, and coin without a
    /// condition) or for the lower block (resources, and coin with a condition). A zero amount only
    /// queues an already created cell for hiding. A null cost changes nothing, and the queues are
    /// cleared by placeIconAndText, not here.
    /// </summary>
    public virtual void checkIsRequire(CommonCostDef cost)
    {
        if (cost == null)
        {
            return;
        }
        unusedResArray = new Array();
        default_prefab = Resources.Load("pelrotoPrefab/CostCell") as GameObject;
        if (textArray == null)
        {
            textArray = new Array();
        }
        unusedResArray = new Array();
        if (condition != null)
        {
            // The level cell appears only while the player's level is below the required one. Once
            // the requirement is met, an existing level cell is hidden.
            if (Game.instance.myNation.s_basicInfo.lv < condition.xplv)
            {
                if (lvIcon == null)
                {
                    lvIcon = initPrefab("star");
                }
                setText(lvIcon.gameObject, condition.xplv.ToString());
                upArray.Add(lvIcon.gameObject);
            }
            else if (lvIcon != null)
            {
                moveCell(lvIcon.gameObject, unusedResArray);
            }
        }
        if (cost.coin != 0)
        {
            if (coinIcon == null)
            {
                coinIcon = initPrefab("coin");
            }
            setText(coinIcon.gameObject, cost.coin.ToString());
            if (condition != null)
            {
                downArray.Add(coinIcon.gameObject);
            }
            else
            {
                upArray.Add(coinIcon.gameObject);
            }
        }
        else if (coinIcon != null)
        {
            moveCell(coinIcon.gameObject, unusedResArray);
        }
        if (cost.cash != 0)
        {
            if (cashIcon == null)
            {
                cashIcon = initPrefab("cash");
            }
            setText(cashIcon.gameObject, cost.cash.ToString());
            upArray.Add(cashIcon.gameObject);
        }
        else if (cashIcon != null)
        {
            unusedResArray.Add(cashIcon.gameObject);
        }
        if (cost.voucher != 0)
        {
            if (voucherIcon == null)
            {
                voucherIcon = initPrefab("voucher");
            }
            setText(voucherIcon.gameObject, cost.voucher.ToString());
            upArray.Add(voucherIcon.gameObject);
        }
        else if (voucherIcon != null)
        {
            unusedResArray.Add(voucherIcon.gameObject);
        }
        if (cost.population != 0)
        {
            if (populationIcon == null)
            {
                populationIcon = initPrefab("popuL");
            }
            setText(populationIcon.gameObject, cost.population.ToString());
            upArray.Add(populationIcon.gameObject);
        }
        else if (populationIcon != null)
        {
            unusedResArray.Add(populationIcon.gameObject);
        }
        if (cost.res0 != 0)
        {
            if (res0Icon == null)
            {
                res0Icon = initPrefab("res0");
            }
            setText(res0Icon.gameObject, cost.res0.ToString());
            downArray.Add(res0Icon.gameObject);
        }
        else if (res0Icon != null)
        {
            unusedResArray.Push(res0Icon.gameObject);
        }
        if (cost.res1 != 0)
        {
            if (res1Icon == null)
            {
                res1Icon = initPrefab("res1");
            }
            setText(res1Icon.gameObject, cost.res1.ToString());
            downArray.Add(res1Icon.gameObject);
        }
        else if (res1Icon != null)
        {
            unusedResArray.Push(res1Icon.gameObject);
        }
        if (cost.res2 != 0)
        {
            if (res2Icon == null)
            {
                res2Icon = initPrefab("res2");
            }
            setText(res2Icon.gameObject, cost.res2.ToString());
            downArray.Add(res2Icon.gameObject);
        }
        else if (res2Icon != null)
        {
            unusedResArray.Push(res2Icon.gameObject);
        }
        if (cost.res3 != 0)
        {
            if (res3Icon == null)
            {
                res3Icon = initPrefab("res3");
            }
            setText(res3Icon.gameObject, cost.res3.ToString());
            downArray.Add(res3Icon.gameObject);
        }
        else if (res3Icon != null)
        {
            unusedResArray.Push(res3Icon.gameObject);
        }
    }

    /// <summary>
    /// Runs the full layout. It sorts and colors the cells, then puts each queued cell at the slot
    /// with the same index and moves its number label to x 76. Unused cells are parked at (24,
    /// -500, 0), the queues are cleared and the numbers are colored again. The slot lists must
    /// already exist, which showTable and showUpgradeUITable ensure.
    /// </summary>
    public virtual void placeIconAndText(CommonCostDef cost)
    {
        checkIsRequire(cost);
        checkCost(cost);
        for (int i = 0; i < upArray.length; i++)
        {
            object obj = upArray[i];
            // UnityScript arrays hold plain objects, so each entry is coerced to GameObject before
            // its transform is used.
            if (!(obj is GameObject))
            {
                obj = RuntimeServices.Coerce(obj, typeof(GameObject));
            }
            GameObject val = (GameObject)obj;
            val.transform.localPosition = (Vector3)posArray1[i];
            SpriteText text = getText(val);
            Vector3 localPosition = text.gameObject.transform.localPosition;
            localPosition.x = 76;
            text.gameObject.transform.localPosition = localPosition;
        }
        for (int j = 0; j < downArray.length; j++)
        {
            object obj2 = downArray[j];
            if (!(obj2 is GameObject))
            {
                obj2 = RuntimeServices.Coerce(obj2, typeof(GameObject));
            }
            GameObject val2 = (GameObject)obj2;
            val2.transform.localPosition = (Vector3)posArray2[j];
            SpriteText text2 = getText(val2);
            Vector3 localPosition2 = text2.gameObject.transform.localPosition;
            localPosition2.x = 76;
            text2.gameObject.transform.localPosition = localPosition2;
        }
        upArray.Clear();
        downArray.Clear();
        for (int k = 0; k < unusedResArray.length; k++)
        {
            object obj3 = unusedResArray[k];
            if (!(obj3 is GameObject))
            {
                obj3 = RuntimeServices.Coerce(obj3, typeof(GameObject));
            }
            GameObject val3 = (GameObject)obj3;
            val3.transform.localPosition = new Vector3(24, -500, 0);
        }
        unusedResArray.Clear();
        checkCost(cost);
    }

    /// <summary>
    /// Takes 0–255 channel values and writes them as 0–1 floats, so 168 becomes about 0.659. Alpha
    /// is left as it is.
    /// </summary>
    public virtual void changeTextColor(SpriteText text, int r, int g, int b)
    {
        text.color.r = (float)r / 255f;
        text.color.g = (float)g / 255f;
        text.color.b = (float)b / 255f;
    }

    /// <summary>
    /// Asks the player's basic info whether the cost can be paid, passing a fresh table for it to
    /// fill. On failure, each cell whose key is in that table turns red (168, 32, 16) and the rest
    /// turn dark brown (41, 26, 18). On success all cells turn dark brown.
    /// </summary>
    public virtual void checkCost(CommonCostDef cost)
    {
        Hashtable hashtable = new Hashtable();
        if (!Game.instance.myNation.s_basicInfo.checkCost(cost, hashtable))
        {
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(iconHstable.Keys);
            while (enumerator.MoveNext())
            {
                object value = enumerator.Current;
                object obj = iconHstable[value];
                if (!(obj is tk2dSprite))
                {
                    obj = RuntimeServices.Coerce(obj, typeof(tk2dSprite));
                }
                tk2dSprite val = (tk2dSprite)obj;
                UnityRuntimeServices.Update(enumerator, value);
                SpriteText text = getText(val.gameObject);
                // Keys are stripped of "Icon" before the lookup. Keys made by initPrefab contain
                // no "Icon", so they compare unchanged.
                if (hashtable.Contains(value.ToString().Replace("Icon", string.Empty)))
                {
                    changeTextColor(text, 168, 32, 16);
                }
                else
                {
                    changeTextColor(text, 41, 26, 18);
                }
            }
        }
        else
        {
            IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(iconHstable.Values);
            while (enumerator2.MoveNext())
            {
                object current = enumerator2.Current;
                object equalityOperand = current;
                if (!(equalityOperand is tk2dSprite))
                {
                    equalityOperand = RuntimeServices.Coerce(equalityOperand, typeof(tk2dSprite));
                }
                tk2dSprite val2 = (tk2dSprite)equalityOperand;
                UnityRuntimeServices.Update(enumerator2, current);
                SpriteText text2 = getText(val2.gameObject);
                changeTextColor(text2, 41, 26, 18);
            }
        }
        // Runs after the loops, so an unmet level requirement ends red even if the loop colored it
        // brown. lvIcon exists here because checkIsRequire creates it under the same test.
        if (condition != null && Game.instance.myNation.s_basicInfo.lv < condition.xplv)
        {
            SpriteText text3 = getText(lvIcon.gameObject);
            text3.Text = condition.xplv.ToString();
            changeTextColor(text3, 168, 32, 16);
        }
    }

    public virtual void setText(GameObject obj, string text)
    {
        SpriteText text2 = getText(obj);
        text2.Text = text;
    }

    /// <summary>
    /// Expects the cell's number label on its first child. A cell whose first child lacks
    /// SpriteText yields null, and every caller then fails on it.
    /// </summary>
    public virtual SpriteText getText(GameObject obj)
    {
        return obj.transform.GetChild(0).gameObject.GetComponent("SpriteText") as SpriteText;
    }

    /// <summary>
    /// Builds the panel layout only if no layout exists yet, then lays out the cost. condition
    /// keeps whatever value it already had.
    /// </summary>
    public virtual void showTable(CommonCostDef cost)
    {
        if (posArray1 == null || posArray2 == null)
        {
            initPosArray();
        }
        placeIconAndText(cost);
    }

    /// <summary>
    /// Builds the upgrade layout only if no layout exists yet, stores the level requirement, then
    /// lays out the cost. A null cond hides the level cell and puts coin back in the upper row.
    /// </summary>
    public virtual void showUpgradeUITable(CommonCostDef cost, CommonConditionDef cond)
    {
        if (posArray1 == null || posArray2 == null)
        {
            initUpgradeUIPosArray();
        }
        condition = cond;
        placeIconAndText(cost);
    }

    /// <summary>
    /// Fades every created cell, both sprite and number, to alpha a. Cells never created are not
    /// affected.
    /// </summary>
    public virtual void setAlpha(float a)
    {
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(iconHstable.Values);
        while (enumerator.MoveNext())
        {
            object current = enumerator.Current;
            object obj = current;
            if (!(obj is tk2dSprite))
            {
                obj = RuntimeServices.Coerce(obj, typeof(tk2dSprite));
            }
            tk2dSprite val = (tk2dSprite)obj;
            UnityRuntimeServices.Update(enumerator, current);
            Color color = val.color;
            color.a = a;
            val.color = color;
            SpriteText text = getText(val.gameObject);
            PelrotoUtilty.setTextAlpha(text, a);
        }
    }

    public virtual void Main()
    {
    }
}
