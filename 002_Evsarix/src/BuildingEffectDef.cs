/*
 * The effect of a building level, giving the population it adds.
 */
using System.Xml;

public class BuildingEffectDef : ModelBase
{
    public int popadd;

    public BuildingEffectDef(XmlElement e) : base(e) { }
}
