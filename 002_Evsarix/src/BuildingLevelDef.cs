using System;
using System.Xml;

/// <summary>
/// One level of a building: its upgrade cost and condition, the orders it can produce (ResOrder ids)
/// and the population it adds.
/// </summary>
public class BuildingLevelDef : ModelBase
{
    public string desc;
    public string[] orderIDs = new string[0];
    public int occupyBonus, sale;
    public CommonCostDef cost;
    public CommonConditionDef condition;
    public BuildingEffectDef effect;
    public ResOrderDef[] orders;

    public BuildingLevelDef(XmlElement e, Definations defs) : base(e)
    {
        cost = new CommonCostDef(DefBase.child(e, "cost"));
        condition = new CommonConditionDef(DefBase.child(e, "condition"));
        XmlElement ef = DefBase.child(e, "effect");
        if (ef != null) effect = new BuildingEffectDef(ef);
        orders = Array.ConvertAll(orderIDs, id => defs.getResOrderDef(id));
    }

    public string _desc { get { return desc; } }
    public CommonCostDef _cost { get { return cost; } }

    /// <summary>
    /// Index of the order id in orderIDs, -1 if the level has no such order.
    /// </summary>
    public int getIndexById(string id)
    {
        return Array.IndexOf(orderIDs, id);
    }
}
