/*
 * Collects the outcome of one battle: the win flag, the units killed in action, the units that
 * earn exploit, and the bonus resources gathered from critical hits. addBonus runs once per
 * qualifying hit. It adds one randomly chosen bonus kind to the running total, while tmpBonus
 * keeps only that hit's share for display. After the battle, importExploitUnits fills the exploit
 * list, which addExploit and submitFriendBonus then read. addToBasicInfo pushes the total bonus to
 * the player's nation and reports it to the mission tracker.
 */
using System;
using UnityEngine;
using UnityScript;
using Boo.Lang.Runtime;

[Serializable]
public class BattleResult
{
    public bool isWin;
    public UnityScript.Lang.Array KIAUnits;
    public UnityScript.Lang.Array exploitUnits;
    public BattleBonusDef bonus;
    public BattleBonusDef tmpBonus;

    public BattleResult ()
    {
        KIAUnits = new UnityScript.Lang.Array();
        exploitUnits = new UnityScript.Lang.Array();
        bonus = new BattleBonusDef();
        tmpBonus = new BattleBonusDef();
    }

    /// <summary>
    /// Duplicates are allowed: the damage code pushes the same unit once for each member killed.
    /// </summary>
    public virtual void addKIAUnit ( FightUnit u )
    {
        ((UnityScript.Lang.Array)(KIAUnits)).Push(u);
    }

    public virtual void addBonus ( FUBonusDef defBonus , bool isDoubleBonus )
    {
        bool iKilled = true;
        // Clearing first means tmpBonus holds only the kind picked by this call.
        resetTmpBonus();
        // The multiplier is 2 when isDoubleBonus is true and 1 otherwise, because iKilled is fixed
        // at true.
        int multy = (iKilled != isDoubleBonus ? 1 : 2);
        // With integer bounds, Range excludes 3, so rg is 0, 1 or 2 with equal chance. For
        // example, rg 0 with defBonus.coin 15 and a double bonus adds 30 to bonus.coin and sets
        // tmpBonus.coin to 30.
        int rg = UnityEngine.Random.Range(0, 3);
        if(rg == 0)
        {
            bonus.coin = bonus.coin + defBonus.coin * multy;
            tmpBonus.coin = defBonus.coin * multy;
        }
        else
        {
            if(rg == 1)
            {
                bonus.xp = bonus.xp + defBonus.xp * multy;
                tmpBonus.xp = defBonus.xp * multy;
            }
            else
            {
                if(rg == 2)
                {
                    bonus.res0 = bonus.res0 + defBonus.res0 * multy;
                    bonus.res1 = bonus.res1 + defBonus.res1 * multy;
                    bonus.res2 = bonus.res2 + defBonus.res2 * multy;
                    bonus.res3 = bonus.res3 + defBonus.res3 * multy;
                    tmpBonus.res0 = defBonus.res0 * multy;
                    tmpBonus.res1 = defBonus.res1 * multy;
                    tmpBonus.res2 = defBonus.res2 * multy;
                    tmpBonus.res3 = defBonus.res3 * multy;
                }
            }
        }
    }

    public virtual void resetTmpBonus ()
    {
        tmpBonus.res0 = 0;
        tmpBonus.res1 = 0;
        tmpBonus.res2 = 0;
        tmpBonus.res3 = 0;
        tmpBonus.xp = 0;
        tmpBonus.coin = 0;
    }

    /// <summary>
    /// Adds the accumulated bonus to the nation's basic info and sends its output to the mission
    /// manager under "Harvest".
    /// </summary>
    public virtual void addToBasicInfo ()
    {
        ((BasicInfo)Game.instance.myNation.s_basicInfo).add(((BasicBonusDef)(bonus)));
        MissionManager.getInstance().Process("Harvest", ((DefBase)(bonus)).GetOutput());
    }

    /// <summary>
    /// Adds exploit to every listed unit. Returns, as an array, those whose lv reads higher after
    /// the addition; an empty list gives an empty array.
    /// </summary>
    public virtual FightUnit[] addExploit ( int exploit )
    {
        UnityScript.Lang.Array itemlist = new UnityScript.Lang.Array();
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(exploitUnits)).Count)
        {
            object ple = ((UnityScript.Lang.Array)(exploitUnits))[i];
            if(!(ple is FightUnit))
            {
                ple = (RuntimeServices.Coerce(ple, typeof(FightUnit)));
            }
            FightUnit u = ((FightUnit)(ple));
            int lv = u.lv;
            u.exploitReal = u.exploitReal + exploit;
            if(lv < u.lv)
            {
                itemlist.Add(u);
            }
            i++;
        }
        return ((FightUnit[])(itemlist.ToBuiltin(typeof(FightUnit))));
    }

    public virtual void importExploitUnits ( UnityScript.Lang.Array container )
    {
        BattleResult br = this;
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(container)).Count)
        {
            object ple = ((UnityScript.Lang.Array)(container))[i];
            if(!(ple is FightUnit))
            {
                ple = (RuntimeServices.Coerce(ple, typeof(FightUnit)));
            }
            FightUnit u = ((FightUnit)(ple));
            // A unit is added when no unit with its s_typeID is listed yet, or when it has an
            // owner. Owned units can therefore appear more than once for the same type.
            if(!(br.isExistInExploitUnits(u.s_typeID)) || !(RuntimeServices.EqualityOperator(null, ((object)(u.owner)))))
            {
                exploitUnits.Add(u);
            }
            i++;
        }
    }

    /// <summary>
    /// Linear search of exploitUnits by s_typeID.
    /// </summary>
    private bool isExistInExploitUnits ( string typeID )
    {
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(exploitUnits)).Count)
        {
            object ple = ((UnityScript.Lang.Array)(exploitUnits))[i];
            if(!(ple is FightUnit))
            {
                ple = (RuntimeServices.Coerce(ple, typeof(FightUnit)));
            }
            FightUnit u = ((FightUnit)(ple));
            if(typeID == u.s_typeID)
            {
                return true;
            }
            i++;
        }
        return false;
    }

    /// <summary>
    /// Submits for the first unit that has an owner and then stops, so at most one request goes out
    /// per call.
    /// </summary>
    public virtual void submitFriendBonus ()
    {
        int i = 0;
        while(i < ((UnityScript.Lang.Array)(exploitUnits)).Count)
        {
            object ple = ((UnityScript.Lang.Array)(exploitUnits))[i];
            if(!(ple is FightUnit))
            {
                ple = (RuntimeServices.Coerce(ple, typeof(FightUnit)));
            }
            FightUnit u = ((FightUnit)(ple));
            if(!(RuntimeServices.EqualityOperator(null, ((object)(u.owner)))))
            {
                HTTPHelper.instance.submitFriendBonus(u.owner);
                break;
            }
            i++;
        }
    }
}
