using System.Collections.Generic;
using System.Xml;

/// <summary>
/// A bonus of currencies plus buildings or units, one &lt;item typeId count/&gt; child each; a PvP
/// bonus may show a unit (fuID).
/// </summary>
public class CommonBonusDef : BasicBonusDef
{
    public List<ItemBatch> buildingsList = new List<ItemBatch>();
    public string fuID;

    public CommonBonusDef(XmlElement e) : base(e)
    {
        foreach (XmlElement i in children(e, "item")) buildingsList.Add(new ItemBatch(i));
    }
}
