/*
 * Tracks a player's stored inventory (BPack), the account's currencies, xp, energy and population
 * budget (BasicInfo), and the construction timer of one building (BuildState). BPack keeps four
 * XML-serialized lists of type/count entries, checks ids against Definations before adding, and
 * saves the game after every successful change. BasicInfo's check methods collect every shortfall
 * into a caller's Hashtable and return false; its sub and add methods then apply amounts, with
 * vouchers taken from the pack. BuildState moves a building from EDITING through BUILDING to IDLE,
 * and build or levelUp post a createBuilding request whose reply supplies the seq_id that later
 * accelerate and harvest requests send. updateState has to be called repeatedly to notice that the
 * timer has run out and to apply the finished building's effects.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;

public class BPack : ModelBase
{
    /// <summary>
    /// Callback kept by makeAReservation and run by excuteReservation with the stored type id; its
    /// bool result is ignored.
    /// </summary>
    public delegate bool ReservationFunction(string typeID);
    /// <summary>
    /// Only one reservation exists at a time: a second makeAReservation replaces both this callback
    /// and reservationParam.
    /// </summary>
    [XmlIgnore]
    ReservationFunction reservationCallback = null;
	[XmlIgnore]
	string reservationParam = null;
	/// <summary>
	/// Each list is written as its own XML element, with one "item" child per BPackItem; a type id
	/// appears at most once per list because Add merges counts.
	/// </summary>
	[XmlArrayItem("item")]
	[XmlArray("units")]
	public List<BPackItem> s_units = new List<BPackItem>();
	[XmlArray("buildings")]
	[XmlArrayItem("item")]
	public List<BPackItem> s_buildings = new List<BPackItem>();
	[XmlArray("specialItems")]
	[XmlArrayItem("item")]
	public List<BPackItem> s_specialItems = new List<BPackItem>();
	[XmlArrayItem("item")]
	[XmlArray("rewards")]
	public List<BPackItem> s_rewards = new List<BPackItem>();
    
    public bool addUnit(string typeID)
    {
        return this.addUnit(typeID, 1);
    }
	
	public bool addBuilding(string typeID)
	{
		return this.addBuilding(typeID, 1);
	}
	
	public bool addSpecialItem(string typeID)
	{
		return this.addSpecialItem(typeID, 1);
	}
	
	public bool addReward(string typeID)
	{
		return this.addReward(typeID, 1);
	}

    /// <summary>
    /// The id must resolve to a fight unit definition, otherwise nothing is stored and false is
    /// returned; on success the count is merged by Add.
    /// </summary>
    public bool addUnit(string typeID, int count)
    {
        if (Definations.instance.getFightUnitDef(typeID) == null) return false;
        return Add(s_units, typeID, count);
    }
	
	public bool addBuilding(string typeID, int count)
	{
		// getRealTypeID returns s_typeID unchanged, so the lookup uses the typeID passed in.
		if (Definations.instance.getBuildingDef(new BPackItem(typeID,1).getRealTypeID()) == null) return false;
		return Add(s_buildings, typeID, count);
	}
	
	public bool addSpecialItem(string typeID, int count)
	{
		Log.Debug("special typeID " + typeID + "    count==="+count);
		if (Definations.instance.getSpecialItemDef(typeID) == null) return false;
		return Add(s_specialItems, typeID, count);
	}
	
	public bool addReward(string typeID, int count)
	{
		Log.Debug("rewards typeID " + typeID + "    count==="+count);
		if (Definations.instance.getRewardItemDef(typeID) == null) return false;
		return Add(s_rewards, typeID, count);
	}

    /// <summary>
    /// The one-argument removers take a single item; they succeed only if at least one is stored.
    /// </summary>
    public bool subUnit(string typeID)
    {
        return this.subUnit(typeID, 1);
    }
	
	public bool subBuilding(string typeID)
	{
		return this.subBuilding(typeID, 1);
	}
	
	public bool subSpecialItem(string typeID)
	{
		return this.subSpecialItem(typeID, 1);
	}
	
	public bool subReward(string typeID)
	{
		return this.subReward(typeID, 1);
	}

    public bool subUnit(string typeID, int count)
    {
		return Sub(s_units, typeID, count);
    } 
	
    public bool subBuilding(string typeID, int count)
    {
		return Sub(s_buildings, typeID, count);
    }
	
	public bool subSpecialItem(string typeID, int count)
	{
		return Sub(s_specialItems, typeID, count);
	} 
	
	public bool subReward(string typeID, int count)
	{
		return Sub(s_rewards, typeID, count);
	}


	/// <summary>
	/// Index-based readers return null for an index outside the list instead of throwing.
	/// </summary>
	public string getUnitID(int index)
	{
		return GetTypeID(s_units, index);
	}
	
	public string getBuildingID(int index)
	{
		return GetTypeID(s_buildings, index);
	}
	
	public string getSpecialItemID(int index)
	{
		return GetTypeID(s_specialItems, index);
	}
	
	public string getRewardID(int index)
	{
		return GetTypeID(s_rewards, index);
	}
	
	/// <summary>
	/// Searches rewards, then special items, then buildings, then units, and returns the first
	/// match, so an id present in two lists resolves to the earlier list; returns the live entry,
	/// not a copy of its count.
	/// </summary>
	public BPackItem Find(string id)
	{
		int index = GetIndex (s_rewards, id);
		if (index != -1) {
			return s_rewards[index];
		}		
		index = GetIndex (s_specialItems, id);
		if (index != -1) {
			return s_specialItems[index];
		}
		index = GetIndex (s_buildings, id);
		if (index != -1) {
			return s_buildings[index];
		}
		index = GetIndex (s_units, id);
		if (index != -1) {
			return s_units[index];
		}
		return null;
    }

    public void makeAReservation(ReservationFunction fun, string typeId)
    {
        reservationCallback = fun;
		reservationParam = typeId;
    }
    public void cancelReservation()
    {

        reservationCallback = null;
		reservationParam = null;
    }
    /// <summary>
    /// Runs the stored callback only when both callback and parameter are set, then always clears
    /// them, so a reservation fires at most once.
    /// </summary>
    public void excuteReservation()
    {

        if (reservationCallback != null && reservationParam != null)
        {
			reservationCallback(reservationParam);
        }
        cancelReservation();
    }
    
	/// <summary>
	/// Caller has already checked the id against its definitions. An existing entry gets count
	/// added (a negative count would lower it without removal); otherwise a new entry is appended.
	/// Always saves and returns true.
	/// </summary>
	private bool Add(List<BPackItem> list, string typeID, int count)
	{
		int index = GetIndex(list, typeID);
		if (index != -1) 
		{
			list[index].s_count+=count;
		}
		else 
		{           
			list.Add(new BPackItem(typeID, count));
		}
		Log.Debug("Bpack typeId = "+ typeID);
		Log.Debug("Bpack list = "+ list.Count);
		Game.instance.save(true, "BPACK", false);
		return true;
	}

	/// <summary>
	/// Succeeds only if the id is present and count does not exceed the stored amount. Example:
	/// stored 3, Sub 2 leaves 1; Sub 3 removes the entry; Sub 4 returns false and changes nothing.
	/// The save runs only on success.
	/// </summary>
	public bool Sub(List<BPackItem> list, string typeID, int count)
	{
		int index = GetIndex(list, typeID);
		if (index != -1 && list[index].s_count >0 && count <= list[index].s_count) 
		{
			list[index].s_count-=count;
			if (list[index].s_count == 0) 
			{
				list.RemoveAt(index);
            }
			Game.instance.save(true, "BPACK", false);
			return true;
        }
		return false;
    }

	/// <summary>
	/// Linear search by exact string equality; returns -1 when absent, which Add, Sub and Find
	/// treat as "not stored".
	/// </summary>
	private int GetIndex(List<BPackItem> list,string typeID)
	{
		
		for (int i=0; i<list.Count; i++) 
		{
			if (typeID == list[i].s_typeID) 
			{
				return i;
			}
		}
		return -1;
	}

	private string GetTypeID(List<BPackItem> list,int index)
	{
		if (index >= 0 && index < list.Count) 
		{
			return list[index].s_typeID;
		}
		return null;
	}

}


/// <summary>
/// One stored type id with its count; count defaults to 1 and the parameterless constructor is what
/// XmlSerializer uses when reading.
/// </summary>
public class BPackItem : ModelBase
{
    [XmlAttribute("typeID")]
    public string s_typeID;
    [XmlAttribute("count")]
    public int s_count = 1;

    public BPackItem()
    {
    }

    public BPackItem(string typeID, int count)
    {
        s_typeID = typeID;
        s_count = count;
    }

	public string getRealTypeID(){
		return s_typeID;
	}
    
    /// <summary>
    /// Looked up in Definations on every access, so it reflects the current definitions rather than
    /// a cached copy.
    /// </summary>
    public DefBase def
    {
        get
        {
            return Definations.instance.getDefbase(s_typeID);
        }
    }
}


/// <summary>
/// XML attributes hold the persisted counters; leftPopulation, overflowPopulation and
/// currentPopulation are XmlIgnore and rebuilt at runtime by initPopulation.
/// </summary>
public class BasicInfo
{
	[XmlAttribute("xp")]
    public int s_xp;
    [XmlAttribute("coins")] 
	public int s_coins;
	[XmlAttribute("cash")] 
	public int s_cash;
    [XmlAttribute("res0")]
    public int s_res0;
    [XmlAttribute("res1")]
    public int s_res1;
    [XmlAttribute("res2")]
    public int s_res2;
    [XmlAttribute("res3")]
    public int s_res3;
    /// <summary>
    /// Remaining population budget: capacity minus what buildings and units consume. checkCost and
    /// checkPopulation compare costs against it.
    /// </summary>
    [XmlIgnore]
    public int leftPopulation;
	[XmlAttribute("energy")] 
	public int s_energy;
    /// <summary>
    /// Serialized form of s_energySince; only the s_energySince property should be used to read or
    /// write the time.
    /// </summary>
    [XmlAttribute("since")]
    public long energySince_ticks;
	
	/// <summary>
	/// Converts between the stored long and a DateTime by adding or removing the same constant
	/// offset and passing through the paired Utility helpers, so get and set are inverses.
	/// </summary>
	[XmlIgnore]
	public System.DateTime s_energySince 
	{ 
		get 
		{ 
			return new System.DateTime( 621355968000000000L + Utility.longExp10000000(energySince_ticks)); 
		}
        set
        {
			energySince_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
        }
    }
    
	[XmlIgnore]
    public int overflowPopulation;
	
	/// <summary>
	/// Starts at -1 so the first set through CurrentPopulation is detectable; initPopulation
	/// discards the leftPopulation change from that first set.
	/// </summary>
	[XmlIgnore]
	private int currentPopulation = -1;	
    /// <summary>
    /// Rebuilds the budget from the current nation. Example: base 100, one finished building with
    /// popadd 20 and population cost 0, two units costing 5 each: currentPopulation ends at 120 and
    /// leftPopulation at 120 - 10 = 110.
    /// </summary>
    public void initPopulation()
    {
        CurrentPopulation = 100;
        // Reset after setting CurrentPopulation, because the setter added 100 - (-1) = 101 to
        // leftPopulation, which must not count.
        leftPopulation = 0;
		// init leftPopulation by scanning MyNation
		for(int i = 0 ; i < Game.instance.myNation.s_buildings.Count; i++) 
        {
			Building bank = Game.instance.myNation.s_buildings[i];
			// A building consumes population once its build end time has passed, or always for
			// type "GB6".
			if((DateTime.UtcNow - bank.s_buildState.s_buildTill).Ticks > 0 || "GB6" == bank.s_typeID) {
				leftPopulation -= bank.def.levels[bank.s_lv].cost.population;
			}
			// Capacity only comes from levels with an effect and from buildings not in the
			// BUILDING state.
			if( bank.def.levels[bank.s_lv].effect == null ||
				bank.state == Building.STATE.BUILDING) 
			{
				continue;
			}
			// Writes the field directly, bypassing the setter, so leftPopulation is not changed
			// here; it gets the total once, after both loops.
			currentPopulation += bank.def.levels[bank.s_lv].effect.popadd;
        }

		for(int i = 0 ; i < Game.instance.myNation.s_fightUnits.Count; i++) 
        {
			FightUnit fu = Game.instance.myNation.s_fightUnits[i];
			leftPopulation -= fu.def.cost.population;
        }
        leftPopulation += currentPopulation;       
    }
    [XmlIgnore]
    public int CurrentPopulation
    {
        get
        {
            return currentPopulation;
        }
        // Capacity never drops below 100; the shortfall goes into overflowPopulation instead.
        // Example: current 120, set 90: overflowPopulation -= 10, value becomes 100,
        // leftPopulation -= 20.
        set
        {
            if (value < 100)
            {
                overflowPopulation -= 100 - value;
                value = 100;
            }
            leftPopulation += value - currentPopulation;
            currentPopulation = value;
        }
    }


	public int lv
	{
		get{
            return Definations.instance.getLevelByXP(s_xp);
		}
	}

	/// <summary>
	/// Only the xp level is checked; a failure records the required level under "xplv".
	/// </summary>
	public bool checkCondition(CommonConditionDef con, Hashtable errors)
	{
		if(Definations.instance.getLevelByXP(s_xp) < con.xplv) 
		{
			errors.Add("xplv", con.xplv);
			return false;
		}
        return true;
    }
	/// <summary>
	/// Checks every currency, population, the four resources and vouchers without stopping at the
	/// first failure, so errors lists each shortfall. Hashtable.Add throws on a duplicate key, so
	/// pass a fresh table for each call.
	/// </summary>
	public bool checkCost(CommonCostDef cost, Hashtable errors)
	{
		bool result = true;
		if(s_cash < cost.cash) 
		{
			errors.Add("cash", cost.cash);
			result = false;
		}
		if(s_coins < cost.coin)
		{
			errors.Add("coin", cost.coin);
			result = false;
		}
		// Population is checked only for positive costs, so a zero or negative population cost
		// always passes.
		if(leftPopulation < cost.population && cost.population > 0) 
		{
			errors.Add("population", cost.population);
			result = false;
		}
		if(s_res0 < cost.res0) 
		{
			errors.Add("res0", cost.res0);
			result = false;
		}
		if(s_res1 < cost.res1) 
		{
			errors.Add("res1", cost.res1);
			result = false;
		}	
		if(s_res2 < cost.res2) 
		{
			errors.Add("res2", cost.res2);
			result = false;
		}			
		if(s_res3 < cost.res3) 
		{
			errors.Add("res3", cost.res3);
			result = false;
		}
		// Vouchers live in the pack as the "Voucher" entry; no entry counts as zero.
		BPackItem voucher = Game.instance.myNation.s_bPack.Find("Voucher");
		int localVoucher = 0;
		if(voucher == null)
			localVoucher = 0;
		else
			localVoucher= voucher.s_count;
		if(localVoucher < cost.voucher) 
		{
			errors.Add("voucher", cost.voucher);
			result = false;
		}
		return result;
    } 
        
	public bool checkPopulation(CommonCostDef cost, Hashtable errors)
	{
		bool result = true;
		if(leftPopulation < cost.population && cost.population > 0) 
		{
			errors.Add("population", cost.population);
			result = false;
		}
		return result;
	}

	public bool checkCash(CommonCostDef cost, Hashtable errors)
	{
		bool result = true;
		if(s_cash < cost.cash) 
		{
			errors.Add("cash", cost.cash);
			result = false;
		}
		return result;
	}

	public void returnResources(CommonCostDef cost)
    {
		s_coins += cost.coin;
        leftPopulation += cost.population;
		s_res0 += cost.res0;
		s_res1 += cost.res1;
		s_res2 += cost.res2;
		s_res3 += cost.res3;
		s_cash += cost.cash;
	}

	/// <summary>
	/// Subtracts without checking, so amounts can go negative unless checkCost passed first.
	/// Vouchers are removed through the pack, which saves the game.
	/// </summary>
	public void sub(CommonCostDef cost)
    {
        s_coins -= cost.coin;
        leftPopulation -= cost.population;
        s_res0 -= cost.res0;
        s_res1 -= cost.res1;
        s_res2 -= cost.res2;
        s_res3 -= cost.res3;
        s_cash -= cost.cash;
		
		
		BPackItem voucher = Game.instance.myNation.s_bPack.Find("Voucher");
		if( cost.voucher > 0 )
			Game.instance.myNation.s_bPack.subReward("Voucher", cost.voucher);
    }
	
	/// <summary>
	/// Used when placing a pack item, where only population is charged.
	/// </summary>
	public void subPopulation(CommonCostDef cost)
    {
		leftPopulation -= cost.population;
	}

	/// <summary>
	/// Xp goes through AddXp so a level-up is announced; this output type carries no cash.
	/// </summary>
	public void add(CommonOutputDef output)
    {
		AddXp(output.xp);
		s_coins += output.coin;
		s_res0 += output.res0;
		s_res1 += output.res1;
        s_res2 += output.res2;
        s_res3 += output.res3;
	}

    public void add(BasicBonusDef bonus)
    {
		AddXp(bonus.xp);
		s_coins += bonus.coin;
        s_res0 += bonus.res0;
        s_res1 += bonus.res1;
        s_res2 += bonus.res2;
        s_res3 += bonus.res3;
        s_cash += bonus.cash;
	}
	
	public void add (BattleBonusDef bonus)
	{
		AddXp(bonus.xp);
		s_coins += bonus.coin;
		s_res0 += bonus.res0;
		s_res1 += bonus.res1;
		s_res2 += bonus.res2;
		s_res3 += bonus.res3;
	}
	
	/// <summary>
	/// Applies the plain bonus first, then grants an optional special item and the listed items.
	/// Each item id is routed by its first two characters: OB, GB, MB or RB go to pack buildings,
	/// FU to pack units, and any other prefix is dropped.
	/// </summary>
	public void add(MissionBonusDef bonus)
	{
		add(bonus as BasicBonusDef);
		if (String.Empty != bonus.specialItem)
        {
            Game.instance.myNation.s_bPack.addSpecialItem(bonus.specialItem);          
        }
        if (bonus.mdItems != null)
		{
            string type=String.Empty;
            for(int i=0;i<bonus.mdItems.Length;i++)
            {
                type = bonus.mdItems[i].typeId.Substring(0,2);
                if(type == "OB" || type == "GB" || type == "MB" || type == "RB")
                {
                    Game.instance.myNation.s_bPack.addBuilding(bonus.mdItems[i].typeId,bonus.mdItems[i].count);
                }
                else if(type == "FU")
                {
                    Game.instance.myNation.s_bPack.addUnit(bonus.mdItems[i].typeId,bonus.mdItems[i].count);
                }
            }
		}
	}
	
	/// <summary>
	/// Keys other than the listed ones are ignored silently; "xp" goes through AddXp.
	/// </summary>
	public void add(string type, int amount)
	{
		switch(type)
		{
        case "coin":
			s_coins += amount;
			break;
        case "res0":
            s_res0 += amount;
			break;
        case "res1":
            s_res1 += amount;
			break;
        case "res2":
            s_res2 += amount;
			break;
        case "res3":
            s_res3 += amount;
			break;
        case "xp":
			AddXp(amount);
			break;
        case "cash":
			s_cash += amount;
			break;
		}
	}

	public void subCash(int cash)
	{
		s_cash -= cash;
	}
	/// <summary>
	/// Compares levels before and after, posting one notification even when several levels are
	/// gained at once.
	/// </summary>
	public void AddXp(int xp)
	{
        int oldLv = Definations.instance.getLevelByXP(s_xp);
		s_xp+= xp;
        int newLv = Definations.instance.getLevelByXP(s_xp);
        if (oldLv < newLv)
        {
            NotificationCenter.DefaultCenter.PostNotification(null, "XPLevelUpNotification");
        }
 	}
	
	
	/// <summary>
	/// Setting clamps to 0 through the maximum for the current xp, so overfilling or going below
	/// zero is cut off.
	/// </summary>
	[XmlIgnore]
    public int Energy 
	{
		get 
		{
			return s_energy;
        }
        set
        {
            s_energy = UnityEngine.Mathf.Clamp(value, 0, Definations.instance.getMaxEnergyByXP(s_xp));
        }
    }

	/// <summary>
	/// Grants energy only once a full recovery period has passed. Example: period 10 min, 25 min
	/// elapsed: span is -15 min, 15/10 = 1, plus 1 gives 2 energy; s_energySince is then reset to
	/// now, so the extra 5 minutes are not carried forward.
	/// </summary>
	public void updateEnergy()
	{
		TimeSpan span = Global.MaxEnergyRecoverTime - (System.DateTime.UtcNow - s_energySince);
		if (span.Ticks <= 0) 
		{
			s_energySince =  System.DateTime.UtcNow;
			Energy = Energy + (int)(Math.Abs(span.Ticks) / Global.MaxEnergyRecoverTime.Ticks + 1);
		}
	}
	
	/// <summary>
	/// Shows the time until the next energy point. Example: period 10 min, 3m20s elapsed gives
	/// "6m40s"; at maximum energy it returns "0m0s".
	/// </summary>
	public string getEnergyLeftTime()
	{
		if (s_energy == Definations.instance.getMaxEnergyByXP(s_xp)) 
		{
			return "0m0s";
		}
		TimeSpan span = Global.MaxEnergyRecoverTime - (System.DateTime.UtcNow - s_energySince);
		return  (span.Minutes).ToString() + "m" + (span.Seconds).ToString()+"s";
	}
}

public class BuildState : ModelBase
{
    [XmlType("BuildState.STATE")]
    public enum STATE
    {
        IDLE,       /*空闲*/
        EDITING,    /*用来摆放*/
        BUILDING    /*建造或升级中*/
    }

	[XmlAttribute("seq_id")]
	public string seq_id;

	/// <summary>
	/// Serialized end time of the build; clearState sets it to 0 and s_buildTill converts it the
	/// same way as BasicInfo.s_energySince.
	/// </summary>
	[XmlAttribute("till")]
    public long s_buildTill_ticks;
    [XmlIgnore] 
    public System.DateTime s_buildTill
    {
        get
        {
			return new System.DateTime(621355968000000000L + Utility.longExp10000000(s_buildTill_ticks));
        }
        set
        {
			s_buildTill_ticks = Utility.longExpMinus10000000(value.Ticks - 621355968000000000L);
        }
    }

    /// <summary>
    /// Negative once the end time has passed; updateState uses its sign to decide between BUILDING
    /// and finishing.
    /// </summary>
    [XmlIgnore]
    public System.TimeSpan lefttime
    {
        get
        {
            return s_buildTill - System.DateTime.UtcNow;
        }
    }
    
    [XmlIgnore]
    public bool CanAccelerate
    {
        get
        {
            //加速
            return Game.instance.myNation.s_basicInfo.s_cash >= CashNeed;
        }
    }
    
    /// <summary>
    /// Cash to finish now, discounted for long builds: up to 2 h at full price, up to 4 h at 0.8,
    /// beyond at 0.6. Example: if Global.minsPerCash were 10 and 180 min remained, 180/10*0.8 =
    /// 14.4, rounded up to 15.
    /// </summary>
    [XmlIgnore]
    public int CashNeed
    {
        get
        {
            float scale = 1f;
            double hours = lefttime.TotalHours;
            if (hours <= 2)
                scale = 1f;
            else if (hours <= 4)
                scale = 0.8f;
            else
                scale = 0.6f;
			int minPerCash = Global.minsPerCash;
            return UnityEngine.Mathf.CeilToInt((float)(lefttime.TotalMinutes / minPerCash * scale));
        }
    }
    [XmlIgnore]
    public CommonCostDef LevelCost {
        get
        {
            return building.def.levels[building.s_lv].cost;
        }
    }
    /// <summary>
    /// Divides elapsed time by the level's build time into thirds for display: 0, 1 or 2 while
    /// building. Example: 60 min build with 25 min left gives (1 - 0.4167)*3 = 1.75, so 1; exactly
    /// complete gives 3, returned as -1.
    /// </summary>
    [XmlIgnore]
    public int ConstructingStep 
    {
        get 
        {
            int step = (int)((1 - this.lefttime.TotalMilliseconds / (double)this.building.def.levels[this.building.s_lv].cost.time.TotalMilliseconds) * 3);
            return (step == 3 ? -1 : step);
        }
    }
    [XmlIgnore]
    public string desc = "idle";
    [XmlIgnore]
    public Building building;
    [XmlAttribute("state")]
    public STATE state;
    private bool isCreateOBOrByBPack;

    public BuildState()
    {
    }

    /// <summary>
    /// Charges CashNeed before moving the end time to now; in the reverse order lefttime would be
    /// zero and CashNeed would charge nothing. The server is then told through
    /// submitAccelerateBuilding, which needs a seq_id from an earlier createBuilding reply.
    /// </summary>
    public bool accelerate()
    {
        if (!this.CanAccelerate)
        {
            return false;
        }
        
        CommonCostDef cost = building.def.levels[building.s_lv]._cost;
        AnalyticsReporter.reportEvent("ORDER_ACCELERATE", "orderID", building.s_typeID);
        Game.instance.myNation.s_basicInfo.s_cash -= CashNeed;
        this.s_buildTill =  System.DateTime.UtcNow;
        Game.instance.save(true, "INFO", false);

        submitAccelerateBuilding();
        return true;
    }

    /// <summary>
    /// Sets the end time directly to the given stored-form value; the difference is only logged.
    /// </summary>
    public void socialAccelerate(long time)
    {
        long diffTime = this.s_buildTill_ticks - time;
        Log.Debug("socialAccelerate seq_id=" + this.seq_id + " diffTime=" + (diffTime / 60f) + " min");
        this.s_buildTill_ticks = time;
    }

    /// <summary>
    /// Meant to be called repeatedly. While time remains it keeps BUILDING; the first call after
    /// the timer expires applies the finish exactly once, because it also leaves BUILDING.
    /// </summary>
    public void updateState()
    {
        BuildingDef def = Definations.instance.getBuildingDef(building.s_typeID);
        if (def == null) throw new Exception("why no def ?");
        if (lefttime.Ticks > 0)
        {
            state = STATE.BUILDING;
            desc = "building to level: " + building.s_lv + "\nleft:" + lefttime;
        }
        else if (state == STATE.BUILDING)
        {
			if( building.def.levels[building.s_lv].effect != null ) 
			{
				// Goes through the CurrentPopulation setter, so leftPopulation grows by the same
				// popadd.
				Game.instance.myNation.s_basicInfo.CurrentPopulation += building.def.levels[building.s_lv].effect.popadd;
			}
            if (Global.BID_BUNNYPALACE == this.building.s_typeID || Global.BID_POLICESTATION == this.building.s_typeID)
            {
                // The extra daily pvp count is granted only when the player's own nation is shown,
                // not when a friend's is.
                if (object.ReferenceEquals(Game.instance.currentNation, Game.instance.myNation))
                {
                    LocalData.instance.todayLeftCount += Global.AdditionalPvpCountPerPvpBuilding;
                    LocalData.instance.save();
                }
            }
            Hashtable table = new Hashtable();
            // Buildings whose id starts with "RB" are reported with their level appended, e.g.
            // "RB1_2"; others use the bare id.
            table.Add("bid", building.s_typeID.StartsWith("RB") ? building.s_typeID + "_" + building.s_lv : building.s_typeID);
            NotificationCenter.DefaultCenter.PostNotification(null, "FinishBuilding", table);
            state = STATE.IDLE;
            desc = "idle";
            // Harvest runs before clearState because submitHarvestBuilding reads seq_id, which
            // clearState empties.
            if (!isCreateOBOrByBPack)
            {
                submitHarvestBuilding();
            }
            clearState();
        }
    }

    /// <summary>
    /// Only an IDLE building can be raised, and not past the last level in its definition. The
    /// level number is raised first, so the new end time uses the next level's build time.
    /// </summary>
    public void levelUp()
    {
        Log.Debug("levelup");
        if (state != STATE.IDLE) throw new Exception("illegal state exception");
        BuildingDef def = Definations.instance.getBuildingDef(building.s_typeID);
        if (def == null) throw new Exception("why no def ?");
        if (building.s_lv == def.levels.Length - 1) throw new Exception("already max level : " + (def.levels.Length - 1));
        ++building.s_lv;
        s_buildTill = System.DateTime.UtcNow + def.levels[building.s_lv].cost.time;
        state = STATE.BUILDING;
        // Sent as a build of the new level: the reply's order gives the seq_id a speed-up and the
        // harvest need, and the server keeps the order across a reload.
        isCreateOBOrByBPack = false;
        submitCreateBuiliding();
    }
    /// <summary>
    /// Requires EDITING. A normal build charges the full cost and starts the level's timer.
    /// isCreateOB or isPlacingBPackItem skips the timer and, once the server replies, asks for an
    /// immediate accelerate; placing a pack item charges only population.
    /// </summary>
    public void build(bool isCreateOB, bool isPlacingBPackItem)
    {
        Log.Debug("build");
        if (state != STATE.EDITING) throw new Exception("illegal state exception");
        this.isCreateOBOrByBPack = isCreateOB || isPlacingBPackItem;
        BuildingDef def = Definations.instance.getBuildingDef(building.s_typeID);
        AnalyticsReporter.reportEvent("Order_COMMIT", "orderID", building.s_typeID);
        Log.Debug("id " + building.s_typeID);
        if (def == null) throw new Exception("why no def ?");
        CommonCostDef cost = def.levels[building.s_lv].cost ;
        if (!isPlacingBPackItem)
        {
            // Throws when anything is short, so nothing is deducted and the state stays EDITING.
            _checkCost(cost);
            Game.instance.myNation.s_basicInfo.sub(cost);
        }
        else
        {
            _checkPopulation(cost);
            Game.instance.myNation.s_basicInfo.subPopulation(cost);
        }
        if (!isCreateOB && !isPlacingBPackItem)
        {
			s_buildTill = System.DateTime.UtcNow + def.levels[building.s_lv].cost.time;
        }
        state = STATE.BUILDING;
		Game.instance.myNation.AddBuildingNums(building.s_typeID);
        submitCreateBuiliding();
        Game.instance.save(true, "INFO", false);
    }

    private void _checkCost(CommonCostDef cost)
    {
        Hashtable errors = new Hashtable();
        if(!Game.instance.myNation.s_basicInfo.checkCost(cost, errors))
        {
            foreach (object s in errors.Values)
            {
                Log.Debug("need : " + s);
            }
            throw new Exception("why not enough res?");
        }
    }

    private void _checkPopulation(CommonCostDef cost)
    {
        Hashtable errors = new Hashtable();
        if (!Game.instance.myNation.s_basicInfo.checkPopulation(cost, errors))
        {
            foreach (object s in errors.Values)
            {
                Log.Debug("need : " + s);
            }
            throw new Exception("why not enough res?");
        }
    }

    public void clearState()
    {
        state = STATE.IDLE;
        seq_id = string.Empty;
        s_buildTill_ticks = 0;
    }
	
    private void submitCreateBuiliding()
    {
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "player_id", Account.instance.player_id },
            { "prod_id", this.building.s_typeID },
            { "x",		string.Empty + this.building.s_x },
            { "y",       string.Empty + this.building.s_y },
            { "f",   string.Empty + this.building.s_flip },
            { "level",  string.Empty + this.building.s_lv }	
		};

		WebRequest req = WebRequest.GenerateRequest("General/createBuilding",param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(submitCreateBuildingDelegate);
		HTTPClientManager.instance.commitRequest(req);
		
    }

    /// <summary>
    /// On a "0" code, reads seq_id from the first order element and either takes the server's end
    /// time or, for OB or pack placements, requests an acceleration right away. The building
    /// element then supplies the building's uid.
    /// </summary>
    private void submitCreateBuildingDelegate(WebRequest req)
    {
        if (req.www.error != null)
		{
			HTTPClientManager.dumpError (req);
		}
		else
		{
			// the result is the order
			System.Xml.XmlDocument xml = WebUtils.parseDoc(req.www.text);
			
			System.Xml.XmlElement ele = WebUtils.getTagFromElement(xml.DocumentElement, "code");
			if (ele.InnerXml != "0") 
			{
				Log.DebugError("error");
			} 
			else 
			{
				System.Xml.XmlNodeList nodeslist;
                               
              
				nodeslist= xml.DocumentElement.GetElementsByTagName("order");
				System.Xml.XmlElement node = (System.Xml.XmlElement)nodeslist[0];
				// An XmlNodeList index past the end returns null, so a reply without an order
				// skips this block.
				if (node != null)
				{
					Log.Debug("<order>"+node.GetAttribute("seq_id") + " " + node.GetAttribute("typeID") + " " + node.GetAttribute("time") + " " + node.GetAttribute("buildingId"));
					//修改编辑状态的数据为服务器的数据，因为creatdata为empty
					seq_id = node.GetAttribute("seq_id");
                    if (!this.isCreateOBOrByBPack)
                    {
                        s_buildTill_ticks = long.Parse(node.GetAttribute("time"));
                    }
                    else
                    {
						// commit accelerate request
						submitAccelerateBuilding ();
                    }
					
					
				}

                nodeslist = xml.DocumentElement.GetElementsByTagName("building");
				// A count other than one is only logged; the first building element is still used.
				if (nodeslist.Count != 1) 
				{
					Log.DebugError("error building count");
				}
				node = (System.Xml.XmlElement)nodeslist[0];
				Log.Debug("<building>"+node.GetAttribute("buildingId") + " " + node.GetAttribute("typeId"));
				building.uid = node.GetAttribute("buildingId");
				
			}
		}
    }

    /// <summary>
    /// Sends the current nation owner's id as friend_id, so it applies while viewing another
    /// player's nation.
    /// </summary>
    public void submitSocialAccelerateBuilding()
    {
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "player_id", Account.instance.player_id },
			{ "friend_id", Game.instance.currentNation.s_owner.id},
            { "seq_id", this.seq_id }
		};

		WebRequest req = WebRequest.GenerateRequest("General/socialAccelerateBuilding",param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(socialAccelerateBuildingDelegate);
		HTTPClientManager.instance.commitRequest(req);
		
    }

    private void socialAccelerateBuildingDelegate(WebRequest req)
    {
        if (req.www.error != null)
		{
			HTTPClientManager.dumpError (req);
		}
		else
		{
			System.Xml.XmlDocument xml = WebUtils.parseDoc(req.www.text);
			
			System.Xml.XmlElement ele = WebUtils.getTagFromElement(xml.DocumentElement, "code");
			if (ele.InnerXml != "0") 
			{
				Log.DebugError("error");
			} 
		}
    }

    /// <summary>
    /// Uses the seq_id stored from the createBuilding reply; before that reply arrives seq_id has
    /// no server value.
    /// </summary>
    public void submitAccelerateBuilding()
    {
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "player_id", Account.instance.player_id },
            { "seq_id", this.seq_id }
		};

		WebRequest req = WebRequest.GenerateRequest("General/accelerateBuilding",param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(accelerateBuildingDelegate);
		HTTPClientManager.instance.commitRequest(req);
		
    }

    private void accelerateBuildingDelegate(WebRequest req)
    {
        if (req.www.error != null)
		{
			HTTPClientManager.dumpError (req);
		}
		else
		{
			System.Xml.XmlDocument xml = WebUtils.parseDoc(req.www.text);
			
			System.Xml.XmlElement ele = WebUtils.getTagFromElement(xml.DocumentElement, "code");
			if (ele.InnerXml != "0") 
			{
				
				Log.DebugError("error");
			} 
		}
    }
    
	public void submitSocialHarvestBuilding()
	{
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "player_id", Account.instance.player_id },
			{ "friend_id", Game.instance.currentNation.s_owner.id},
            { "seq_id", this.seq_id }
		};

		WebRequest req = WebRequest.GenerateRequest("General/socialHarvestBuilding",param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(socialHarvestBuildingDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}
	
    private void socialHarvestBuildingDelegate(WebRequest req)
    {
        if (req.www.error != null)
		{
			HTTPClientManager.dumpError (req);
		}
		else
		{
			System.Xml.XmlDocument xml = WebUtils.parseDoc(req.www.text);
			
			System.Xml.XmlElement ele = WebUtils.getTagFromElement(xml.DocumentElement, "code");
			if (ele.InnerXml != "0") 
			{
				
				Log.DebugError("error");
			} 
		}
    }
    
	public void submitHarvestBuilding()
	{
		Dictionary<string, string> param = new Dictionary<string, string>
		{
			{ "player_id", Account.instance.player_id },
            { "seq_id", this.seq_id }
		};
		
		WebRequest req = WebRequest.GenerateRequest("General/harvestBuilding",param);
		req.finishedDelegate = new WebRequest.WebRequestFinishedDelegate(harvestBuildingDelegate);
		HTTPClientManager.instance.commitRequest(req);
	}
	
    private void harvestBuildingDelegate(WebRequest req)
    {
        if (req.www.error != null)
		{
			HTTPClientManager.dumpError (req);
		}
		else
		{
			System.Xml.XmlDocument xml = WebUtils.parseDoc(req.www.text);
			
			System.Xml.XmlElement ele = WebUtils.getTagFromElement(xml.DocumentElement, "code");
			if (ele.InnerXml != "0") 
			{
				
				Log.DebugError("error");
			} 
		}
    }
    
    /// <summary>
    /// Returns data for a local notification only while building: the definition's display name and
    /// remaining seconds; otherwise null.
    /// </summary>
    public Hashtable getLocalNotificationInfo()
    {
        if (this.state == BuildState.STATE.BUILDING)
        {
            Hashtable table = new Hashtable();
            table.Add("name", this.building.def._name);
            table.Add("seconds", this.lefttime.TotalMilliseconds / 1000);
            return table;
        }
        else
        {
            return null;
        }
    }
}
