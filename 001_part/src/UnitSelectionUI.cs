/*
 * Runs the unit picker shown before a battle. setFightUnits builds the candidate list for the
 * player's battle type, removes units already placed and adds one scroll cell per entry in list
 * order, so cell indexes match list indexes. Clicking a cell asks BattleManager to add one unit to
 * the session; on success the type is recorded in puttedUnit and unitsArr, fuLimit drops and the
 * cell count shrinks. placeBack does the reverse for a type id. Start sets isAssistUI to false
 * before resetting the limit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class UnitSelectionUI : MonoBehaviour{

	public BattleManager battleMgr;
	public ScrollScript scroll;
	public tk2dButton btnOk;
	
	[System.NonSerialized]
	public static UnitSelectionUI instance;
	
	public GameObject adviseText;
	
	protected List<FightUnit>    assistUnits = new List<FightUnit>();
	protected List<FightUnit>    myUnits  = new List<FightUnit>();
	public Hashtable puttedUnit = new Hashtable();
	/// <summary>
	/// onReset sets this to the battle limit minus one, e.g. 5 for a limit of 6. Clicks are
	/// accepted while it is 0 or more, so 6 picks fit before it reaches -1.
	/// </summary>
	public int fuLimit;
	private int totalCount;//当前选中的FU数量	
	private UnityScript.Lang.Array unitsArr = new UnityScript.Lang.Array();
	protected bool  isAssistUI;
	protected Global.BattleType _battleTypePlayer;
	public  bool isBlank = true;
	
	public bool done;
	
	/// <summary>
	/// Reads and writes the assist list or the own list, depending on isAssistUI at the moment of
	/// access.
	/// </summary>
	protected virtual List<FightUnit>  fightUnits{get{ return isAssistUI?assistUnits:myUnits;} set{ if(isAssistUI)assistUnits=value;else myUnits=value;}     }
	//----------------------------------------------------------  
	//-----------------------------------------------------------	
	public static UnitSelectionUI getInstance(){
		return instance;	
	}
	
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void Awake(){
		instance 		   = this;
 
	}	
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void onCellClickd(int index) {
		bool flag = true;
		FightUnitCell fc = (FightUnitCell)scroll.GetCellByIndex(index).GetComponent(typeof(FightUnitCell));
		// Clicks on an empty cell or with the limit used up are ignored.
		if (fc.count == 0||this.fuLimit<0) {
			return;
		}
		int trueCount=0;
		// trueCount is the cell's current count capped at FU_MAX_COUNT; it is stored as totalCount
		// and taken off the cell if the add succeeds.
		if (fc.getCurCount()>FightUnitCell.FU_MAX_COUNT) {
			trueCount=FightUnitCell.FU_MAX_COUNT;	
		}else {
			trueCount=fc.getCurCount();
		}
		totalCount = trueCount;
		isBlank=false;
		// Each successful click records one unit of the type in puttedUnit and unitsArr, while the
		// cell count drops by trueCount.
		if (battleMgr.addPlayerUnitToSession(new FightUnit((fightUnits[index] as FightUnit).s_typeID),null) == flag) {
			add_Hashtable(puttedUnit, (fightUnits[index] as FightUnit).s_typeID,1);
			unitsArr.push(fightUnits[index] as FightUnit);
			fuLimit--;
			fc.subFuCount(trueCount);
		    btnOk.setDisabled(false,true);
			TotrialCenter.instance.goToStep16();
		}
	}

	//----------------------------------------------------------  
	//-----------------------------------------------------------	
	public virtual int getTotalCount(){
		return totalCount;	
	}	
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void add_Hashtable(Hashtable table, string typeID, int count) {
		if (null != table[typeID]) {
			// An existing entry is floored and increased, e.g. 2 plus 1 stores 3; a missing entry
			// is stored with count as given.
			table[typeID] = Mathf.Floor((float)System.Convert.ToDouble(table[typeID])) + count;
		} else {
			table.Add(typeID, count);
		}
	}	
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void remove_Hashtable(Hashtable table, string typeID, int count) {
		// Missing entries stay absent; there is no lower bound, so a stored count can go below
		// zero.
		if (null != table[typeID]) {
			table[typeID] = Mathf.Floor((float)System.Convert.ToDouble(table[typeID])) - count;
		}
	}
	public virtual bool placeBack(string typeId, int count){
		int index = 0;
		// Walks the list in cell order to find the type, and index follows i so the matching cell
		// is the one updated.
		for(int i =0;i<fightUnits.Count;i++){
			FightUnit fu=fightUnits[i] as FightUnit;
			if(typeId==fu.s_typeID){
				FightUnitCell fc = (FightUnitCell)scroll.GetCellByIndex(index).GetComponent(typeof(FightUnitCell));
				fc.addFuCount(count);
				this.unitsArr.Remove(fu);
				this.fuLimit++;
				// Once fuLimit is back at its starting value nothing is placed, so OK is disabled
				// and isBlank is set.
				if(battleMgr.getBattleUnitLimit()-1==this.fuLimit){
					btnOk.setDisabled(true,true);
					this.isBlank=true;
				}else{
					this.isBlank=false;	
				}
				break;	
			}
			index++;
		}
		return false;	
	}
	//set get
	public virtual UnityScript.Lang.Array getUnitsArr(){
		return this.unitsArr;	
	}	
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void onReset(){	
		btnOk.setDisabled(true,true);
		scroll.Clear();
		
		// The minus one matches the check in placeBack that treats this value as "nothing placed".
		fuLimit = battleMgr.getBattleUnitLimit()-1;	
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------	
	public virtual void setFightUnits(Global.BattleType battleTypePlayer) {
		// NONE_BATTLE keeps the battle type stored earlier, so a later refresh reuses the last
		// one.
		if(Global.BattleType.NONE_BATTLE!=battleTypePlayer) this._battleTypePlayer=battleTypePlayer;
		initFightUnits(_battleTypePlayer);
		// A y scale of 1 shows the advice only when there are no candidates; 0 hides it.
		if (null != adviseText)
			adviseText.transform.localScale = new Vector3(1,(float)(this.fightUnits.Count!=0?0:1),1);
		
		foreach (FightUnit tmpfu in fightUnits) {	
			
			FightUnitCell fc = (FightUnitCell)scroll.AddCell().GetComponent(typeof(FightUnitCell));
			fc.init(tmpfu);
		}

		
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void initFightUnits(Global.BattleType battleTypePlayer) {
		this.fightUnits = new List<FightUnit>();
		FightUnit[] arrFU = Game.instance.myNation.getCandidateFUs(battleTypePlayer);
		for (int i = 0; i < arrFU.Length; i++) {
			Add(fightUnits, arrFU[i].s_typeID, arrFU[i].count);
		}
	
		// Placed counts come off the candidate totals; Sub leaves an entry unchanged when the
		// placed count is larger than what is left.
		foreach (string key in puttedUnit.Keys) {
			int count = (int)Mathf.Floor((float)System.Convert.ToDouble(puttedUnit[key]));
			Sub(fightUnits, key, count);
		}
		
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void Start() {
		initIsAssistUI();
		scroll.OnClickEvent = new BooCallable(onCellClickd);
		onReset();
		scaleCollider();
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void initIsAssistUI() {
		isAssistUI = false;

		Log.Debug("isAssistUI = false");
	}
	//-----------------------------------------------------------  
	//-----------------------------------------------------------
	public virtual void Update() {
		scaleCollider();
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	private void scaleCollider() {
		if (done == true) return;
		if (this.gameObject.GetComponent<Collider>() == null) return;
		BoxCollider bc = (BoxCollider)this.gameObject.GetComponent("BoxCollider");
		if (bc.size == Vector3.zero) return;
		
		// orthographicSize * 2 / Screen.height gives world units per pixel, and times Screen.width
		// the visible width; width / 1024 scales the collider's x size. done makes this run once,
		// so Update calls after that return at once.
		float worldScreenHeight = Camera.main.orthographicSize * 2 / Screen.height;
		float width = Screen.width * worldScreenHeight;
		float scaleX = width / 1024; 
		bc.size = new Vector3(bc.size.x * scaleX ,bc.size.y,0);
		done = true;
	}

	//----------------------------------------------------------  
	//-----------------------------------------------------------	
	protected virtual bool Sub(List<FightUnit> list, string typeID, int count) {
		int index = GetIndex(list, typeID);
		// Fails without changing anything when the type is absent, already at 0, or count is more
		// than what is left.
		if (-1 != index && list[index].count > 0 && count <= list[index].count) {
			list[index].count = list[index].count - count;
			return true;
		} else {
			return false;
		}
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	protected virtual bool Add(List<FightUnit> list, string typeID, int count) {
		int index = GetIndex(list, typeID);
		// Adds to an existing entry, otherwise appends a new FightUnit; it returns true in both
		// cases.
		if (-1 != index) {
			list[index].count = list[index].count + count;
		} else {
			FightUnit fu = new FightUnit(typeID);
			fu.count = count;
			list.Add(fu);
		}
		return true;
	}
	//----------------------------------------------------------  
	//-----------------------------------------------------------
	protected virtual int GetIndex(List<FightUnit> list, string typeID) {
		for (int i = 0; i < list.Count; i++) {
			if (typeID == list[i].s_typeID) {
				return i;
			}
		}
		return -1;
	}//---------------------------------------------------------------------	
}
