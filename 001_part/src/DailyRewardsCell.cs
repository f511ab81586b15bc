/*
 * One day tile of the daily-reward strip. setCell turns a bonus into a column of icon models under
 * this object, each with a "+amount" label, and stacks them with placeModelInCell. The owning
 * dialog then marks the tile as claimed (showSteamp), current (showLight, changeBg, setBtnEvent)
 * or locked (changeColor). The current tile passes its button press to a stored callable and plays
 * a stamp animation when claimed, while Update spins its light.
 */
using System;
using System.Collections;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class DailyRewardsCell : MonoBehaviour
{
    public tk2dButton bgBtn;

    public CommonBonusDef bonus;

    public GameObject bonusModel;

    public tk2dSprite getSteamp;

    public GameObject lightSp;

    public tk2dSprite cover;

    public SpriteText nameStr;

    /// <summary>
    /// Set by showLight. Update rotates the light only while this is true.
    /// </summary>
    private bool isRotateLight;

    /// <summary>
    /// Invoked by onTouch. It stays null until setBtnEvent, and the button is disabled until then
    /// as well.
    /// </summary>
    private ICallable onTouchBg;

    /// <summary>
    /// Models created by setCell, in stacking order. setCell only appends, so repeated calls
    /// accumulate models.
    /// </summary>
    public Array arr;

    public DailyRewardsCell()
    {
        arr = new Array();
    }

    /// <summary>
    /// Starts every tile neutral: no stamp, no light, no cover, and a disabled button until
    /// setBtnEvent enables it.
    /// </summary>
    public virtual void Awake()
    {
        getSteamp.active = false;
        lightSp.SetActiveRecursively(false);
        cover.active = false;
        bgBtn.setDisabled(true);
    }

    public virtual void Update()
    {
        bool flag = true;
        if (isRotateLight == flag)
        {
            // Spins 30 degrees per second about z, scaled by frame time so the speed does not
            // depend on frame rate.
            lightSp.transform.Rotate(0f, 0f, Time.deltaTime * 30f);
        }
    }

    /// <summary>
    /// Makes a model for each positive amount in the order coin, res0–res3, experience, then one
    /// per building entry using the decor prefab. Zero or negative amounts get no model.
    /// </summary>
    public virtual void setCell(CommonBonusDef def, string str)
    {
        bonus = def;
        bonusModel = Resources.Load("pelrotoPrefab/DailyRewardModel") as GameObject;
        if (def.coin > 0)
        {
            GameObject val = initModel("coin", def.coin, bonusModel);
            arr.Add(val);
        }
        if (def.res0 > 0)
        {
            GameObject val3 = initModel("res0", def.res0, bonusModel);
            arr.Add(val3);
        }
        if (def.res1 > 0)
        {
            GameObject val5 = initModel("res1", def.res1, bonusModel);
            arr.Add(val5);
        }
        if (def.res2 > 0)
        {
            GameObject val7 = initModel("res2", def.res2, bonusModel);
            arr.Add(val7);
        }
        if (def.res3 > 0)
        {
            GameObject val9 = initModel("res3", def.res3, bonusModel);
            arr.Add(val9);
        }
        if (def.xp > 0)
        {
            // The star label shows ten times the player's level, not def.xp; def.xp only decides
            // whether the star appears.
            GameObject val11 = initModel("star", Game.instance.myNation.s_basicInfo.lv * 10, bonusModel);
            arr.Add(val11);
        }
        if (def.buildingsList.Count > 0)
        {
            bonusModel = Resources.Load("pelrotoPrefab/DailyRewardDecor") as GameObject;
            for (int i = 0; i < def.buildingsList.Count; i++)
            {
                GameObject val13 = initModel(def.buildingsList[i].typeId, def.buildingsList[i].count, bonusModel);
                arr.Add(val13);
            }
        }
        nameStr.Text = str;
        placeModelInCell(arr);
    }

    /// <summary>
    /// Stacks models top down, 57 units apart, starting at -7 + 28 × (n − 1), so three models land
    /// at y 49, -8 and -65. A few decor names get a small extra y offset, matched by the name
    /// initModel gave each model.
    /// </summary>
    public virtual void placeModelInCell(Array arr)
    {
        int length = arr.length;
        float num = -7f;
        num += (float)(28 * (length - 1));
        for (int i = 0; i < arr.length; i++)
        {
            object obj = arr[i];
            if (!(obj is GameObject))
            {
                obj = RuntimeServices.Coerce(obj, typeof(GameObject));
            }
            GameObject val = (GameObject)obj;
            Vector3 localPosition = val.transform.localPosition;
            localPosition.x = -27.4f;
            val.transform.localPosition = localPosition;
            localPosition = val.transform.localPosition;
            localPosition.z = -3.5f;
            val.transform.localPosition = localPosition;
            val.transform.localScale = new Vector3(1f, 1f, 1f);
            float y;
            if (val.name == "OB0012")
            {
                y = num - 20f;
            }
            else if (val.name == "OB0005")
            {
                y = num + 2f;
            }
            else if (val.name == "OB0009")
            {
                y = num - 3f;
            }
            else if (val.name == "OB0010")
            {
                y = num - 6f;
            }
            else
            {
                y = num;
            }
            localPosition = val.transform.localPosition;
            localPosition.y = y;
            val.transform.localPosition = localPosition;
            num -= 57f;
        }
    }

    /// <summary>
    /// Switches the background frame to the named highlight sprite and darkens the name label. The
    /// dialog uses it for the tile that can be claimed now.
    /// </summary>
    public virtual void changeBg()
    {
        tk2dSprite component = bgBtn.GetComponent("tk2dSprite") as tk2dSprite;
        component.spriteId = component.GetSpriteIdByName("loginRewardsFrameYellow");
        changeTextColor(nameStr, 41, 26, 18);
    }

    public virtual void showSteamp()
    {
        getSteamp.active = true;
    }

    public virtual void showLight()
    {
        lightSp.SetActiveRecursively(true);
        isRotateLight = true;
    }

    /// <summary>
    /// Points the button at this object's onTouch and enables it. This is the only place in this
    /// class that enables the button.
    /// </summary>
    public virtual void setBtnEvent(ICallable eventInfo)
    {
        onTouchBg = eventInfo;
        bgBtn.messageName = "onTouch";
        bgBtn.targetObject = gameObject;
        bgBtn.setDisabled(false);
    }

    public virtual void onTouch()
    {
        if (onTouchBg != null)
        {
            onTouchBg.Call(new object[0]);
        }
    }

    public virtual void changeColor()
    {
        cover.active = true;
    }

    /// <summary>
    /// Disables the button so further presses do nothing. It then enlarges the stamp to 1.4 and
    /// bounces it back to 1 over 0.9 s after a 0.02 s delay; the onstart callback lands on the
    /// empty onStartFunction.
    /// </summary>
    public virtual void getCellStamped()
    {
        bgBtn.setDisabled(true);
        getSteamp.gameObject.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
        GameObject val = getSteamp.gameObject;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("delay", 0.02f);
        hashtable.Add("scale", new Vector3(1f, 1f, 1f));
        hashtable.Add("time", 0.9f);
        hashtable.Add("easeType", "easeOutBounce");
        hashtable.Add("onstart", "onStartFunction");
        hashtable.Add("onstarttarget", gameObject);
        iTween.ScaleTo(val, hashtable);
    }

    /// <summary>
    /// Clones prefab, shows the sprite named category and writes "+num" into the first child's
    /// SpriteText. It raises that label to a per-category y, which is 20 unless category is one of
    /// the listed decor types. The clone is parented to this tile and named category for
    /// placeModelInCell.
    /// </summary>
    public virtual GameObject initModel(string category, int num, GameObject prefab)
    {
        GameObject val = (GameObject)UnityEngine.Object.Instantiate(prefab);
        tk2dSprite component = val.GetComponent("tk2dSprite") as tk2dSprite;
        component.spriteId = component.GetSpriteIdByName(category);
        SpriteText val2 = component.gameObject.transform.GetChild(0).gameObject.GetComponent("SpriteText") as SpriteText;
        val2.Text = "+" + num.ToString();
        int textY;
        if (category == "OB0012")
        {
            textY = 39;
        }
        else if (category == "OB0010")
        {
            textY = 29;
        }
        else if (category == "OB0009")
        {
            textY = 26;
        }
        else
        {
            textY = 20;
        }
        Vector3 localPosition = val2.gameObject.transform.localPosition;
        localPosition.y = textY;
        val2.gameObject.transform.localPosition = localPosition;
        val.transform.parent = gameObject.transform;
        val.name = category;
        return component.gameObject;
    }

    public virtual void onStartFunction()
    {
    }

    public virtual void loadPrefab(string typeId, int count)
    {
        GameObject val = Resources.Load("pelrotoPrefab/DailyRewardDecor") as GameObject;
    }

    public virtual void changeTextSize()
    {
        nameStr.SetCharacterSize(16f);
    }

    /// <summary>
    /// Converts 0–255 channels to 0–1 floats (41 becomes about 0.161), then calls forceUpdate on
    /// the label after the writes.
    /// </summary>
    public virtual void changeTextColor(SpriteText text, int r, int g, int b)
    {
        text.color.r = (float)r / 255f;
        text.color.g = (float)g / 255f;
        text.color.b = (float)b / 255f;
        text.forceUpdate();
    }

    public virtual void Main()
    {
    }
}
