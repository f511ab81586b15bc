/*
 * XML-bound enemy entry with a unit type ID and a count.
 */
using UnityEngine;
using System.Xml.Serialization;

public class EnemyDef
{
    [XmlAttribute("typeID")]
    public string typeID;

    [XmlAttribute("count")]
    public int count;

    public override string ToString()
    {
        return "typeID=" + typeID;
    }
}
