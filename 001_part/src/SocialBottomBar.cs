/*
 * Drives the social dialog's bottom bar for whichever player is selected in a list. setData fills
 * the campaign and PvP texts, then invokes changeEvent, which the dialog points at showCase1UI
 * (status badges) or showCase2UI (a generated PvP defense lineup); hideAll empties the bar when
 * the player is null. The PvP path builds an AttackContext from the local player's progress and
 * caches it on the selected player, so that player keeps the same units when chosen again. The
 * dialog calls setAlpha every frame to fade the texts and sprites with the current cell's scroll
 * position.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SocialBottomBar : MonoBehaviour
{
    public SpriteText lveText;

    public SpriteText campaignProgressText;

    public SpriteText pvpBatlesWonText;

    public tk2dSprite star;

    public tk2dSprite neutralObj;

    public tk2dSprite needingHelpObj;

    public GameObject case1;

    public GameObject case2;

    public GameObject case3;

    private UnityScript.Lang.Array posArray;

    public tk2dSprite coinObj;

    public tk2dSprite resObj;

    public tk2dSprite unitObj;

    public tk2dSprite[] unitObjs;

    public SpriteText coinText;

    public SpriteText resText;

    public SpriteText unitText;

    public ICallable changeEvent;

    public virtual void Start()
    {
    }

    /// <summary>
    /// Shows the case1 group and stacks the visible badges downward from y -100 in steps of 50.
    /// With both badges, the neutral one sits at -100 and the needing-help one at -150; a lone
    /// needing-help badge moves up to -100.
    /// </summary>
    public virtual void showCase1UI(Player pl)
    {
        case1.SetActiveRecursively(true);
        case2.SetActiveRecursively(false);
        case3.SetActiveRecursively(false);
        var y = -100;
        UnityScript.Lang.Array array = new UnityScript.Lang.Array();
        if (pl.isNeutral)
        {
            array.push((object)neutralObj);
            ((Component)neutralObj).gameObject.SetActiveRecursively(true);
        }
        else
            ((Component)neutralObj).gameObject.SetActiveRecursively(false);
        // Only counts above five show the needing-help badge; exactly five does not.
        if (pl.occupiedCount > 5)
        {
            array.push((object)needingHelpObj);
            ((Component)needingHelpObj).gameObject.SetActiveRecursively(true);
        }
        else
            ((Component)needingHelpObj).gameObject.SetActiveRecursively(false);
        int length = array.length;
        for (int index = 0; index < length; ++index)
        {
            object obj = array[index];
            if (!(obj is tk2dSprite))
                obj = RuntimeServices.Coerce(obj, typeof(tk2dSprite));
            tk2dSprite tk2dSprite = (tk2dSprite)obj;
            int num = y;
            // Vector3 is a struct, so the position is copied, its y is edited and the copy is
            // written back; assigning to localPosition.y directly would not compile.
            Vector3 vector3 = ((Component)tk2dSprite).gameObject.transform.localPosition;
            float num2;
            vector3.y = (float)(num2 = (float)num);
            Vector3 vector3_1;
            ((Component)tk2dSprite).gameObject.transform.localPosition = vector3_1 = vector3;
            y = y - 50;
        }
    }

    public virtual void Update()
    {
    }

    public virtual void setData(Player pl)
    {
        // A null player hides the whole bar and skips changeEvent, so neither case UI runs.
        if (RuntimeServices.EqualityOperator((object)pl, (object)null))
        {
            this.hideAll();
        }
        else
        {
            ((Component)campaignProgressText).active = true;
            ((Component)pvpBatlesWonText).active = true;
            campaignProgressText.Text = string.Format(Localization.instance.Get("campaign_progress"), (object)pl.campainProgress);
            pvpBatlesWonText.Text = string.Format(Localization.instance.Get("pvp_battles_won"), (object)pl.pvpBatlesWon);
            // changeEvent runs after the texts are set and receives the same player.
            if (RuntimeServices.EqualityOperator((object)changeEvent, (object)null))
                return;
            changeEvent.Call(new object[1]
            {
                (object)pl
            });
        }
    }

    /// <summary>
    /// Scales the local player's campaign progress plus PvP wins by a factor chosen from the local
    /// PvP win count, with counts of 6 or more passed as 5. The product is truncated, so 12 points
    /// with a factor of 1.3 give 15.
    /// </summary>
    private int getDifficulty()
    {
        float difficultyFactor = Definations.instance.getDifficultyFactor(LocalData.instance.pvpWinCount >= 6 ? 5 : LocalData.instance.pvpWinCount);
        return (int)(float)((Game.instance.myNation.s_owner.campainProgress + Game.instance.myNation.s_owner.pvpBatlesWon) * difficultyFactor);
    }

    /// <summary>
    /// Requests one extra unit of the context's battle type whose count is the smallest count among
    /// units already in the context, but never above 100. Counts 40, 25 and 60 request 25, and an
    /// empty list requests 100. The last argument is a random digit string from "0" to "3", because
    /// integer Random.Range excludes its upper bound.
    /// </summary>
    private FightUnitContext generateRandomFuByAc(AttackContext ac)
    {
        var index = UnityEngine.Random.Range(0, ac.fuContexts.Count);
        index = index != ac.fuContexts.Count ? index : index - 1;
        var num = 100;
        for (var index2 = 0; index2 < ac.fuContexts.Count; ++index2)
        {
            if (num > ((FightUnitContext)ac.fuContexts[index2]).count)
                num = ((FightUnitContext)ac.fuContexts[index2]).count;
        }
        return MapController.instance.generateAcFu(ac.pvpRandomBattleTypeAI, num, UnityEngine.Random.Range(0, 4).ToString());
    }

    private AttackContext generatePvpContextByPlayer(Player player)
    {
        SocialBottomBar p = this;
        var ac = new AttackContext();
        // Integer arithmetic: a difficulty of 100 gives 928000 / 1430 = 648, so num is 848.
        // getPvpLevel subtracts the 200 again and divides by 80, giving level 8 before the cap.
        var num = 200 + (p.getDifficulty() * 9280) / 1430;
        ac.bonusSum = 123;
        ac.purpose = AttackContext.PURPOSE.PVP_DEFENSE;
        ac.enemy = player;
        ac.pvpBonus = Definations.instance.getPvpBonusByLv();
        ac.defendLevel = getPvpLevel(num);
        // Integer Random.Range yields 0, 1 or 2; the same value selects both the filled units and
        // the extra unit.
        ac.pvpRandomBattleTypeAI = UnityEngine.Random.Range(0, 3);
        MapController.instance.fillAttackContextFUs(ac, ac.pvpRandomBattleTypeAI);
        // The extra unit must be added after fillAttackContextFUs, because its count is taken from
        // the units already filled.
        if (Game.instance.myNation.s_basicInfo.lv > 5)
            ac.fuContexts.Add(p.generateRandomFuByAc(ac));
        return ac;
    }

    /// <summary>
    /// Subtracts 200, divides by 80 with integer division and caps at Global.MAX_DEFENDLEVEL, so
    /// 279 gives 0 and 280 gives 1. Sums below 200 are not clamped: 100 gives -1.
    /// </summary>
    public virtual int getPvpLevel(int sumValue)
    {
        var num = (sumValue - 200) / 80;
        return num <= Global.MAX_DEFENDLEVEL ? num : Global.MAX_DEFENDLEVEL;
    }

    /// <summary>
    /// Shows one head icon per unit in the player's cached PvP context, in list order, and hides
    /// the rest. Three units with five slots leave slots 3 and 4 hidden. Needs pvpContext to be
    /// set, which showCase2UI does first.
    /// </summary>
    private void showPvpCreatures(Player player)
    {
        for (var index = 0; index < unitObjs.Length; ++index)
        {
            if (player.pvpContext.fuContexts.Count - 1 < index)
            {
                ((Component)unitObjs[index]).gameObject.SetActiveRecursively(false);
            }
            else
            {
                ((Component)unitObjs[index]).gameObject.SetActiveRecursively(true);
                ((tk2dBaseSprite)unitObjs[index]).spriteId = ((tk2dBaseSprite)unitObjs[index]).GetSpriteIdByName(RuntimeServices.op_Addition("headicon_", ((FightUnitContext)player.pvpContext.fuContexts[index]).fightUnit.s_typeID));
            }
        }
    }

    /// <summary>
    /// Shows case3, hides the other groups and generates the PvP context only when the player has
    /// none yet. Because the context is stored on the player, selecting that player again reuses
    /// the same random units.
    /// </summary>
    public virtual void showCase2UI(Player player)
    {
        SocialBottomBar p = this;
        case3.SetActiveRecursively(true);
        case2.SetActiveRecursively(false);
        case1.SetActiveRecursively(false);
        if (null == player.pvpContext)
            player.pvpContext = p.generatePvpContextByPlayer(player);
        p.showPvpCreatures(player);
    }

    /// <summary>
    /// Each nonzero resource overwrites the same icon and text, so when several are nonzero the
    /// last one checked (res3 before res0) is what remains. A unit reward shows its head icon with
    /// a count of 1; otherwise the unit icon is hidden.
    /// </summary>
    private void showBonus(Player pl)
    {
        var pvpBonusByLv = Definations.instance.getPvpBonusByLv();
        coinText.Text = ((BasicBonusDef)pvpBonusByLv).coin.ToString();
        if (((BasicBonusDef)pvpBonusByLv).res0 != 0)
        {
            ((tk2dBaseSprite)resObj).spriteId = ((tk2dBaseSprite)resObj).GetSpriteIdByName("res0");
            resText.Text = ((BasicBonusDef)pvpBonusByLv).res0.ToString();
        }
        if (((BasicBonusDef)pvpBonusByLv).res1 != 0)
        {
            ((tk2dBaseSprite)resObj).spriteId = ((tk2dBaseSprite)resObj).GetSpriteIdByName("res1");
            resText.Text = ((BasicBonusDef)pvpBonusByLv).res1.ToString();
        }
        if (((BasicBonusDef)pvpBonusByLv).res2 != 0)
        {
            ((tk2dBaseSprite)resObj).spriteId = ((tk2dBaseSprite)resObj).GetSpriteIdByName("res2");
            resText.Text = ((BasicBonusDef)pvpBonusByLv).res2.ToString();
        }
        if (((BasicBonusDef)pvpBonusByLv).res3 != 0)
        {
            ((tk2dBaseSprite)resObj).spriteId = ((tk2dBaseSprite)resObj).GetSpriteIdByName("res3");
            resText.Text = ((BasicBonusDef)pvpBonusByLv).res3.ToString();
        }
        if (pvpBonusByLv.fuID != null)
        {
            ((tk2dBaseSprite)unitObj).spriteId = ((tk2dBaseSprite)unitObj).GetSpriteIdByName(RuntimeServices.op_Addition("headicon_", pvpBonusByLv.fuID));
            unitText.Text = "1";
        }
        else
            ((Component)unitObj).gameObject.SetActiveRecursively(false);
    }

    public virtual void hideAll()
    {
        case1.SetActiveRecursively(false);
        case2.SetActiveRecursively(false);
        case3.SetActiveRecursively(false);
        ((Component)campaignProgressText).active = false;
        ((Component)pvpBatlesWonText).active = false;
    }

    public virtual void setAlpha(float a)
    {
        PelrotoUtilty.setTextAlpha(campaignProgressText, a);
        PelrotoUtilty.setTextAlpha(pvpBatlesWonText, a);
        this.setSpriteAlphaWithText(neutralObj, a);
        this.setSpriteAlphaWithText(needingHelpObj, a);
        this.setSpriteAlphaWithText(coinObj, a);
        this.setSpriteAlphaWithText(resObj, a);
        this.setSpriteAlphaWithText(unitObj, a);
    }

    /// <summary>
    /// Sets the tint alpha by copying the Color struct, changing a and assigning it back, then
    /// gives the same alpha to the SpriteText on the sprite's first child, which each sprite passed
    /// in is expected to have.
    /// </summary>
    public virtual void setSpriteAlphaWithText(tk2dSprite sp, float a)
    {
        var _a = a;
        Color color = ((tk2dBaseSprite)sp).color;
        float num;
        color.a = (float)(num = _a);
        Color color1;
        ((tk2dBaseSprite)sp).color = color1 = color;
        var innobj = (SpriteText)(object)((Component)((Component)sp).gameObject.transform.GetChild(0)).gameObject.GetComponent("SpriteText");
        PelrotoUtilty.setTextAlpha(innobj, a);
    }

    public virtual void Main()
    {
    }
}
