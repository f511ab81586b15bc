/*
 * One goal of a mission; MissionDef builds one per target child.
 */
using System.Xml;

public class MissionTargetDef : ModelBase
{
    public string category, type, targetName = string.Empty, remark = string.Empty, summary;
    public int count, cash;
    public bool hasGuide;

    public MissionTargetDef(XmlElement e) : base(e) { }
}
