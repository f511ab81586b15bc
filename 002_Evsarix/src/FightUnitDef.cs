/*
 * Reads a fight unit's definition from its XML element: cost, condition and bonus from their child
 * elements, and one FULevelDef for each level child, in the order children returns them.
 */
using System.Xml;
using UnityEngine;

public class FightUnitDef : DefBase
{
    public string category, attackType;
    public string[] superior = new string[0];
    public int radius, reviveCash;
    /// <summary>
    /// Defaults to a one by one footprint.
    /// </summary>
    public Vector2 placeHolding = new Vector2(1, 1);
    public CommonCostDef cost;
    public CommonConditionDef condition;
    public FUBonusDef bonus;
    public FULevelDef[] levels;

    public FightUnitDef(XmlElement e) : base(e)
    {
        cost = new CommonCostDef(child(e, "cost"));
        condition = new CommonConditionDef(child(e, "condition"));
        bonus = new FUBonusDef(child(e, "bonus"));
        levels = children(e, "level").ConvertAll(l => new FULevelDef(l)).ToArray();
    }
}
