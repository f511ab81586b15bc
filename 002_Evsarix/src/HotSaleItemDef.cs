/*
 * Holds an item's count, prices and discount, read from one element.
 */
using System.Xml;

public class HotSaleItemDef : ModelBase
{
    public string typeId, name;
    public int count, originalPrice, currentPrice, discount;

    public HotSaleItemDef(XmlElement e) : base(e) { }
}
