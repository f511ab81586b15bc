/*
 * Board showing one fighting unit. Start puts it on its z layer and refreshFightUnitInfos hands
 * the unit to its cell. show slides the board to (0, 705) over half a second with iTween.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class FightingUnitInfoBoard : MonoBehaviour
{
    public FightUnitCell fightingUnitCell;

    public virtual void Start()
    {
        Global.InitZLayer(((Component)this).gameObject, Global.ZLayerType.FightingUnitInfoBoard);
    }

    public virtual void Update()
    {
    }

    public virtual void refreshFightUnitInfos(FightUnit unit)
    {
        fightingUnitCell.init(unit);
        Log.Debug("Test is init the cell sprite");
    }

    public virtual void show()
    {
        GameObject val = ((Component)this).gameObject;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("x", 0);
        hashtable.Add("y", 705);
        hashtable.Add("time", 0.5f);
        iTween.MoveTo(val, hashtable);
    }

    public virtual void Main()
    {
    }
}
