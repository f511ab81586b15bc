/*
 * Holds one player's nation as an XML-serialized model: info, limits, home, battle and pack
 * groups, plus lists of buildings, fight units, unit classes and occupying players, all read in
 * one pass by loadNationFromString. Wrapper properties forward to the nested groups, and some of
 * them (s_expands, s_missionGroup) create missing data on first read, so reading them can change
 * the model. Map queries test grid cells against occupier shields and expansion plots. Fight-unit
 * queries filter by the number inside a type ID into land, sea and sky ranges. NeutralState keeps
 * a timed neutrality state and asks the owner to re-query it once it expires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class Nation : ModelBase
{
	public const int LOGIN_TIMES_TO_RATE = 10;
	
	[XmlElement("info")]
	public InfoGroup s_info;
	
	[XmlElement("limit")]
	public BasicInfo s_ResLimit;
	
	[XmlElement("home")]
	public HomeGroup s_home;
	
	[XmlElement("battle")]
	public BattleGroup s_battle;
	
	[XmlElement("bpack")]
	public BPack s_bPack;
	
	[XmlIgnore]
	public bool isReady = false;
	
	[XmlArray("buildings")]
	[XmlArrayItem("building")]
	public List<Building> s_buildings = new List<Building>();
	
	[XmlArray("fightunits")]
	[XmlArrayItem("fu")]
	public List<FightUnit> s_fightUnits = new List<FightUnit>();
	
	[XmlArray("fuclasses")]
	[XmlArrayItem("fuclass")]
	public List<FightUnitClass> s_fuclasses = new List<FightUnitClass>();
	
	[XmlArray("occupied")]
	[XmlArrayItem("player")]
	public List<Player> s_occupiers = new List<Player>();
	
	[XmlIgnore]
	public Hashtable numLimitBuildings = new Hashtable();
	
	
	public Nation()
	{
	}
	
	#region get set
	// pgroup1
	[XmlIgnore]
	public Player s_owner
	{
		get
		{
			return this.s_info.s_owner;
		}
	}
	
	[XmlIgnore]
	public BasicInfo s_basicInfo
	{
		get
		{
			return this.s_info.s_basicInfo;
		}
	}
	
	// pgroup2
	[XmlIgnore]
	public List<MyVector2> s_expands
	{
		get
		{	
			// With no stored plots, the getter seeds six default plots into s_home itself, so
			// they stay in the model after the first read. They form two columns, x=106 and x=114,
			// each with rows y=95, 103 and 111. Callers that iterate s_expands therefore never see
			// an empty list.
			if(s_home.s_expands.Count==0)
			{
				s_home.s_expands.Add(new MyVector2(new Vector2(114,95)));
				s_home.s_expands.Add(new MyVector2(new Vector2(114,103)));
				s_home.s_expands.Add(new MyVector2(new Vector2(114,111)));
				s_home.s_expands.Add(new MyVector2(new Vector2(106,111)));
				s_home.s_expands.Add(new MyVector2(new Vector2(106,103)));
				s_home.s_expands.Add(new MyVector2(new Vector2(106,95)));
			}	
			return s_home.s_expands;
		}
	}
	
	// pgroup3
	[XmlIgnore]
	public NewbieBonusData s_nbData
	{
		get
		{
			return this.s_battle.s_nbData;
		}
		set
		{
			this.s_battle.s_nbData = value;
		}
	}
	
	[XmlIgnore]
	public ActivityData s_activityData
	{
		get
		{
			return this.s_battle.s_activityData;
		}
		set
		{
			this.s_battle.s_activityData = value;
		}
	}
	
	[XmlIgnore]
	public MissionData s_missionGroup
	{
		get
		{
			// Creates the mission data on first access so that s_loginDate and UpdateLoginDate
			// always have an object to work with; the new object stays in s_battle from then on.
			if(s_battle.s_missionGroup == null)
			{
				s_battle.s_missionGroup = new MissionData();
			}	
			return this.s_battle.s_missionGroup;
		}
	}
	
	[XmlIgnore]
	public int s_loginDate
	{
		get
		{
			// An unset date counts as today: the date is stamped first, so the first read returns
			// 0.
			if(DateTime.MinValue == this.s_missionGroup.date)
			{
				UpdateLoginDate();
			}
			// Whole UTC days since the stored date; both sides are date-only, so a stored date
			// three days before today gives exactly 3.
			int dayCount = (int)(DateTime.UtcNow.Date - this.s_missionGroup.date).TotalDays;
			return dayCount;
		}
	}
	
	public void UpdateLoginDate()
	{
		this.s_missionGroup.date = DateTime.UtcNow.Date;
	}
	
	[XmlIgnore]
	public PveMap s_pveMap
	{
		get{
			return this.s_battle.s_pveMap;}
		set{
			this.s_battle.s_pveMap = value;}
	}
	#endregion
	
	private void showNation()
	{
	}
	
	#region api
	public void addBuilding(Building b)
	{
		this.s_buildings.Add(b);
	}
	public void addFightUnit(FightUnit fu)
	{
		this.s_fightUnits.Add(fu);
	}
	public void removeBuilding(Building b)
	{
		this.s_buildings.Remove(b);
	}
	
	/// <summary>
	/// Returns the first building whose uid matches, or null when none does; getBuildingsByID below
	/// returns every match instead.
	/// </summary>
	public Building getBuildingByID(string bid)
	{
		foreach(Building b in s_buildings)
		{
			if(b.uid == bid)
			{
				return b;
			}
		}
		return null;
	}
	
	public Building[] getBuildingsByID(string bid)
	{
		List<Building> tmp = new List<Building>();
		foreach(Building b in s_buildings)
		{
			if(b.uid == bid)
			{
				tmp.Add(b);
			}
		}
		return tmp.ToArray();
	}
	
	public void removeFightUnit(FightUnit fu)
	{
		this.s_fightUnits.Remove(fu);
	}
	
	/// <summary>
	/// Removes one unit of the given type: the first matching entry in s_fightUnits if there is
	/// one, otherwise the removal goes to s_bPack.subUnit. Only one unit is removed per call, even
	/// when several share the type.
	/// </summary>
	public void removeFightUnitById(string typeId)
	{
		int i = 0;
		bool found = false;
		for(; i < this.s_fightUnits.Count; i++)
		{
			if(typeId == this.s_fightUnits[i].s_typeID)
			{
				found = true;
				removeFightUnit(this.s_fightUnits[i]);
				break;
			}
		}
		if(!found)
		{
			this.s_bPack.subUnit(typeId);
		}
	}
	#endregion
	
	public void updateAbilityes()
	{
		
	}
	
	public Hashtable getResLimit()
	{
		return null;
	}
	
	
	#region api for global prompt operate
	/// <summary>
	/// Each occupier's shield is the OCCUPY_SIZE block whose highest cell is the player's own x,y.
	/// Unity's Rect.Contains includes the min edge and excludes the max, so with a size of 4 and
	/// player x=10 the shield covers x 7 to 10. The footprint being tested spans placeHolding cells
	/// back from cord (cord minus i,j), and any one overlapping cell returns true.
	/// </summary>
	public bool isInOccupied (Vector2 cord, Vector2 placeHolding)
	{
		foreach(Player player in this.s_occupiers)
		{
			Rect occupyShield = new Rect(player.x-Config.OCCUPY_SIZE.x+1,player.y-Config.OCCUPY_SIZE.y+1,Config.OCCUPY_SIZE.x,Config.OCCUPY_SIZE.y);
			for(int i =0;i<placeHolding.x;i++)
			{
				for(int j =0;j<placeHolding.y;j++)
				{
					if(occupyShield.Contains(cord-new Vector2(i,j)))
					{
						return true;
					}
				}
			}
		}
			
		return false;
	}
	
	/// <summary>
	/// Uses the same overlap test as isInOccupied but returns the display name of the first
	/// occupier whose shield overlaps, or null.
	/// </summary>
	public string getPlayerName (Vector2 cord, Vector2 placeHolding)
	{
		foreach(Player player in this.s_occupiers)
		{
			Rect occupyShield = new Rect(player.x-Config.OCCUPY_SIZE.x+1,player.y-Config.OCCUPY_SIZE.y+1,Config.OCCUPY_SIZE.x,Config.OCCUPY_SIZE.y);
			for(int i =0;i<placeHolding.x;i++)
			{
				for(int j =0;j<placeHolding.y;j++)
				{
					if(occupyShield.Contains(cord-new Vector2(i,j)))
					{
						return player._name;
					}
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Tests a single cell against each plot, where a plot covers the EXPAND_SIZE block that ends
	/// at its stored x,y. Reading s_expands may seed the default plots.
	/// </summary>
	public bool isInExpands(Vector2 cord)
	{
		foreach(MyVector2 vect2i in this.s_expands)
		{
			Rect expandShield = new Rect(vect2i.x-Config.EXPAND_SIZE.x+1,vect2i.y-Config.EXPAND_SIZE.y+1,Config.EXPAND_SIZE.x,Config.EXPAND_SIZE.y);
			if(expandShield.Contains(cord))
			{
				return true;
			}
		}	
		return false;
	}
	
	/// <summary>
	/// A cell qualifies only if its offset from FIRST_EXPAND is a multiple of EXPAND_SIZE on both
	/// axes, it is not inside an existing plot, and it lies exactly one plot step from a stored
	/// plot, either horizontally or vertically.
	/// </summary>
	public bool canExpandAt(Vector2 cord)
	{
		if((cord.x-Config.FIRST_EXPAND.x)%(Config.EXPAND_SIZE.x)!=0
			||(cord.y-Config.FIRST_EXPAND.y)%(Config.EXPAND_SIZE.y)!=0
			)
		{
			return false;
		}
		
		if(isInExpands(cord))
		{
			return false;
		}
		
		foreach(MyVector2 vect2i in this.s_expands)
		{
			// Diagonal neighbours fail this test. With a step of 8, plot (114,103) accepts
			// (122,103), which has offsets 8 and 0, but rejects (122,111), which has offsets 8 and
			// 8.
			int offsetx = (int)Mathf.Abs(vect2i.x-cord.x);
			int offsety = (int)Mathf.Abs(vect2i.y-cord.y);
			if((offsetx==0&&offsety==Config.EXPAND_SIZE.y)
				||(offsety==0&&offsetx==Config.EXPAND_SIZE.x)
				)
			{
				return true;
			}
		}
		return false;
	}
	#endregion
	
	
	#region fightunit
	/// <summary>
	/// Runs updateFUCount first, then keeps one unit per type ID whose numeric part lies in the
	/// battle type's range. The number is everything after the first two characters, so an ID like
	/// "xx215" yields 215, which is in the land range; a non-numeric remainder makes int.Parse
	/// throw. The result follows Hashtable enumeration order, not list order.
	/// </summary>
	public FightUnit[] getCandidateFUs(Global.BattleType armyType)
	{
		updateFUCount();
		Hashtable tmpHash = new Hashtable();
		Vector2 range = getCandidateRange(armyType);
		foreach(FightUnit fu in s_fightUnits)
		{
			string tmp = fu.s_typeID.Substring(2);
			int tmpNum = int.Parse(tmp);
			if(tmpNum>=range.x&&tmpNum<=range.y&&!tmpHash.ContainsKey(fu.s_typeID))
			{
				tmpHash.Add(fu.s_typeID,fu);
			}
		}
		FightUnit[] fus = new FightUnit[tmpHash.Count];
		tmpHash.Values.CopyTo(fus,0);
		return fus;
	}
	
	/// <summary>
	/// Builds temporary units from friends' elite entries, read as "typeID" or "typeID_level".
	/// Friends with an empty elite or a non-friend state are skipped, and so are the current enemy
	/// and, when one is set, the land owner. A level suffix fills the unit's temporary ability,
	/// level and hp from that level of the unit definition.
	/// </summary>
	public FightUnit[] getAssistCandidateFUs(Global.BattleType armyType)
	{	
		List<FightUnit> tmpList = new List<FightUnit>();	
		Vector2 range = getCandidateRange(armyType);
		
		List<Player> friends = SocialManager.instance.getFriends();
		
		foreach(Player p in friends)
		{		
			if(string.Empty == p.elite || Player.STATE_friend != p.stateFriend)
			{
				continue;
			}
			
			var temp = p.elite.Split('_');	
			string tmp = temp[0];
			int tmpNum = int.Parse(tmp.Substring(2));
			if(tmpNum>=range.x && tmpNum<=range.y)
			{
				// 过滤自己不参战	
				if(p.id == Game.instance.attackContext.enemy.id)
				{
					continue;
				}
				// 过滤这个地主
				if(Game.instance.attackContext.landOwner != null)
				{
					if(p.id == Game.instance.attackContext.landOwner.id)
					{
						continue;
					}
				}
									
				var fu = new FightUnit(tmp, p);
				if(temp.Length>1)
				{
					int level = int.Parse(temp[1]);
					fu.tmpAbility = new FightUnitAbility(Definations.instance.getFightUnitDef(tmp).levels[level].ability);
					fu.tmpLv = level;
					fu.tmpHp = fu.tmpAbility.hp;
				}
				tmpList.Add(fu);		
			}
		}
				
		FightUnit[] fus = new FightUnit[tmpList.Count];
		tmpList.CopyTo(fus);
		return fus;
	}
	
	
	/// <summary>
	/// Inclusive ranges for the number in a type ID: sky 0-99, sea 100-199, land 200-299. Any other
	/// battle type gets (0,0), which matches only the number 0.
	/// </summary>
	Vector2 getCandidateRange(Global.BattleType armyType)
	{
		Vector2 range = new Vector2(0,0);
		switch(armyType)
		{
			case Global.BattleType.LAND:
			range = new Vector2(200, 300-1);
			break;
			case Global.BattleType.SEA:	
			range = new Vector2(100, 200-1);
			break;
			case Global.BattleType.SKY:
			range = new Vector2(0, 100-1);
			break;
		}
		return range;
	}
	
	/// <summary>
	/// The first unit of each type ID is reset to a count of 1; each later unit of the same type
	/// has its own count incremented.
	/// </summary>
	public void updateFUCount()
	{
		Hashtable tmpHash = new Hashtable();
		foreach(FightUnit fu in s_fightUnits)
		{	
			if(tmpHash.ContainsKey(fu.s_typeID))
			{
				fu.count++;
			}else{
				tmpHash.Add(fu.s_typeID,fu);
				fu.count = 1;
			}
		}
	}
	
		
	/// <summary>
	/// Returns the class record for a type ID, creating and storing one when none exists, so
	/// callers never get null.
	/// </summary>
	public FightUnitClass getFUClassByID(string id)
	{
		foreach(FightUnitClass fuclass in s_fuclasses)
		{
			if(fuclass.s_typeID == id)
			{
				return fuclass;	
			}
		}
		FightUnitClass fuClassNew = new FightUnitClass(id);
		s_fuclasses.Add(fuClassNew);
		return fuClassNew;
	}
	#endregion
	
	
	#region social and attack
	/// <summary>
	/// Social actions need all of these: the locally recorded social count is under
	/// MAX_SOCIAL_COUNT, the owner is neither occupying nor occupied, and the owner is in the
	/// friend state.
	/// </summary>
	public bool canSocial()
	{
		return SocialLocalDataManager.instance.getSocialCount(s_owner.id) < Config.MAX_SOCIAL_COUNT
			&& s_owner.statePvp != Player.STATE_occupy
			&& s_owner.statePvp != Player.STATE_occupied
			&& s_owner.stateFriend == Player.STATE_friend;
	}
	
	/// <summary>
	/// Refused if this owner is neutral or the local player's own neutral state is NEUTRAL;
	/// otherwise allowed unless this owner is occupying or occupied.
	/// </summary>
	public bool canAttack()
	{
		if(s_owner.isNeutral || Game.instance.myNation.s_owner.neutral.s_state == NeutralState.STATE.NEUTRAL)
		{
			return false;
		}
		return s_owner.statePvp != Player.STATE_occupy && s_owner.statePvp != Player.STATE_occupied;
	}
	
	/// <summary>
	/// Copies the current occupier count into the owner's occupiedCount before comparing it with
	/// MAX_OCCUPY_COUNT.
	/// </summary>
	public bool isFullOccupiers()
	{
		s_owner.occupiedCount = s_occupiers.Count;
		return s_owner.occupiedCount >= Config.MAX_OCCUPY_COUNT;
	}
	#endregion
	
	
	#region array
	/// <summary>
	/// Parse errors are logged and swallowed, so the caller gets null instead of an exception, and
	/// the stream is closed on both paths. XmlIgnore fields such as numLimitBuildings are not
	/// filled.
	/// </summary>
	public static Nation loadNationFromString(string txt)
	{
		Stream xmlStream=WebUtils.GenerateStreamFromString(txt);
		XmlSerializer serializer = new XmlSerializer(typeof(Nation));
		Nation nation = null;
		
		try
		{
			nation = serializer.Deserialize(xmlStream) as Nation;	
		}
		catch(Exception e)
		{
			Log.DebugError(e);
		}
		
		xmlStream.Close();
		
		return nation;
	}
	#endregion
	
	
	#region for building nums
	
	/// <summary>
	/// Clears the table first, so repeated calls give the same counts.
	/// </summary>
	public void InitBuildingNums()
	{
		numLimitBuildings.Clear();
		for(int cnt=0;cnt<s_buildings.Count;cnt++)
		{
			AddBuildingNums(s_buildings[cnt].s_typeID);
		}
	}
	
	public int GetBuildingNums(string bId)
	{
		if (!numLimitBuildings.ContainsKey(bId))
		{
			return 0;
		}
		return (int)numLimitBuildings[bId];
	}
	
	/// <summary>
	/// A missing key reads as null from Hashtable, so the entry is created at 0 and then
	/// incremented; two calls for a new ID leave 2.
	/// </summary>
	public void AddBuildingNums(string bId)
	{
		if(numLimitBuildings[bId] == null)
		{
			numLimitBuildings.Add(bId,0);
		}
		numLimitBuildings[bId] = (int)numLimitBuildings[bId] + 1;
	}
	
	/// <summary>
	/// Unknown IDs and counts already at 0 are left as they are, so a count never goes below 0.
	/// </summary>
	public void SubBuildingNums(string bId)
	{
		if(numLimitBuildings[bId] == null || (int)numLimitBuildings[bId] == 0)
		{
			return;
		}
		numLimitBuildings[bId] = (int)numLimitBuildings[bId] - 1;
	}	
	#endregion
	
	
	#region remove occupier
	public bool RemoveOccupier(Player player)
	{
		int findIndex = -1;
		int index = -1;
		// The index is looked up in Game.instance.myNation's occupier list, and the last matching
		// id wins; that index is then removed from this nation's list, and the notification is
		// posted only on a match.
		foreach(Player o in Game.instance.myNation.s_occupiers)
		{
			index++;
			if(o.id == player.id)
			{
				findIndex = index;
			}
		}
		if(findIndex != -1)
		{
			Log.Debug("Found player in occupiers, delete");
			this.s_occupiers.RemoveAt(findIndex);
			NotificationCenter.DefaultCenter.PostNotification(null,"HomeRefreshOccupiers");
			return true;
		}
		return false;
	}
	#endregion
	
	#region add occupier
	/// <summary>
	/// No duplicate check is made; HomeRefreshOccupiers is posted so listeners can refresh.
	/// </summary>
	public void AddOccupier(Player player)
	{
		this.s_occupiers.Add(player);
		NotificationCenter.DefaultCenter.PostNotification(null,"HomeRefreshOccupiers");
	}
	#endregion
	
	
	#region pvp count
	/// <summary>
	/// GB7, GB8 and GB6 each add AdditionalPvpCountPerPvpBuilding once, if at least one building of
	/// that type is in a state other than BUILDING. Extra copies of a type add nothing, so with all
	/// three present the bonus is three times the per-building amount.
	/// </summary>
	public int getAdditionalPvpCount()
	{
		int count = 0;
		for(int i = 0;i<this.s_buildings.Count;i++)
		{
			if(this.s_buildings[i].s_typeID == "GB7" && this.s_buildings[i].s_buildState.state.ToString() != "BUILDING")
			{
				count += Global.AdditionalPvpCountPerPvpBuilding;
				break;
			}
		}
		for(int i = 0;i<this.s_buildings.Count;i++)
		{
			if(this.s_buildings[i].s_typeID == "GB8" && this.s_buildings[i].s_buildState.state.ToString() != "BUILDING")
			{
				count += Global.AdditionalPvpCountPerPvpBuilding;
				break;
			}
		}
		for(int i = 0;i<this.s_buildings.Count;i++)
		{
			if(this.s_buildings[i].s_typeID == "GB6" && this.s_buildings[i].s_buildState.state.ToString() != "BUILDING")
			{
				count += Global.AdditionalPvpCountPerPvpBuilding;
				break;
			}
		}
		return count;
	}
	
	public int getPvpCount()
	{
		return Global.DefaultPvpCount + getAdditionalPvpCount();
	}
	#endregion
	
	
	#region contains occupier
	/// <summary>
	/// Matches by id, not by reference.
	/// </summary>
	public bool IsContainsOccupier(Player player)
	{
		foreach(Player o in this.s_occupiers)
		{
			if(o.id == player.id)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Counts occupiers whose id is in Config.NPC_ID_LIST; an id listed twice there would be
	/// counted twice.
	/// </summary>
	public int GetNPCOccupierNum()
	{
		int num = 0;
		foreach(Player o in this.s_occupiers)
		{
			for(int i =0 ;i<Config.NPC_ID_LIST.Length;i++)
			{
				var item = Config.NPC_ID_LIST[i];
				if(o.id == item)
				{
					num++;
				}
			}
		}
		return num;
	}
	#endregion
	
}


/// <summary>
/// Timed neutrality status: a state plus an expiry stored as serialized ticks, with leftTime
/// refreshed by Update.
/// </summary>
public class NeutralState
{
	[XmlType("NeutralState.STATE")]
	public enum STATE
	{
		IDLE,
		NEUTRAL,
		FROZEN
	}
	
	[XmlIgnore]
	public TimeSpan TIME_NEUTRALITY_DEFAULT = new TimeSpan(6,0,0);
	[XmlIgnore]
	public TimeSpan TIME_NEUTRALITY_FROZEN = new TimeSpan(0,0,0);
	
	
	[XmlAttribute("lefttime")]
	public long s_neutralTill_ticks;
	
	[XmlIgnore]
	public TimeSpan leftTime;
	
	public STATE s_state;
	
	[XmlIgnore]
	public DateTime s_neutralTill
    {
        get
        {
            return  new System.DateTime(621355968000000000L + Utility.longExp10000000(s_neutralTill_ticks));
        }
        set
        {
            s_neutralTill_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
        }
    }
	
	public NeutralState()
	{
		
	}
	/// <summary>
	/// Refreshes leftTime. Once the expiry has passed and the state is not IDLE, it has the local
	/// owner re-query its neutral state from the server.
	/// </summary>
	public void Update()
	{
		leftTime = s_neutralTill - System.DateTime.UtcNow;
		if(leftTime.Ticks <=0)
		{
			if(s_state != STATE.IDLE)
			{
				Game.instance.myNation.s_owner.initNeutralState();
			}
		}
	}
	
		
	/// <summary>
	/// Declaring neutrality is sent only from IDLE, and ending it only from NEUTRAL; either way the
	/// server is told and the owner's state is re-queried. Other combinations do nothing.
	/// </summary>
	public void Declare(bool isNeutral)
	{
		if(isNeutral == true)
		{		
			if(s_state == STATE.IDLE)
			{
				Log.Debug("------declareNeutrality");
				
				if(s_state != STATE.IDLE)
				{
					throw new Exception("illegal state exception, state="+s_state);
				}
				else
				{
				HTTPHelper.instance.submitChangeNeutral(true);	
				Game.instance.myNation.s_owner.initNeutralState();
				}
				
			}
		}
		else
		{
			if(s_state == STATE.NEUTRAL)
			{
				HTTPHelper.instance.submitChangeNeutral(false);	
				Game.instance.myNation.s_owner.initNeutralState();
				
			}
		}
	}
	
	/// <summary>
	/// Shows the two largest units: "1d 3h" when a day or more remains, "2h 5m" when at least an
	/// hour remains, otherwise "4m 30s".
	/// </summary>
	public string leftTimeString
	{
		get
		{
			string date ;
			if(leftTime.Days>0)
			{
				date = leftTime.Days + "d " + leftTime.Hours + "h" ;
			}
			else if(leftTime.Hours>0)
			{
				date = leftTime.Hours + "h " + leftTime.Minutes + "m" ;
			}
			else
			{
				date = leftTime.Minutes + "m " + leftTime.Seconds + "s";
			}
			return date;
		}
	}
}
