using System.Xml;
using UnityEngine;

/// <summary>
/// A building type with its &lt;level&gt; children, level 0 first.
/// </summary>
public class BuildingDef : DefBase
{
    public Vector2 placeHolding = new Vector2(1, 1);
    public bool autoProducing;
    public BuildingLevelDef[] levels;

    public BuildingDef(XmlElement e, Definations defs) : base(e)
    {
        levels = children(e, "level").ConvertAll(l => new BuildingLevelDef(l, defs)).ToArray();
    }

    public BuildingLevelDef getLevelDef(int lv)
    {
        return levels[lv];
    }
}
