/*
 * Reads a mission from one XML element: the time limit from its seconds, one target per target
 * child, the bonus, and a condition only when a condition child exists. The start and end bounds
 * have no window by default.
 */
using System;
using System.Xml;

/// <summary>
/// A mission: its targets, bonus, the missions it unlocks, an optional time limit (secs) and an
/// optional start/end window.
/// </summary>
public class MissionDef : ModelBase
{
    public string ID, name, summary, pictureID;
    public string[] miniPictureID = new string[0], unlocks = new string[0];
    public bool isFirstMission;
    public DateTime startTime = DateTime.MinValue, endTime = DateTime.MaxValue;
    public TimeSpan time;
    public MissionTargetDef[] target;
    public MissionBonusDef bonus;
    public CommonConditionDef condition;

    public MissionDef(XmlElement e) : base(e)
    {
        time = TimeSpan.FromSeconds(DefBase.secs(e));
        target = DefBase.children(e, "target").ConvertAll(t => new MissionTargetDef(t)).ToArray();
        bonus = new MissionBonusDef(DefBase.child(e, "bonus"));
        XmlElement c = DefBase.child(e, "condition");
        // Without a condition child this stays null, so readers must check it.
        if (c != null) condition = new CommonConditionDef(c);
    }

    public string _name { get { return name; } }
    public string _summary { get { return summary; } }

    public bool IsOutOfDate
    {
        // Compared with local time; a mission is in date on the exact start or end instant, and
        // with the default bounds it is never out of date.
        get { return DateTime.Now < startTime || DateTime.Now > endTime; }
    }

    public string getTargetSummary(int i)
    {
        // Throws IndexOutOfRangeException when i is negative or not below the number of targets.
        return target[i].summary;
    }
}
