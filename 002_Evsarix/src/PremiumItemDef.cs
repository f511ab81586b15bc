/*
 * A priced item definition; num starts at 1 and cash at 0.
 */
using System.Xml;

public class PremiumItemDef : DefBase
{
    public string type, picName;
    public int num = 1, cash;

    public PremiumItemDef(XmlElement e) : base(e) { }
}
