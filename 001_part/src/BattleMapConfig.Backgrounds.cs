/*
 * Builds two scrolling battle backgrounds, one for the player side and one for the AI side, from
 * the same prefab and decor sprite with separate configurations.
 */
using System;
using UnityEngine;
using UnityScript;
using Boo.Lang.Runtime;

public partial class BattleMapConfig : MonoBehaviour
{
    public virtual void createBackgrounds ()
    {
        // Only the player background is kept in the bgPlayer field; the AI instance is held just
        // by the local aibg.
        bgPlayer = ((GameObject)((UnityEngine.Object)Instantiate(pref_bg, new Vector3(0, 0, 0), Quaternion.identity)));
        Scrollbackground playerBG = ((Scrollbackground)(bgPlayer.GetComponent("Scrollbackground")));
        playerBG.bgdecorSprite = bgdecorSprite;
        playerBG.initWithConf(bg_land_player_conf);
        GameObject aibg = ((GameObject)((UnityEngine.Object)Instantiate(pref_bg, new Vector3(0, 0, 0), Quaternion.identity)));
        // The playerBG variable is reused here for the AI background's component.
        playerBG = ((Scrollbackground)(aibg.GetComponent("Scrollbackground")));
        playerBG.bgdecorSprite = bgdecorSprite;
        playerBG.initWithConf(bg_ai_conf);
    }

    public virtual void Start ()
    {
    }

    public virtual void Update ()
    {
    }

    public virtual void Main ()
    {
    }
}
