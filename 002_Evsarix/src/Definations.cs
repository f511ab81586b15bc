/*
 * Holds every static definition in lookup tables keyed by id, plus building lists per kind and
 * per-level tables. setDefinationString parses the XML into a fresh object, passes each root child
 * to add() by element name, and swaps that object in as the shared instance only at the end; every
 * getter then reads it. Id lookups return null for an unknown or null id, while index getters
 * either clamp to the last entry or index directly. Until a text is loaded, the getter's instance
 * is empty, with inited false and both versions "0.0".
 */
using System;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// The game's static definitions, parsed from the _StaticDef2 text the server sends (or its cache).
/// </summary>
public class Definations
{
    /// <summary>
    /// The client's own version, compared with the definitions' version and minVersion.
    /// </summary>
    public const string VERSION = "1.0";

    /// <summary>
    /// Replaced as a whole rather than updated, so a reference taken earlier keeps the old
    /// definitions.
    /// </summary>
    static Definations _instance;
    public static Definations instance
    {
        get { return _instance ?? (_instance = new Definations()); }
    }

    /// <summary>
    /// True only on an instance built by setDefinationString; the getter's default instance keeps
    /// false.
    /// </summary>
    public bool inited;
    public Player govfriend;
    public string adKey = string.Empty;
    public int[] GeoType = new int[0];
    public List<ExpandDef> expandDefList = new List<ExpandDef>();
    public List<NewbieBonusDef> newbieBonusList = new List<NewbieBonusDef>();
    public List<NewbieBonusDef> dailyRewardsList = new List<NewbieBonusDef>();

    /// <summary>
    /// Before any load both are "0.0", so checkVersion returns OK for VERSION 1.0.
    /// </summary>
    string version = "0.0", minVersion = "0.0";
    float[] difficultyFactors = new float[0];
    /// <summary>
    /// Filled in pairs from each XpLevel element, so index n of both lists belongs to level n+1.
    /// </summary>
    List<int> levelXp = new List<int>(), levelEnergy = new List<int>();
    List<CommonBonusDef> pvpBonus = new List<CommonBonusDef>();
    List<DefendAiStrategyDef> defendAi = new List<DefendAiStrategyDef>();
    List<ResPointDef> resPoints = new List<ResPointDef>();
    List<SuperCarrotDef> superCarrots = new List<SuperCarrotDef>();
    List<ActivityDef> activities = new List<ActivityDef>();
    List<FightUnitDef> fightUnitList = new List<FightUnitDef>();
    /// <summary>
    /// Keyed by the building's element name, such as ResBuilding, with the definitions in text
    /// order.
    /// </summary>
    Dictionary<string, List<BuildingDef>> buildingLists = new Dictionary<string, List<BuildingDef>>();
    /// <summary>
    /// Buildings, fight units, special items and reward items share this one table, so a typeID
    /// must be unique across all four kinds or Add throws.
    /// </summary>
    Dictionary<string, DefBase> all = new Dictionary<string, DefBase>();
    Dictionary<string, ResOrderDef> resOrders = new Dictionary<string, ResOrderDef>();
    Dictionary<string, MissionDef> missions = new Dictionary<string, MissionDef>();
    Dictionary<string, HotSaleItemDef> hotSales = new Dictionary<string, HotSaleItemDef>();

    /// <summary>
    /// Replaces every definition with those of the text. Orders are read first, as building levels
    /// refer to them.
    /// </summary>
    public void setDefinationString(string text)
    {
        // If parsing throws before the last line, the current instance stays as it was.
        Definations d = new Definations();
        XmlElement root = WebUtils.parseDoc(text).DocumentElement;
        d.adKey = root.GetAttribute("adKey");
        d.version = root.GetAttribute("version");
        d.minVersion = root.GetAttribute("minVersion");
        // The root must carry GeoType and difficultyFactors as comma-separated numbers; an absent
        // or malformed value throws and aborts the whole load.
        d.GeoType = Array.ConvertAll(root.GetAttribute("GeoType").Split(','), int.Parse);
        // The invariant culture keeps "0.5" a half whatever the device's decimal separator.
        d.difficultyFactors = Array.ConvertAll(root.GetAttribute("difficultyFactors").Split(','), s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
        // This pass runs before any building is read, so a ResOrder placed after a building in the
        // text is still found. A repeated typeID throws.
        foreach (XmlElement e in DefBase.children(root, "ResOrder"))
            d.resOrders.Add(e.GetAttribute("typeID"), new ResOrderDef(e));
        // Every child goes through add, including ResOrder; add has no case for it or for any
        // other unknown name, so those elements are ignored here.
        foreach (XmlNode n in root.ChildNodes)
        {
            XmlElement e = n as XmlElement;
            if (e != null) d.add(e);
        }
        // Set just before the object becomes the instance, so inited true means the whole text was
        // parsed.
        d.inited = true;
        _instance = d;
    }

    void add(XmlElement e)
    {
        switch (e.Name)
        {
            // Player's rule can't know it while it is built, so the government friend is made a friend here.
            case "govfriend": govfriend = new Player(e); govfriend.stateFriend = Player.STATE_friend; break;
            // Each XpLevel appends one threshold and one energy cap, so the element order defines
            // the level order.
            case "XpLevel":
                levelXp.Add(int.Parse(e.GetAttribute("xp")));
                levelEnergy.Add(int.Parse(e.GetAttribute("energy")));
                break;
            case "ResBuilding":
            case "MiliteryBuilding":
            case "GavenmentBuilding":
            case "OrnamentBuilding":
                // The new object is passed in, and its resOrders are already filled, so building
                // levels can resolve their orders.
                BuildingDef b = new BuildingDef(e, this);
                if (!buildingLists.ContainsKey(e.Name)) buildingLists.Add(e.Name, new List<BuildingDef>());
                buildingLists[e.Name].Add(b);
                all.Add(b.typeID, b);
                break;
            case "fightUnit":
                FightUnitDef f = new FightUnitDef(e);
                fightUnitList.Add(f);
                all.Add(f.typeID, f);
                break;
            case "SpecialItem": all.Add(e.GetAttribute("typeID"), new SpecialItemDef(e)); break;
            case "RewardItem": all.Add(e.GetAttribute("typeID"), new RewardItemDef(e)); break;
            // Missions and hot-sale items have tables of their own, keyed by the ID and typeId
            // attributes respectively.
            case "Mission": missions.Add(e.GetAttribute("ID"), new MissionDef(e)); break;
            case "Expand": expandDefList.Add(new ExpandDef(e)); break;
            case "NewbieBonus": newbieBonusList.Add(new NewbieBonusDef(e)); break;
            case "DailyReward": dailyRewardsList.Add(new NewbieBonusDef(e)); break;
            case "PvpBonus": pvpBonus.Add(new CommonBonusDef(e)); break;
            case "DefendAiStrategy": defendAi.Add(new DefendAiStrategyDef(e)); break;
            case "ResPoint": resPoints.Add(new ResPointDef(e)); break;
            case "SuperCarrot": superCarrots.Add(new SuperCarrotDef(e)); break;
            case "HotSaleItem": hotSales.Add(e.GetAttribute("typeId"), new HotSaleItemDef(e)); break;
            case "Activity": activities.Add(new ActivityDef(e)); break;
        }
    }

    /// <summary>
    /// Returns null instead of throwing for a missing key; checking for null first keeps
    /// TryGetValue from throwing ArgumentNullException.
    /// </summary>
    static T find<T, K>(Dictionary<K, T> dic, K key) where T : class
    {
        T v;
        return key != null && dic.TryGetValue(key, out v) ? v : null;
    }

    /// <summary>
    /// The as-casts below give null when the id exists but belongs to another kind, for example
    /// getBuildingDef with a fight unit's id.
    /// </summary>
    public DefBase getDefbase(string typeID) { return find(all, typeID); }
    public BuildingDef getBuildingDef(string typeID) { return getDefbase(typeID) as BuildingDef; }
    public FightUnitDef getFightUnitDef(string typeID) { return getDefbase(typeID) as FightUnitDef; }
    public SpecialItemDef getSpecialItemDef(string typeID) { return getDefbase(typeID) as SpecialItemDef; }
    public RewardItemDef getRewardItemDef(string typeID) { return getDefbase(typeID) as RewardItemDef; }
    public ResOrderDef getResOrderDef(string typeID) { return find(resOrders, typeID); }
    public MissionDef getMissionDef(string id) { return find(missions, id); }
    public Dictionary<string, MissionDef> getMissionDefList() { return missions; }
    public HotSaleItemDef getHotSaleItemDef(string typeId) { return find(hotSales, typeId); }
    public List<FightUnitDef> getAllFightUnits() { return fightUnitList; }
    public List<SuperCarrotDef> getSuperCarrots() { return superCarrots; }
    public int getResPointDefCount() { return resPoints.Count; }
    public ResPointDef getResPointDef(int i) { return resPoints[i]; }
    public NewbieBonusDef getDailyRewardByDay(int day) { return dailyRewardsList[day]; }
    /// <summary>
    /// Clamped to the last factor: with three factors, i = 5 reads index 2.
    /// </summary>
    public float getDifficultyFactor(int i) { return difficultyFactors[Math.Min(i, difficultyFactors.Length - 1)]; }
    /// <summary>
    /// Levels past the last strategy reuse it: with four strategies, lv 9 reads index 3.
    /// </summary>
    public DefendAiStrategyDef getDefendAiStrategyDef(int lv) { return defendAi[Math.Min(lv, defendAi.Count - 1)]; }

    public List<BuildingDef> getResourceBuildings() { return buildings("ResBuilding"); }
    public List<BuildingDef> getMilitraryBuildings() { return buildings("MiliteryBuilding"); }
    public List<BuildingDef> getGavenmentBuildings() { return buildings("GavenmentBuilding"); }
    public List<BuildingDef> getOrnamentBuildings() { return buildings("OrnamentBuilding"); }

    /// <summary>
    /// Returns the stored list itself, so a caller's changes alter the definitions; a kind with no
    /// buildings gives a new empty list on each call.
    /// </summary>
    List<BuildingDef> buildings(string kind)
    {
        return find(buildingLists, kind) ?? new List<BuildingDef>();
    }

    /// <summary>
    /// Level 1 starts at XpLevel[0].xp; the level is the number of thresholds reached.
    /// </summary>
    public int getLevelByXP(int xp)
    {
        // With thresholds [0, 100, 250], xp 120 passes 0 and 100 and stops at 250, giving level 2.
        // A negative xp gives 0, which Math.Max raises to 1.
        int lv = 0;
        while (lv < levelXp.Count && levelXp[lv] <= xp) lv++;
        return Math.Max(lv, 1);
    }

    /// <summary>
    /// The xp at which level lv+1 starts (the top level's own threshold past the end).
    /// </summary>
    public int getLevelXpNeed(int lv)
    {
        // With [0, 100, 250], lv 1 gives 100, the start of level 2; lv 7 is clamped to 250 and lv
        // -1 to 0.
        return levelXp[Math.Max(0, Math.Min(lv, levelXp.Count - 1))];
    }

    public int getMaxEnergyByXP(int xp)
    {
        // The level lies between 1 and the number of XpLevel entries, so whenever levels are
        // loaded, index level - 1 is inside levelEnergy, which has the same length.
        return levelEnergy[getLevelByXP(xp) - 1];
    }

    /// <summary>
    /// The PvP bonus of my level: the n-th PvpBonus for level n, the last one beyond.
    /// </summary>
    public CommonBonusDef getPvpBonusByLv()
    {
        // With five bonuses, level 2 reads index 1 and level 9 is clamped to index 4.
        return pvpBonus[Math.Min(Game.instance.myNation.s_basicInfo.lv, pvpBonus.Count) - 1];
    }

    public ActivityDef getActivityingDef()
    {
        // The first activity in text order whose time window contains now, or null when none is
        // running.
        return activities.Find(a => a.isActivityTime);
    }

    /// <summary>
    /// "FORCE" when this client is older than minVersion, "WARNING" when older than version.
    /// </summary>
    public string checkVersion()
    {
        // System.Version compares part by part. With minVersion 1.2 this client's 1.0 gets FORCE;
        // with minVersion 0.9 and version 1.1 it gets WARNING.
        Version v = new Version(VERSION);
        if (v < new Version(minVersion)) return "FORCE";
        return v < new Version(version) ? "WARNING" : "OK";
    }
}
