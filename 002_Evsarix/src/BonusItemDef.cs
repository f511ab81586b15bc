/*
 * One reward item of a stage bonus: its type id, picture name and count.
 */
using System.Xml.Serialization;

public class BonusItemDef
{
    [XmlAttribute] public string typeId;
    [XmlAttribute] public string picName;
    [XmlAttribute] public int count;
}
