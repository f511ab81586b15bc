/*
 * A reward definition adding a picture name to DefBase's fields.
 */
using System.Xml;

public class RewardItemDef : DefBase
{
    public string picName;

    public RewardItemDef(XmlElement e) : base(e) { }
}
