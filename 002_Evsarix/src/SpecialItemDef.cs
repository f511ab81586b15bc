/*
 * A definition with nothing beyond what DefBase reads from it.
 */
using System.Xml;

public class SpecialItemDef : DefBase
{
    public SpecialItemDef(XmlElement e) : base(e) { }
}
