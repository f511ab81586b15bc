/*
 * A unit's bonus; its fields and GetOutput all come from BasicBonusDef.
 */
using System.Xml;

public class FUBonusDef : BasicBonusDef
{
    public FUBonusDef(XmlElement e) : base(e) { }
}
