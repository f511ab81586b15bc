/*
 * Holds one placed building's saved type, id, level, position and its construction and production
 * sub-states, and derives display, cost and timing values from them. Static data comes from the
 * definition looked up by type id on each access. The build state is checked before the production
 * state, so acceleration and time left come from it whenever it is not idle. updateStates must run
 * so both sub-states point back at this building before they are advanced, and production only
 * advances once construction is idle.
 */
using System;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;

public class Building : DecorModelBase {

    [XmlAttribute("typeId")]
    public string s_typeID;

    [XmlAttribute("buildingId")]
    public string uid;
    
    [XmlAttribute("lvl")]
    public int s_lv;

    [XmlIgnore]
    public float addition = 0.0f;

    [XmlIgnore]
    public bool isDefended = false;

    [XmlElement("ps")]
    public ProductionState s_productionState = new ProductionState();

    [XmlElement("bs")]
    public BuildState s_buildState = new BuildState();
    
    public Building()
    {
    }

    public Building(string typeID) {

        s_typeID = typeID;
        s_productionState = new ProductionState();
        s_buildState = new BuildState();
    }
    
    public BuildingDef def
    {
    	// Looked up on every access, so the type id must be set and known to the definitions
    	// before any derived value is read.
    	get { return Definations.instance.getBuildingDef(s_typeID); }
    }

    public bool IsGovermentBuilding
    {
        // The 'GB' prefix is the only test, and Mission uses the same prefix when crediting
        // population targets from CreateBuilding events.
        get { return s_typeID.StartsWith("GB"); }
    }

    [XmlIgnore]
    public Vector2 PlaceHolding
    {
        get { 
            Vector2 vec = new Vector2(def.placeHolding.x, def.placeHolding.y);

            // A flipped placement swaps width and height using arithmetic instead of a temporary.
            // For a 3x2 footprint, x becomes 5, then y becomes 3, then x becomes 2, giving 2x3.
            if (this.s_flip == 1)
            {
                vec.x += vec.y;
                vec.y = vec.x - vec.y;
                vec.x = vec.x - vec.y;
            }
            return vec;
        
        }
    }

    public string Name
    {
        get
        {
            // Only types with more than one level get a numeral: level 0 gives ' I', level 1 gives
            // ' II' and level 2 gives ' III'.
            if (def.levels.Length-1 > 0)
            {
                string levelName = " I";
                if (s_lv == 1)
                {
                    levelName += "I";
                }
                else if(s_lv == 2)
                {
                    levelName += "II";
                }
                return def._name + levelName;
            }
            else
            {
                return def._name;
            }
        }
    }

    public STATE state {
        get { 
            // Checked in priority order: construction, then editing, then the production phases,
            // then the neutral-embassy case. The catch turns a missing sub-state or nation into
            // IDLE after logging.
            try {
                if (s_buildState.state == BuildState.STATE.BUILDING) {
                    return STATE.BUILDING;
                }else if (s_buildState.state == BuildState.STATE.EDITING) {
                    return STATE.EDITING;
                }else if (s_productionState.state == ProductionState.STATE.PRODUCTING) {
                    return STATE.PRODUCTING;
                }else if (s_productionState.state == ProductionState.STATE.MATURE) {
                    return STATE.MATURE;
                    
                }else if (s_productionState.state == ProductionState.STATE.HARVEST_IN_TRANSITION) {
                    return STATE.HARVEST_IN_TRANSITION;
                }else if (Global.BID_EMBASSY == s_typeID && Game.instance.currentNation.s_owner.isNeutral) {
                    return STATE.NEUTRAL;
                }
                
                return STATE.IDLE;
            } catch (Exception e) {
                Log.DebugError("NullReferenceException!!! s_buildState : " + s_buildState + ", s_productionState : " + s_productionState + "\n " + e.Message);
                return STATE.IDLE;
            }
        }
    }

    public string StateString { get {
            string state = "Nothing";
            if (s_buildState.state == BuildState.STATE.BUILDING) {
                state = "Under construction";
            } else if (s_productionState.state == ProductionState.STATE.PRODUCTING) {
                // The first order of the first level decides the wording, and an 'FU' prefix gets
                // the assembling text.
                if (Definations.instance.getBuildingDef(s_typeID).levels[0].orderIDs[0].StartsWith("FU")) {
                    state = "Still assembling";
                } else {
                    state = "Still in production";
                }
            } else if (s_productionState.state == ProductionState.STATE.MATURE) {
                state = "Mature";
            }
            return state;
        }
    }

    public bool CanAccelerate
    {
        get {
            // Any non-idle build state, including editing, routes acceleration to the build state.
            if (s_buildState.state != BuildState.STATE.IDLE) {
                return s_buildState.CanAccelerate;
            } else {
                return s_productionState.CanAccelerate;
            }
        }
    }
    public int CashNeed
    {
        get {
            // Unlike acceleration, only active construction or production costs cash, and every
            // other state returns 0.
            if (s_buildState.state == BuildState.STATE.BUILDING) {
                return s_buildState.CashNeed;
            } else if (s_productionState.state == ProductionState.STATE.PRODUCTING) {
                return s_productionState.CashNeed;
            }
            return 0;
        }
    }

    public string TimeLeftString { 
        get {
            TimeSpan lefttime;
            if (s_buildState.state != BuildState.STATE.IDLE) {
                lefttime = s_buildState.lefttime;
            } else {
                lefttime = s_productionState.lefttime;
            }

            string str;
            // Shows the two largest units. For example, 1 day 5 h uses day_hour, 2 h 10 m uses
            // hour_minute, and anything under an hour uses minute_second.
            if (lefttime.Days > 0) {
                str = string.Format(Localization.instance.Get("day_hour"), lefttime.Days.ToString(), lefttime.Hours.ToString());
            } else if (lefttime.Hours > 0) {
                str = string.Format(Localization.instance.Get("hour_minute"), lefttime.Hours.ToString(), lefttime.Minutes.ToString());
            } else {
                str = string.Format(Localization.instance.Get("minute_second"), lefttime.Minutes.ToString(), lefttime.Seconds.ToString());
            }
            return str;
        }
    }

    public bool accelerate() {
        if (s_buildState.state != BuildState.STATE.IDLE) {
            return s_buildState.accelerate();
        }
        return s_productionState.accelerate();
    }
    
    public override void updateStates() {
        // The back-references are filled only when missing, so this must run before the sub-states
        // do anything that needs their building.
        if (s_buildState.building == null) {
            s_buildState.building = this;
        }
        if (s_productionState.building == null) {
            s_productionState.building = this;
        }
        s_buildState.updateState();

        // Production is paused while the build state is constructing or editing.
        if (s_buildState.state == BuildState.STATE.IDLE) {
            s_productionState.updateState();
        }
    }

    public override string getDebugStateInfo() {
        return "uid=" + uid + " bs.seq_id=" + s_buildState.seq_id + " ps.seq_id=" + s_productionState.seq_id;
    }

    public bool isMaxLevel() {
        // Levels are zero-based, so with three level definitions, level 2 is the maximum.
        return s_lv >= def.levels.Length - 1;
    }

    public BuildingLevelDef level
    {
        // s_lv must be a valid index into the definition's levels.
        get { return def.levels[s_lv]; }
    }

    public string _lvDesc
    {
        // The key is built from the type id and level; for example, type X at level 1 gives
        // 'X_lv1_desc'.
        get { return Localization.instance.Get(def._typeId + "_lv" + s_lv + "_desc"); }
    }
    
    /// <summary>
    /// The later names are aliases that share an earlier member's value, so CONSTRUCTING and
    /// LEVEL_UP compare equal to BUILDING.
    /// </summary>
    public enum STATE {
        IDLE,
        BUILDING,
        EDITING,
        PRODUCTING,
        MATURE,
        HARVEST_IN_TRANSITION,
        NEUTRAL, REMOVED, BUILD_READY, CONSTRUCTING = BUILDING, LEVEL_UP = BUILDING, COMPLETE = IDLE, INUSE = IDLE, COMPLETED = MATURE, PRODUCING = PRODUCTING, STATE_BUILDING = BUILDING, STATE_IDLE = IDLE, STATE_PRODUCTING = PRODUCTING
    }
}
