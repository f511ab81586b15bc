/*
 * A bonus of coin, xp, cash and four resources, read from XML attributes. GetOutput copies coin,
 * res0 to res3 and xp into a CommonOutputDef and leaves cash out.
 */
using System.Xml;
using System.Xml.Serialization;

public class BasicBonusDef : DefBase
{
    [XmlAttribute] public int coin;
    [XmlAttribute] public int xp;
    [XmlAttribute] public int res0;
    [XmlAttribute] public int res1;
    [XmlAttribute] public int res2;
    [XmlAttribute] public int res3;
    [XmlAttribute] public int cash;

    /// <summary>
    /// XmlSerializer needs this parameterless constructor to build BattleBonusDef.
    /// </summary>
    public BasicBonusDef() { }
    public BasicBonusDef(XmlElement e) : base(e) { }

    public override CommonOutputDef GetOutput()
    {
        return new CommonOutputDef(coin, res0, res1, res2, res3, xp);
    }
}
