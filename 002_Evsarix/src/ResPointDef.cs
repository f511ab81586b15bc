/*
 * A resource point: its resource type and map position, from XML.
 */
using System.Xml;
using UnityEngine;

public class ResPointDef : ModelBase
{
    public string resType;
    public Vector2 pos;

    public ResPointDef(XmlElement e) : base(e) { }
}
