/*
 * A level's requirements: xp level, exploit and a quest item, empty if none.
 */
using System.Xml;

public class CommonConditionDef : ModelBase
{
    public int xplv, exploit;
    public string questItem = string.Empty;

    public CommonConditionDef(XmlElement e) : base(e) { }
}
