/*
 * Tracks progress in one PvE season, serialized as the attributes se, d, s and f. done holds the
 * highest episode finished. defs is looked up from PveMapDef.instance on every access, so that
 * instance must exist before defs or isFinished is read.
 */
using System.Xml.Serialization;

public class Season
{
    [XmlAttribute("se")]
    public int se;
    [XmlIgnore]
    public bool isFinished
    {
        get
        {
            // For example, with 5 defs for this season it is finished once done equals 4.
            return done == defs.Count - 1;
        }
    }
    [XmlAttribute("d")]
    public int done;
    [XmlAttribute("s")]
    public string state = string.Empty;
    [XmlAttribute("f")]
    public bool isFirstEnter = true;
    [XmlIgnore]
    public System.Collections.Generic.List<CampainDef> defs
    {
        get
        {
            return PveMapDef.instance.getDefsBySeason(se);
        }
    }

    public override string ToString()
    {
        return se.ToString();
    }

    /// <summary>
    /// done only grows: finishEp(2) when done is 5 leaves it at 5.
    /// </summary>
    public void finishEp(int ep)
    {
        if (ep > done)
        {
            done = ep;
        }
    }

    public bool isFirstBattle(int ep)
    {
        if (ep > done)
        {
            return true;
        }
        return false;
    }
}
