using System.Xml;

/// <summary>
/// A unit level: the exploit needed to reach it from the previous one, and its stats.
/// </summary>
public class FULevelDef : ModelBase
{
    public int sale;
    public CommonConditionDef condition;
    public FUAbilityDef ability;

    public FULevelDef(XmlElement e) : base(e)
    {
        condition = new CommonConditionDef(DefBase.child(e, "condition"));
        ability = new FUAbilityDef(DefBase.child(e, "ability"));
    }
}
