/*
 * Represents one combat unit of a type, with per-battle hit points and a cached ability. Its
 * experience, level and home count live in the nation's shared class record for that type. The
 * level is derived from that class's exploit by walking the definition's cumulative level
 * thresholds. The ability is built from that level's definition and cached until reset. Most
 * members therefore reach into Game.instance.myNation, so that nation must be loaded before a unit
 * is constructed or its level is read.
 */
using UnityEngine;
using System;
using System.Xml;
using System.Xml.Serialization;

public class FightUnit : DecorModelBase {
    
    [XmlAttribute("typeID")]
    public string s_typeID;

    [XmlAttribute("id")]
    public string s_id;

    [XmlIgnore]
    public Player owner = null;
    
    [XmlIgnore]
    public bool isPlayer = false;
    
    [XmlIgnore]
    public bool isAssist = false;

    [XmlIgnore]
    public FightUnitAbility tmpAbility = null; // temp data
    
    [XmlIgnore]
    public int hp;

    [XmlIgnore]
    public int maxHp; // temp data
    [XmlIgnore]
    public int tmpLv = -1;

    public FightUnit() : base() {
    }
    
    public FightUnit(string typeID) : this() {
        s_typeID = typeID;
        s_id = "f0";
        // Sets hp and maxHp from the level-based ability, which already requires the nation's
        // class record for this type.
        tmpHp = ability.hp;
    }
    
    public FightUnit(string typeID, Player player) : this(typeID){
        owner = player;
    }

    [XmlIgnore]
    public int tmpHp
    {
        get { return hp; }
        set
        {
            // maxHp only grows with assignments and hp never drops below 0, so damage past zero
            // reads as 0 and isDead becomes true.
            if (value > maxHp)
            {
                maxHp = value;
            }
            hp = value < 0 ? 0 : value;
        }
    }

    public FightUnitDef def
    {
        get { return Definations.instance.getFightUnitDef(s_typeID); }
    }

    [XmlIgnore]
    public Vector2 PlaceHolding
    {
        get
        {
            Vector2 vec = new Vector2(def.placeHolding.x, def.placeHolding.y);

            if (this.s_flip == 1)
            {
                vec.x += vec.y;
                vec.y = vec.x - vec.y;
                vec.x = vec.x - vec.y;
            }
            return vec;

        }
    }

    [XmlIgnore]
    public FightUnitType Type {
        get {
            // Type codes shorter than five characters are air. Otherwise, a third character of '2'
            // means ground and anything else means sea.
            if (s_typeID.Length < 5) {
                return FightUnitType.Air;
            }
            if ("2" == s_typeID.Substring(2, 1)) {  // 3rd digit
                return FightUnitType.Ground;
            }

            return FightUnitType.Sea;
        }
    }

    [XmlIgnore]
    public int lv {
        get {
            // A tmpLv other than -1 overrides the exploit-derived level.
            if (tmpLv != -1) return tmpLv;

            int fuLvCount = def.levels.Length;
            int exploitOwned = exploitReal;
            int i = 0, exploitSum = 0;
            // Example with thresholds 0, 100 and 200 and an exploit of 150: the sums 0 and 100
            // pass, 300 exceeds it, and the loop stops at i=2, returning level 1. Reaching every
            // sum returns the last level index.
            for (; i < fuLvCount; i ++) {
                exploitSum += def.levels[i].condition.exploit;
                if (exploitOwned < exploitSum) {
                    break;
                }
            }
            return i - 1;
        }
    }

    [XmlIgnore]
    public int exploit {
        get {
            FightUnitClass fuc = Game.instance.myNation.getFUClassByID(s_typeID);
            // Gives the exploit earned inside the current level: 150 total with level 1 reached at
            // 100 gives 150 - 100 = 50. At the last level, it gives the full sum of all thresholds
            // instead.
            int level = lv;
            // limit exploit to each class level
            return (level + 1 == def.levels.Length)? getTotalexploit(def.levels.Length) : fuc.s_exploit - getTotalexploit(level + 1);
        }
    }

    private int getTotalexploit(int length)
    {
        // Sums the thresholds of the first length levels, so length must not exceed the level
        // count.
        int totalexploit = 0;
        for (int i = 0; i < length; i++)
        {
            totalexploit += def.levels[i].condition.exploit;
        }
        return totalexploit;
    }

    [XmlIgnore]
    public int exploitReal
    {
        get {
            FightUnitClass fuc = Game.instance.myNation.getFUClassByID(s_typeID);
            return fuc.s_exploit;
        }
        set { // real exploit
            FightUnitClass fuc = Game.instance.myNation.getFUClassByID(s_typeID);
            // The level is taken from the stored exploit before the new value is applied.
            int level = lv + 1; 
            // limit exploit to each class level
            if (def.levels.Length<=level)
            {
                // Already at the last level: the stored value is pinned to the sum of all
                // thresholds, and the new value is ignored.
                fuc.s_exploit = getTotalexploit(level);
            }
            else if (getTotalexploit(def.levels.Length) <= value)
            {
                // Values at or above that sum are capped to it, so the stored exploit never
                // exceeds the last threshold total.
                fuc.s_exploit = getTotalexploit(def.levels.Length);
            }
            else
            {
                fuc.s_exploit = value;
            }
            Log.Debug("fuc.s_exploit = " + fuc.s_exploit + " next sxploit = " + getNextLvExploit() + "  typeid = " + s_typeID + "  explosit -= " + exploit);
        }
    }

    [XmlIgnore]
    public int count {
        get {
            // The count is shared by every unit of this type through the class record, and die()
            // lowers it.
            FightUnitClass fuc = Game.instance.myNation.getFUClassByID(s_typeID);
            return fuc.count;
        }
        set { 
            FightUnitClass fuc = Game.instance.myNation.getFUClassByID(s_typeID);
            fuc.count = value;
        }
    }

    public int getNextLvExploit()
    {
        int level = lv + 1;
        // At the last level, the last threshold is returned again rather than indexing past the
        // end.
        if (level == def.levels.Length)
        {
            level--;
        }
        return def.levels[level].condition.exploit;
    }

    public void die() {
        count--;
    }

    public FightUnitAbility ability
    {
        get
        {
            // Cached until resetAbility is called, so after a level change the old values remain
            // until then.
            if (tmpAbility == null) {
                resetAbility();
            }
            return tmpAbility;
        }
    }
    
    public void resetAbility()
    {
        tmpAbility = new FightUnitAbility(def.levels[lv].ability);
    }
    
    public override int GetHashCode()
    {
        // Hashing uses only s_id, which the typed constructors set to 'f0'.
        return s_id.GetHashCode();
    }

    public override string getDebugStateInfo() {
        return s_typeID;
    }

    public bool isDead() {
        return tmpHp <= 0;
    }

    public bool isClassLevelMax() {
        return lv >= def.levels.Length - 1;
    }

    public Rect getProtectRect() {
        // The footprint extends back from pos by placeHolding and then grows by radius on each
        // side. For pos (10,10), a 3x3 footprint and radius 2, x starts at 6 with width 7.
        int radius = def.radius;
        return new Rect(pos.x - radius - def.placeHolding.x + 1, pos.y - radius - def.placeHolding.y + 1, def.placeHolding.x + 2 * radius, def.placeHolding.y + 2 * radius);
    }

    public FULevelDef level
    {
        get { return def.levels[lv]; }
    }

    /// <summary>
    /// SKY, LAND, HORSE, SEA and GREEN are aliases of the three real values.
    /// </summary>
    public enum FightUnitType {
        Air,
        Sea,
        Ground, LAND = Ground, SEA = Sea, SKY = Air, HORSE = Ground, GREEN = Sea
    }
}
