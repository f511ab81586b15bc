using System;
using System.Xml;

/// <summary>
/// A sale event between startTime and endTime (UTC); contents are the ids of its hot-sale items.
/// </summary>
public class ActivityDef : ModelBase
{
    public string[] contents = new string[0];
    public DateTime startTime, endTime;

    public ActivityDef(XmlElement e) : base(e) { }

    public bool isActivityTime
    {
        get { return DateTime.UtcNow >= startTime && DateTime.UtcNow < endTime; }
    }

    public string TimeLeftString
    {
        get { return Utility.transformDateFormat(endTime - DateTime.UtcNow); }
    }
}
