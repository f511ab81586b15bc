/*
 * Maps the type attribute to a Global.BattleType by enum name; an unknown name makes Enum.Parse
 * throw.
 */
using System;
using System.Xml;

public class DefendAiStrategyDef
{
    public Global.BattleType type;

    public DefendAiStrategyDef(XmlElement e)
    {
        type = (Global.BattleType)Enum.Parse(typeof(Global.BattleType), e.GetAttribute("type"));
    }
}
