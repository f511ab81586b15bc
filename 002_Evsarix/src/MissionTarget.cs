/*
 * Tracks one mission goal as a remaining count that counts down, where CheckIsFinished treats any
 * s_count at or below zero as done. The category, type, target name, remark and required count
 * come from a MissionTargetDef. InitAccumulateCount resets s_count to def.count and then subtracts
 * whatever progress the current game state already shows, chosen by s_type. Event methods such as
 * Harvest, Consume, CreateBuilding and AddFriend then lower the count further as things happen.
 * Because def is XmlIgnore, a deserialized target has a null def until the constructor or the Def
 * setter supplies one, and most methods read def.count.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class MissionTarget:ModelBase
{
    
	[XmlAttribute("type")]
	public string s_category;
    [XmlAttribute("subtype")]
	public string s_type;
  
   	[XmlAttribute("remark")]
	public string s_remark;
    [XmlAttribute("targetName")]
	public string s_targetName;
     [XmlAttribute("count")]
	public int	s_count;
    [XmlIgnore]
    public MissionTargetDef def;

    public MissionTarget() { }
    /// <summary>
    /// Copies every definition value, including count, so a new target starts with the full
    /// requirement left.
    /// </summary>
    public MissionTarget(MissionTargetDef def)
    {
        this.s_category = def.category;
        this.s_type = def.type;
        this.s_targetName = def.targetName;
        this.s_count = def.count;
        this.s_remark = def.remark;

        this.def = def;
    }

    [XmlIgnore]
    public MissionTargetDef Def
    {
        get
        {
            return this.def;
        }

        // Refreshes the descriptive attributes from the definition but leaves s_count as it is, so
        // saved progress survives when def is reattached after loading.
        set
        {
            this.def = value;
            this.s_category = value.category;
            this.s_type = value.type;
            this.s_remark = value.remark;
            this.s_targetName = value.targetName;
        }
    }
    
    //assuming we have only one resource type to find it's amount
    public void InitAccumulateResource()
    {
        // Subtracts the resource already held, so only the shortfall remains; for example a
        // 500-coin goal with 200 coins in stock leaves 300. Unknown target names are logged and
        // the count is left untouched.
        switch (s_targetName)
        {
            case "coin":
                s_count -= Game.instance.myNation.s_basicInfo.s_coins;
                break;
            case "res0":
                s_count -= Game.instance.myNation.s_basicInfo.s_res0;
                break;
            case "res1":
                s_count -= Game.instance.myNation.s_basicInfo.s_res1;
                break;
            case "res2":
                s_count -= Game.instance.myNation.s_basicInfo.s_res2;
                break;
            case "res3":
                s_count -= Game.instance.myNation.s_basicInfo.s_res3;
                break;
            default:
                Log.DebugError("** Mission: not enought case for AccumulateResource substate.");
                break;
        }
    }

    //as above comments,we have only one building the mission require ,so assign immediately
    public string InitAccumulateCount()
    {
        bool need_register =  true ;
        // Every recount starts from the full requirement, so repeated calls do not subtract
        // progress twice.
        s_count = def.count;
        switch (s_type)
        {
            case "LevelUp":
                // Level goals are all-or-nothing: reaching def.count zeroes the count, and
                // anything short keeps the full def.count rather than a partial remainder.
                if (Game.instance.myNation.s_owner.lv >= def.count)
                {
                    s_count = 0 ;
                }
                break;
            case "CreateFightUnit":
                // Refreshes the unit counts first so the subtraction sees the current number of
                // units of this class.
                Game.instance.myNation.updateFUCount();
                s_count -= Game.instance.myNation.getFUClassByID(s_targetName).count;
                break;
            case "CreateBuilding":
                for (int j = 0; j < Game.instance.myNation.s_buildings.Count; j++)
                {
                    // Buildings still in the BUILDING state are skipped, so only finished
                    // buildings count toward the goal.
                    if (Game.instance.myNation.s_buildings[j].state == Building.STATE.BUILDING)
                        continue;  //still not earned ,it never affect the mission's complete because of building need bought by coin
                    string bid = Game.instance.myNation.s_buildings[j].s_typeID;
                    // Ids starting with "RB" get their level appended, so "RB2" at level 3 becomes
                    // "RB2_3" and can match a level-specific target; each building then counts as
                    // one through CreateBuilding, which also caps the result at def.count.
                    bid = bid.StartsWith("RB") ? bid + "_" + Game.instance.myNation.s_buildings[j].s_lv : bid;
                    this.CreateBuilding(bid);
                }
                break;
            case "UpgradeFightUnit":
                FightUnit tempFightUnit = new FightUnit(s_targetName);
                // Subtracts the level of a freshly built unit of the target class, so a level-5
                // goal with the unit at level 3 leaves 2.
                s_count -= tempFightUnit.lv;
                break;
            case "UpgradeBuilding":
                // UpgradeBuilding and SelectEliteForce goals keep the full def.count here and rely
                // entirely on later events.
                need_register = false;
                break;
            case "SelectEliteForce":
                break ;
            case "Harvest":
                this.InitAccumulateResource();
                break ;
            case "IncreasePop":
                this.IncreasePopulation();
                break;
            case "Pve":
                this.CheckPve();
                break;
            case "UnlockOrder":
                // Counts as one step done when the nation level has reached the order's required
                // xplv.
                s_count -= (Game.instance.myNation.s_basicInfo.lv >= Definations.instance.getResOrderDef(s_targetName).condition.xplv )? 1:0;
                break ;
            case "AddFriend":
                this.InitAccumulativeAddFriends();
                break ;
            case "InviteFriend":
                this.InitAccumulativeInviteFriends();
                break ;
            case "Occupied":
                this.InitAccumulativeOccupied(false);
                break ;

            case "BeOccupied":
                this.InitAccumulativeBeOccupied(false);
                break ;

            case "Counterattack":
                this.InitAccumulativeCounterattck();
                break ;
        }
        // Returns the mission type to the caller; types not listed in the switch keep s_count at
        // def.count.
        return s_type ;
    }

    /// <summary>
    /// Recounts only the goals that can be rebuilt from social or order state, and leaves all other
    /// types at the count they had before the call.
    /// </summary>
    public void InitPartialAccumulateCount()
    {
        // The old count is saved because the next line overwrites it, and the default branch
        // restores it for types this method does not recount.
        int backupCount = s_count;
        s_count = def.count;
        switch (s_type)
        {   
            case "UnlockOrder":
               s_count -= (Game.instance.myNation.s_basicInfo.lv >= Definations.instance.getResOrderDef(s_targetName).condition.xplv )? 1:0;
               break;
            case "AddFriend":
                this.InitAccumulativeAddFriends();
                break ;
            case "Occupied":
                this.InitAccumulativeOccupied(true);
                break ;
            case "BeOccupied":
                this.InitAccumulativeBeOccupied(true);
                break ;
            case "Counterattack":
                this.InitAccumulativeCounterattck();
                break ;
            default :
               s_count = backupCount  ;
               break  ;
        }

    }

    private void InitAccumulativeOccupied(bool isPartial)
    {
        // Hitlist players whose statePvp is "occupy" each count as one current occupation.
        List<Player> list = SocialManager.instance.getHitlist();

        if ("AtTheSameTime" == s_remark)
        {
            // For "AtTheSameTime" goals only the number of occupations held right now matters, so
            // the count restarts from the requirement; if def is null the current count is kept.
            s_count =  (def != null)?  def.count: s_count; 
        }

        // A full recount always subtracts the current occupations, but a partial one does so only
        // for "AtTheSameTime" goals; for example a requirement of 3 with two "occupy" entries
        // leaves 1.
        if((isPartial&&"AtTheSameTime"==s_remark)||!isPartial )
        {
            foreach (Player p in list)
            {
                if ("occupy" == p.statePvp)
                    s_count--;
            }
        }
        
    }
    private void InitAccumulativeAddFriends()
    {
        s_count -= SocialManager.instance.getConfirmedFriends().Count;
    }

    private void InitAccumulativeInviteFriends()
    {
        s_count -= SocialManager.instance.getPendingFriends().Count;
    }

    private void InitAccumulativeBeOccupied(bool isPartial)
    {
        // Mirrors InitAccumulativeOccupied, but counts intruders whose statePvp is "occupied"; in
        // a partial recount of a goal without "AtTheSameTime", the count stays at the def.count
        // set by the caller.
        List<Player> list = SocialManager.instance.getIntruders();
        if ("AtTheSameTime" == s_remark)
        {
            s_count = def.count ;
        }
        if ((isPartial && "AtTheSameTime" == s_remark) || !isPartial)
        {
            foreach (Player p in list)
            {
                if ("occupied" == p.statePvp)
                    s_count--;
            }
        }
    }
    private void InitAccumulativeCounterattck()
    {
        List<Player> list = SocialManager.instance.getHitlist();

        // "AtTheSameTime" counts down from the requirement for each hitlist player in the
        // "occupied" state.
        if ("AtTheSameTime"==s_remark)
        {
            s_count = def.count ;
            foreach (Player p in SocialManager.instance.getHitlist())
            {
                if ("occupied" == p.statePvp)
                    s_count--;
            }
        }
        else if ("All" == s_remark)
        {
            s_count = 0;
            foreach (Player p in SocialManager.instance.getHitlist())
            {
                if ("occupied" == p.statePvp)
                    s_count++;
            }
        }
    }


    public void IncreasePopulation()
    {
        // The remainder is the requirement minus the current population; a population above the
        // goal gives a negative value, which still counts as finished.
        s_count = def.count -  Game.instance.myNation.s_basicInfo.CurrentPopulation;
    }

    public void CheckPve()
    {
        // The target name must be two integers joined by "-", otherwise int.Parse or the index
        // throws; for "2-5" the code looks up season 1 and decrements once when that season's done
        // value is at least 4.
        string[] arr = s_targetName.Split(new char[] { '-' });
        if (int.Parse(arr[1]) - 1 <= PveMap.instance.getSeasonByID(int.Parse(arr[0])-1).done)
            s_count--;
    }
    public void HarvestResource(string name, int count)
    {
        // Only a harvest whose name equals the target name reduces the count.
        if (s_targetName == name) s_count -= count;
    }
    public void Harvest(CommonOutputDef output)
    {
        // Picks the output field named by the target name; target names not listed here leave the
        // count unchanged.
        switch (s_targetName)
        {
            case "coin":
                s_count -= output.coin ;
                break ;
            case "res0":
                s_count -= output.res0 ;
                break ;
            case "res1":
                s_count -= output.res1 ;
                break ;
            case "res2":
                s_count -= output.res2 ;
                break ;
            case "res3":
                s_count -= output.res3 ;
                break ;
        }
    }
    public void Consume(CommonCostDef cost)
    {
      // Spending counts as progress too: the matching cost field is subtracted just like a
      // harvest.
      switch (s_targetName)
        {
            case "coin":
                s_count -= cost.coin ;
                break ;
            case "res0":
                s_count -= cost.res0 ;
                break ;
            case "res1":
                s_count -= cost.res1 ;
                break ;
            case "res2":
                s_count -= cost.res2 ;
                break ;
            case "res3":
                s_count -= cost.res3 ;
                break ;
        }
       
    }
    public void CreateBuilding(string bId)
    {
        CreateBuilding(bId,1);
    }
    public void CreateBuilding(string bId, int count)
    {
        // An exact id match always counts, and the level-agnostic comparison below runs only when
        // the ids differ.
        if (bId == s_targetName)
        {
            s_count -= count;
        }
        else if ("NoLevelRequired" == s_remark)
        {
            // Strips everything from the first underscore onward on both sides, so "RB5_2" and
            // "RB4_1" become "RB5" and "RB4".
            int underscaleIndex = bId.IndexOf("_");
            bId = underscaleIndex != -1 ? bId.Substring(0, underscaleIndex) : bId;

            string targetId = s_targetName.ToString();
            underscaleIndex = targetId.IndexOf("_");
            targetId = underscaleIndex != -1 ? targetId.Substring(0, underscaleIndex) : targetId;

            // Besides equal base ids, any RB building numbered above 3 satisfies an RB4 target;
            // for example "RB5" against "RB4" matches because 5 > 3 and the target number is 4.
            if (targetId == bId || (bId.StartsWith("RB") && (int.Parse(bId.Substring(2)) > 3) && targetId.StartsWith("RB") && (int.Parse(targetId.Substring(2))==4)))
            {
                s_count -= count;
            }
        }

        //limit count must lower than def's count
        s_count = def.count < s_count ? def.count : s_count;
    }
    public void AddFriend()
    {
        s_count--;
    }
    public void UnlockOrder()
    {
        // Each call subtracts 1 once the nation level reaches the order's xplv, and subtracts
        // nothing before that.
        s_count -= (Game.instance.myNation.s_basicInfo.lv >= Definations.instance.getResOrderDef(s_targetName).condition.xplv )? 1:0;
    }
    public bool CheckIsFinished()
    {
        return s_count <=0 ? true : false;
    }

    public void FinishByCash()
    {
        // Zeroing the count makes CheckIsFinished report the goal as done.
        s_count = 0;
    }
}
