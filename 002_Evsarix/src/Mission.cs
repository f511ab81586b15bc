/*
 * Tracks one mission's progress as a list of targets aligned by index with the mission
 * definition's targets. Init attaches the definitions, fills accumulative counts and computes the
 * finished flag. Game events then reach the targets through the two Process overloads, each of
 * which clamps counts at zero and rechecks completion. Targets track remaining work in s_count,
 * which these methods lower or reset. Timing compares the stored start time against the
 * definition's duration and event end time.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public class Mission : ModelBase {

	[XmlArray("targets")]
	[XmlArrayItem("target")]
	public List<MissionTarget> s_targets = new List<MissionTarget> ();

	[XmlAttribute("id")]
	public string s_ID;

    [XmlAttribute("since")]
    public long s_since_ticks;

	[XmlAttribute("isNew")]
	public bool isNew;

	[XmlIgnore]
	public bool isFinished;
	
    [XmlIgnore]
    private List<Building> buildings;

	public Mission () {
		
	}
	
	public Mission (string ID) {
		s_ID = ID;
		isNew = true;
		Init (false);
	}

    [XmlIgnore]
    public DateTime s_since {
        get {
            // The getter and setter apply the same fixed tick offset in opposite directions around
            // Utility conversions of s_since_ticks.
            return new DateTime(621355968000000000 + Utility.longExp10000000(s_since_ticks));
        }
        set {
            s_since_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000);
        }
    }
	
	public void Init(bool isPartical)
	{
        // A zero tick count means there is no start time yet, so loaded missions keep theirs.
        if (s_since_ticks == 0)
        {
			s_since = DateTime.UtcNow;
		}
		// Targets must exist and carry their definitions before accumulative counts and completion
		// are computed.
		InitTarget ();
		InitAccumulateCount (isPartical);
		CheckIsFinishedAll ();
	}

	[XmlIgnore]
	public MissionDef def {
		get { return Definations.instance.getMissionDef (s_ID); }
	}
	
	private static Dictionary<string, int> ct = null;

	[XmlIgnore]
	public bool IsNew 
	{ 
		get { return isNew; }
		set {
			// Unchanged values return early, so no save is sent.
			if (value == isNew) {
				return;
			}
			isNew = value; 
            // A forced save of just the BATTLE section, allowed even away from home.
            Game.instance.save(true, "BATTLE", false);
		}
	}

	[XmlIgnore]
	public int CashNeed {
		get { 
			int cash = 0;
			for (int i = 0; i < s_targets.Count; i ++) {
				// Example: target cash of 5 and 10, with the first target finished, gives 10.
				cash += s_targets [i].CheckIsFinished () ? 0 : def.target [i].cash;
			}
			return cash;
		}
	}

	public bool CheckIsTimeout ()
	{
		// Order matters: a mission with no duration never times out, even if its definition is out
		// of date.
		if (TimeSpan.Zero == def.time) {
			return false;
		}
		if (def.IsOutOfDate) {
			return true;
		}
		// Timed out once the time elapsed since s_since reaches the duration. A 2 h duration with
		// 30 min elapsed leaves 1 h 30 min and returns false.
		if ((def.time - (DateTime.UtcNow - s_since)).Ticks > 0) {
			return false;
		}
		return true;
	}

	public string LeftTime {
		get {
			string time = string.Empty;
			// Empty when the mission has neither a duration nor a start time.
			if (TimeSpan.Zero != def.time || DateTime.MinValue != def.startTime) {
				TimeSpan timeSpan1 = TimeSpan.MaxValue;
				TimeSpan timeSpan2 = TimeSpan.MaxValue;
				if (TimeSpan.Zero != def.time) {
                    timeSpan1 = def.time - (DateTime.UtcNow - s_since);
				}
				if (DateTime.MinValue != def.startTime) {
					timeSpan2 = def.endTime - DateTime.Now;
				}
				// The smaller of the mission's own remaining time and the time until the
				// definition's end is shown. An unused limit stays at MaxValue, so it never wins.
				TimeSpan timeSpan = timeSpan2 < timeSpan1 ? timeSpan2 : timeSpan1;
				// Example: 1 day 3 h 20 m shows days, while anything under a day shows hours,
				// minutes and seconds.
				if (timeSpan.Days > 0) {
					time = timeSpan.Days + "d " + timeSpan.Hours + "h " + timeSpan.Minutes + "m remaining";
				} else {
					time = timeSpan.Hours + "h " + timeSpan.Minutes + "m " + timeSpan.Seconds + "s remaining";
				}
			}
			return time;
		}
	}
	
	public bool CheckIsFinishedAll () {
		// A mission with no targets counts as finished.
		for (int i = 0; i < s_targets.Count; i ++) {
			if (!s_targets [i].CheckIsFinished ()) {
				return false;
			}
		}
		// Writes the field rather than IsNew, so finishing doesn't trigger a save.
		isNew = false;
		isFinished = true;
		return isFinished;
	}
	
	public void Process (string type, DefBase obj) {
		for (int i = 0; i < s_targets.Count; i ++) {
			// Consume events reach only Consume targets. Any Harvest-prefixed event reaches
			// generic Harvest targets and targets with the exact event type. obj must match the
			// cast used by its branch.
			if ("Consume" == type && type == s_targets [i].s_type) {
				CommonCostDef cost = (CommonCostDef)obj;
				s_targets [i].Consume (cost);
			} else if (type.StartsWith ("Harvest")) {
				if ("Harvest" == s_targets [i].s_type || type == s_targets [i].s_type) {
					CommonOutputDef outputDef = (CommonOutputDef)obj;
					s_targets [i].Harvest (outputDef);
				}
			}
			s_targets [i].s_count = s_targets [i].s_count < 0 ? 0 : s_targets [i].s_count;
		}
		CheckIsFinishedAll ();
	}

	public void Process (string type, string name, int count) {
		for (int i = 0; i < s_targets.Count; i ++) {
			// Skips finished targets and those of another type, with two exceptions: IncreasePop
			// targets also take CreateBuilding events for 'GB' buildings, and Harvest targets also
			// take PvE and building harvests.
			if (s_targets [i].CheckIsFinished () || s_targets [i].s_type != type
                && !((s_targets[i].s_type == "IncreasePop") && (type == "CreateBuilding") && name.StartsWith("GB"))
                    && !("Harvest" == s_targets[i].s_type && ("HarvestFromPve" == type || "HarvestFromBuilding" == type))) {
				continue;
			}
			if ("Harvest" == type || "HarvestFromBuilding" == type) {
				// Names whose digits after 'RO' parse to 400-419 are remapped using the digits
				// after the fourth character, so 'RO405' becomes 'RO425'.
				if (name.StartsWith ("RO4")) {
					int c = 0;
					if (int.TryParse (name.Substring (2), out c)) {
						if(c >= 400 && c < 420){
							name = "RO42" + (int.Parse (name.Substring (4))).ToString ();
						}
					}
				}
			}
			
			if ("LevelUp" == type) {				
				// LevelUp completes the target once the owner's level plus one reaches the
				// target's count.
				if (Game.instance.myNation.s_owner.lv + 1 >= s_targets [i].def.count) {
					s_targets [i].s_count = 0;
				}
			} else if ("Harvest" == type || "HarvestFromPve" == type || "HarvestFromBuilding" == type) {
				s_targets [i].HarvestResource (name, count);
			} else if ("CreateBuilding" == type) {
				s_targets [i].CreateBuilding (name, count);
                if ("IncreasePop" == s_targets[i].s_type)
                {
                    s_targets[i].IncreasePopulation();
                }
			} else if ("IncreasePop" == s_targets [i].s_type) {
				s_targets [i].IncreasePopulation ();
			} else if ("UnlockOrder" == type) {
				s_targets [i].UnlockOrder();
			}else if ("AddFriend" == type) {
				s_targets [i].AddFriend();
			}
			else if (s_targets [i].s_targetName == name) {
				if ("UpgradeBuilding" == s_targets [i].s_type) {
					// The cached building list is cleared so that UpgradeBuilding rescans the
					// nation's current buildings.
					if (null != buildings && buildings.Count != 0) {
						buildings.Clear();
					}
					UpgradeBuilding (i);
				} else if ("Occupied" == s_targets [i].s_type && "AtTheSameTime" == s_targets [i].s_remark) {
					List<Player> hitlist = SocialManager.instance.getHitlist ();
					int c = 0;
					Log.DebugError ("HitList.Count is " + hitlist.Count);
					foreach (Player player in hitlist) {
						if ("occupy" == player.statePvp) {
							c ++;
						}
					}
					// The required count, minus hitlist players already occupied, minus one more
					// unless count is negative. For example, required 3 with one occupied and
					// count 1 gives 1.
					s_targets [i].s_count = def.target [i].count - c - (count < 0 ? 0 : 1);
				} else {
					if ("Occupied" == s_targets [i].s_type && count < 0) {
						// Returns from the whole method, so later targets and the completion check
						// are skipped for this event.
						return;
					}
					if ("BeOccupied" == s_targets [i].s_type && "AtTheSameTime" == s_targets [i].s_remark) {
						List<Player> hitlist = SocialManager.instance.getIntruders ();
						int c = 0;
						foreach (Player player in hitlist) {
							if ("occupied" == player.statePvp) {
								c ++;
							}
						}
						// The required count minus the intruders currently occupying.
						s_targets [i].s_count = def.target [i].count - c;
					} else if ("Counterattack" == s_targets [i].s_type && "All" == s_targets [i].s_remark) {
						s_targets [i].s_count = 0;
						foreach (Player player in SocialManager.instance.getHitlist ()) {
							if ("occupied" == player.statePvp) {
								s_targets [i].s_count ++;
							}
						}
						// The number of occupied hitlist players minus one, clamped to zero below.
						s_targets [i].s_count --;
					}else {
						// The default case lowers the remaining count by the event amount.
						s_targets [i].s_count -= count;
					}
				}
			}
			s_targets [i].s_count = s_targets [i].s_count < 0 ? 0 : s_targets [i].s_count;
		}
		CheckIsFinishedAll ();
	}

	public void FinishTargetByCash (int index) {
		if (index < 0 || index >= def.target.Length) {
			Log.DebugError ("** outof Range " + index);
		}
		// Charges the target's cash and clears its count. The range check only logs, and
		// isFinished updates on the next completion check.
		Game.instance.myNation.s_basicInfo.subCash (def.target [index].cash);
		s_targets [index].s_count = 0;
	}
	
	private void InitTarget () {
		int length = def.target.Length;
        // Appends targets only for definition entries beyond those already saved, keeping loaded
        // progress.
        for (int i = s_targets.Count; i < length; i++) {
            s_targets.Add(new MissionTarget(def.target[i]));
		}
		// Every target, loaded or new, gets its definition reattached by index.
		for (int i = 0; i < length; i ++) {
            s_targets[i].Def = def.target[i];
		}
	}
	
	private void InitAccumulateCount (bool isPartial) {
		for (int i = 0; i < s_targets.Count; i ++) {
			if ("Accumulative" == s_targets [i].s_category) {
				if (!isPartial) {
					// Full initialisation lets the target report its kind, and UpgradeBuilding
					// targets then count buildings that are already upgraded.
					switch(s_targets [i].InitAccumulateCount ()) {
					case "UpgradeBuilding":
						UpgradeBuilding (i);
						break;
					}
				} else {
					// Partial initialisation uses the target's own partial recount and does no
					// building scan here.
					s_targets [i].InitPartialAccumulateCount ();
				}
			}
		}
	}
	
	private void UpgradeBuilding (int index) {
		if (null == buildings) {
			buildings = new List<Building> ();
		}
		if (buildings.Count == 0) {
			// Target names have the form type_level, and buildings of that type at or above that
			// level qualify.
			string[] str = s_targets [index].s_targetName.Split (new char[] { '_' });
			foreach (Building building in Game.instance.myNation.s_buildings) {
				if (building.s_typeID == str [0] && building.s_lv >= int.Parse (str [1])) {
					buildings.Add (building);
				}
			}
		}
		if (buildings.Count != 0) {
			int times = 0;
			// Counts earlier identical targets so that each qualifying building credits only one
			// of them. With one qualifying building and two identical targets, only the first is
			// lowered.
			for (int i = 0; i < index; i ++) {
				if (s_targets [i].s_targetName == s_targets [index].s_targetName && s_targets [i].s_type == s_targets [index].s_type && s_targets [i].s_category == s_targets [index].s_category) {
					times ++;
				}
			}
			if (buildings.Count > times) {
				s_targets [index].s_count --;
			}
		}
	}
}
