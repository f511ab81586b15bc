using System;
using System.Xml;

/// <summary>
/// A timed gift: its bonus and the wait (secs) before it can be taken. Also the form of a daily
/// reward (no wait).
/// </summary>
public class NewbieBonusDef : ModelBase
{
    public TimeSpan time;
    public CommonBonusDef bonus;

    public NewbieBonusDef(XmlElement e) : base(e)
    {
        time = TimeSpan.FromSeconds(DefBase.secs(e));
        bonus = new CommonBonusDef(e);
    }
}
