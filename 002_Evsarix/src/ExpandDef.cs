/*
 * An Expand definition with its cost child read into a CommonCostDef.
 */
using System.Xml;

public class ExpandDef : DefBase
{
    public CommonCostDef cost;

    public ExpandDef(XmlElement e) : base(e)
    {
        cost = new CommonCostDef(child(e, "cost"));
    }
}
