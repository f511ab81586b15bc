/*
 * Keeps per-season PVE progress, stored on the player's nation object and created there on first
 * access through instance. Episode queries resolve their season through getSeasonByID and delegate
 * to it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class PveMap
{
    [XmlArray("seasons")]
    [XmlArrayItem("cp")]
    public List<Season> seasons = new List<Season>();

    public PveMap() { }

    public static PveMap instance
    {
        get {
            if (Game.instance.myNation.s_pveMap == null)
            {
                Game.instance.myNation.s_pveMap = new PveMap();
            }

            return Game.instance.myNation.s_pveMap;
        }
    }

    public Season getSeasonByID(int id)
    {
        foreach(Season se in seasons)
        {
            if(se.se == id)
            {
                return se;
            }
        }

        // An unknown id creates and stores a Season with done = -1, so lookups never return null
        // and also grow the list.
        Season seNew = new Season();
        seNew.se = id;
        seNew.done = -1;
        seasons.Add(seNew);
        return seNew;
    }

    public void finishEp(int se,int ep)
    {
        Season season = getSeasonByID(se);
        season.finishEp(ep);
    }

    public bool isFirstBattle(int se, int ep)
    {
        Season season = getSeasonByID(se);
        return season.isFirstBattle(ep);
    }
}
