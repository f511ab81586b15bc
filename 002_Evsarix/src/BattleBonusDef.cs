using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// The &lt;bonus&gt; of a campaign stage (XmlSerializer): currencies as attributes, reward items in
/// &lt;items&gt;.
/// </summary>
public class BattleBonusDef : BasicBonusDef
{
    [XmlArray("items")]
    [XmlArrayItem("item")]
    public List<BonusItemDef> items = new List<BonusItemDef>();
}
