/*
 * A count of one item type, built from XML or directly.
 */
using System.Xml;

public class ItemBatch : ModelBase
{
    public string typeId;
    public int count;

    public ItemBatch(XmlElement e) : base(e) { }

    public ItemBatch(string typeId, int count)
    {
        this.typeId = typeId;
        this.count = count;
    }
}
