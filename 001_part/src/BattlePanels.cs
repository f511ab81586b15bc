/*
 * Defines the chain of bottom panels shown during battle setup and fighting, all derived from
 * BattleBottomBoard. Each panel knows its next and previous panel objects. OK hides the current
 * panel, tells BattleManager the next panel's name and slides that panel in. Cancel walks back the
 * same way, or leaves for the Home scene when there is no previous panel. The assist and lineup
 * panels compare own total HP with enemy total HP and ask for confirmation before fighting a much
 * stronger side. The scene panel picks land, sea or sky battle. The fighting panel shows energy
 * and sells energy for cash.
 */
using UnityEngine;
using System.Collections;

public class BattleAssistPanel : BattleBottomBoard {
	
	public FightingUnitInfoBoard attachBoard;
	public GameObject btnBack;
	public GameObject _btnBack;
	private bool isFight = false;
	public override void onOkBtnClicked() {
		mgr.clearLandMarks();
		
		float myInitHp = mgr.getSelfUnitsTotalHp();
		float enemyInitHp = mgr.getEnemyUnitsTotalHp();
		// With both totals zero the ratio is NaN; the negated comparison below then lets the fight
		// proceed without a warning, as it also does for a positive ratio over 0.6.
		float percent = myInitHp / enemyInitHp;
		if( !(percent <= 0.6f) ) {
			if(TotrialCenter.instance.isCanReady()) {
				mgr.onSubmitUnit();
			}
			attachBoard.show();
			iTween.MoveTo(_btnBack,new Hashtable{{"x",1200},{"time",0.5f}});
			
			base.onOkBtnClicked();
		} else {
			// Confirmation goes through a dialog that calls back onFight by name with the pressed
			// button.
			CommonDlg.Show(Localization.instance.Get("warning") + "!", Localization.instance.Get("battle_warning"), null, ButtonType.OK_CANCEL, this, "onFight");
		}
	}
	/// <summary>
	/// Repeats the proceed path of onOkBtnClicked once the player confirms with OK; cancel leaves
	/// the panel as it was.
	/// </summary>
	public void onFight(ButtonType msg) {
		if(msg == ButtonType.OK) {
			if(TotrialCenter.instance.isCanReady()) {
				mgr.onSubmitUnit();
			}
			attachBoard.show();
			iTween.MoveTo(_btnBack,new Hashtable{{"x",1200},{"time",0.5f}});
			
			base.onOkBtnClicked();
		}
		
	}
	
	public override void Start (){}
}




/// <summary>
/// Base panel: subclasses override the button handlers and reuse show, hide and the next/previous
/// navigation. Start puts the object on the bottom-panel Z layer.
/// </summary>
public class BattleBottomBoard : MonoBehaviour {
	
	public GameObject nextPanel;
	public GameObject previousPanel;
	public BattleManager mgr;
	
	public virtual void Start () { Global.InitZLayer(this.gameObject, Global.ZLayerType.BottomPanel); }
	
	/// <summary>
	/// Moving forward also advances the tutorial to its step 17. The last panel, which has no next
	/// panel, only reports the fight event.
	/// </summary>
	public virtual void onOkBtnClicked() {
		if (null != nextPanel) {
			hide();
			// BattleManager is told by panel name, so the panel GameObject names must match what
			// it expects.
			mgr.changeSelectionPanel(nextPanel.name);
			BattleBottomBoard bb = (BattleBottomBoard)nextPanel.GetComponent("BattleBottomBoard");
			bb.show();
			TotrialCenter.instance.goToStep17();
		}
		else {
			AnalyticsReporter.reportEvent("Battle_Button_Fight");
		}
	}
	
	public virtual void onCancelBtnClicked() {
		if (null != previousPanel) {
			AnalyticsReporter.reportEvent("Battle_Button_Back");
			hide();
			if (null != previousPanel) {
				mgr.zoomToNormal();
				mgr.changeSelectionPanel(previousPanel.name);
				BattleBottomBoard bb = (BattleBottomBoard)previousPanel.GetComponent("BattleBottomBoard");
				bb.show();
			}
		}
		else {
			// The first panel has no previous panel, so cancelling there exits the battle.
			onBackBtnClicked();
		}
	}
	public virtual void onBackBtnClicked(){
		AnalyticsReporter.reportEvent("Battle_Button_Canel");
		// When leaving from someone else's nation, the home context is set to visit that nation's
		// owner so Home reopens it rather than the player's own base.
		if(!Game.instance.atHome()){
			Game.instance.homeSceneContext = new HomeSceneContext();
			Game.instance.homeSceneContext.purpose = HomeSceneContext.PURPOSE.GENERAL_VISIT;
			Game.instance.homeSceneContext.playerToVisit = Game.instance.currentNation.s_owner;
		}
    	LoadingManager.LoadLevel("Home");
	}
	public virtual void onSurrenderBtnClicked() {}
	
	public virtual void onHelpBtnClicked() {
		GameObject obj = (GameObject)Resources.Load("gslPrefab/RestraintHelpDlg");
		GameObject.Instantiate(obj);
	}
	
	public virtual void onSkillHelpBtnClicked()
	{
		GameObject obj = (GameObject)Resources.Load("gslPrefab/SkillHelpDlg");
		GameObject.Instantiate(obj);
	}
	
	public virtual void show()
	{
		// Panels slide to y 70 to appear and to y -300 to hide, each over half a second at x 512.
		iTween.MoveTo(gameObject, new Hashtable{{"x",512},{"y",70},{"time",0.5f}});
	}
	
	public virtual  void hide()
	{
		iTween.MoveTo(gameObject, new Hashtable{{"x",512},{"y",-300},{"time",0.5f}});
	}
	
	public virtual void destroy(){
		GameObject.DestroyObject(gameObject);
	}
	
	public void Main () {
	}
}




/// <summary>
/// Fighting-phase panel that shows current and maximum energy, a refill countdown and the skill
/// panels, and handles buying energy with cash.
/// </summary>
public class BattleFightingPanel : BattleBottomBoard {

    public int data;
    public SpriteText txtCurEnergy;
    public SpriteText txtMaxEnergy;
    public GameObject buttonsBoard;
    public SkillPanel attackSkillPanel;
    public SkillPanel defendSkillPanel;
    public SkillPanel skillPanel;
    public tk2dButton skillBtn;
    public tk2dButton defendSkillBtn;
    private bool isPower = false;
    private int xp = 0;
    private int addEnergy = 0;
    private int needCash = 0;
    public SpriteText timer;
    
    [System.NonSerialized]
    public static int powerData = 100;
    
    
    
    public override void onSurrenderBtnClicked() {
    }
    
    public override void Start()
    {
        if (null == Game.instance.myNation) return;
        
        // Compares against the maximum energy to decide whether to show the refill timer at all.
        if (Game.instance.myNation.s_basicInfo.Energy != Definations.instance.getMaxEnergyByXP(xp))
        {
            timer.gameObject.SetActiveRecursively(true);
            timer.Text = Game.instance.myNation.s_basicInfo.getEnergyLeftTime();
        }
        else
        {
            timer.gameObject.SetActiveRecursively(false);
        }
        txtCurEnergy.Text = Game.instance.myNation.s_basicInfo.Energy.ToString();
        
        xp = Game.instance.myNation.s_basicInfo.s_xp;
        txtMaxEnergy.Text = Definations.instance.getMaxEnergyByXP(xp).ToString();
        txtCurEnergy.Text = Game.instance.myNation.s_basicInfo.Energy.ToString();
    }
    
    
    public virtual void onEnergyBtn()
    {
        // The price is the missing energy divided by 5, rounded up: 12 missing gives 2 remainder
        // 2, so 3 cash; 10 missing gives exactly 2.
        addEnergy =  Definations.instance.getMaxEnergyByXP(xp) - Game.instance.myNation.s_basicInfo.Energy;
        needCash = (addEnergy % 5) != 0 ? (addEnergy / 5) + 1 : addEnergy / 5;
        if (needCash == 0)
        {
            CommonDlg.Show(Localization.instance.Get("OOPS") + "!", Localization.instance.Get("already_full_energy"), null, ButtonType.OK, this, "onFullEnergy");
        }
        else if (Game.instance.myNation.s_basicInfo.s_cash >= needCash && needCash != 0)
        {
            CommonDlg.Show(Localization.instance.Get("buy_energy"), string.Format(Localization.instance.Get("want_to_buy_energy"), addEnergy, needCash), null, ButtonType.OK_CANCEL, this, "onBuyEnergy");
        }
        else if (Game.instance.myNation.s_basicInfo.s_cash < needCash && Game.instance.myNation.s_basicInfo.s_cash > 0)
        {
            CommonDlg.Show(Localization.instance.Get("buy_energy"), string.Format(Localization.instance.Get("want_to_buy_energy"), Game.instance.myNation.s_basicInfo.s_cash * 5, Game.instance.myNation.s_basicInfo.s_cash), null, ButtonType.OK_CANCEL, this, "onBuyPartEnergy");
        }
        else if (Game.instance.myNation.s_basicInfo.s_cash == 0)
        {
            // With no cash at all, the player is offered a purchase that calls back onBuyCash.
            CommonDlg.ShowNotEnoughCarrots(this, "onBuyCash", null,"energy_buy_failed_nocarrots");
        }
        Log.Debug("PELROTO DEBUG ++++++Game.instance.myNation.s_basicInfo.Energy ===== " + Game.instance.myNation.s_basicInfo.Energy);
    }

    public virtual void onAttackSkillBtn() {
        attackSkillPanel.show();
        defendSkillPanel.hide();
    }
    
    public virtual void onDefendSkilllBtn() {
        defendSkillPanel.show();
        attackSkillPanel.hide();
    }
    
    public virtual void setSkillBtnEnable(bool enable)
    {
        skillPanel.setAllBtnEnable(enable);
    }

    public virtual void FixedUpdate()
    {
        if (null == Game.instance.myNation) return;
        // The timer is hidden whenever the remaining time text reads "0m0s", and otherwise
        // refreshed every fixed step.
        if ( Game.instance.myNation.s_basicInfo.getEnergyLeftTime() == "0m0s")
        {
            timer.gameObject.SetActiveRecursively(false);
        }
        else
        {
            timer.gameObject.SetActiveRecursively(true);
            timer.Text = Game.instance.myNation.s_basicInfo.getEnergyLeftTime();
        }
        txtCurEnergy.Text = Game.instance.myNation.s_basicInfo.Energy.ToString();
    }

    public virtual void onFullEnergy(ButtonType msg)
    {
    }

    public virtual void onBuyEnergy(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            // A full purchase sets energy straight to the maximum for the stored xp and deducts
            // the rounded-up price computed in onEnergyBtn.
            Game.instance.myNation.s_basicInfo.Energy = Definations.instance.getMaxEnergyByXP(xp);
            Game.instance.myNation.s_basicInfo.s_cash = Game.instance.myNation.s_basicInfo.s_cash - needCash;
            
            AnalyticsReporter.reportPurchase("energy", "cash", needCash);
        }
    }

    public virtual void onBuyPartEnergy(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            // Spends all remaining cash: 2 cash adds 10 energy and leaves 0 cash.
            Game.instance.myNation.s_basicInfo.Energy = Game.instance.myNation.s_basicInfo.Energy + Game.instance.myNation.s_basicInfo.s_cash * 5;
            Game.instance.myNation.s_basicInfo.s_cash = 0;
        }
    }
	
    public virtual void onBuyCash(ButtonType msg)
    {
        if (ButtonType.OK == msg)
        {
            // Spawns a top bar at z 0 next to the purchase dialog; the dialog's back button
            // triggers onBuyCashDlgCallBack, which finds and destroys that bar by its clone name.
            GameObject obj = (GameObject)Resources.Load("TopBar");
            GameObject tp = (GameObject)GameObject.Instantiate(obj);  
            int z = 0;
            tp.transform.position = new Vector3(tp.transform.position.x, tp.transform.position.y, z);
            GameObject dlgObj = (GameObject)Resources.Load("SuperCarrotsDlg");
            SuperCarrotsDlg superCarrotsDlg = (SuperCarrotsDlg)GameObject.Instantiate(dlgObj).GetComponent("SuperCarrotsDlg");
            superCarrotsDlg.backBtn.ButtonPressedEvent+=delegate { onBuyCashDlgCallBack(); };
        }
    }

	public virtual void onBuyCashDlgCallBack()
    {
        GameObject tp = GameObject.Find("TopBar(Clone)");
        if (tp != null)
            Destroy(tp);
    }

    public void Main () {
    	
    }
}



/// <summary>
/// Lineup step of the battle setup; when confirmed it also points the back button at
/// BattleManager's Surrender handler for the fight.
/// </summary>
public class BattleLineupPanel : BattleBottomBoard {
	
	public tk2dButton btnCancel;
	public FightingUnitInfoBoard attachBoard;
	public GameObject btnBack;
	public tk2dButton _btnBack;

	public override void Start () {
		// In a pirate challenge whose map is fixed, cancel is disabled because the battle type
		// cannot be changed.
		if( Game.instance.attackContext.purpose == AttackContext.PURPOSE.CHALLENGE_PIRATE && string.Empty!= Game.instance.attackContext.cpDef.myMap) {
			btnCancel.setDisabled(true,true);
		}

	}
	
	public override void onOkBtnClicked() {
		mgr.clearLandMarks();
		
		float percentHp = mgr.getSelfUnitsTotalHp() / mgr.getEnemyUnitsTotalHp();
		// The weak-side warning appears only once the tutorial is finished, so tutorial battles go
		// straight through.
		if( !(percentHp > 0.6f) && TotrialCenter.instance.isFinished()) {
			CommonDlg.Show(Localization.instance.Get("warning") + "!", Localization.instance.Get("battle_warning"), null, ButtonType.OK_CANCEL, this, "onFight");
		} else {
			if(TotrialCenter.instance.isCanReady()) {
				mgr.onSubmitUnit();
			}
			attachBoard.show();
			// From here the back button no longer navigates panels; pressing it sends the
			// "Surrender" message to the battle manager object.
			_btnBack.targetObject = mgr.gameObject;
			_btnBack.messageName = "Surrender";
			base.onOkBtnClicked();
		}
		
		
	}
	public void onFight(ButtonType msg) {
		if(msg == ButtonType.OK) {
			if(TotrialCenter.instance.isCanReady()) {
				mgr.onSubmitUnit();
			}
			attachBoard.show();
			_btnBack.targetObject = mgr.gameObject;
			_btnBack.messageName = "Surrender";
			base.onOkBtnClicked();
		}
		
	}
 }




/// <summary>
/// First setup panel: chooses land, sea or sky battle and shows how many candidate units the nation
/// has for each.
/// </summary>
public class BattleScenePanel : BattleBottomBoard {
	
	public BattleManager battleManager;
	public tk2dButton airBtn;
	public tk2dButton seeBtn;
	public tk2dButton landBtn;
	public tk2dButton currentBtn;
	
	public SpriteText txtCountLand;
	public SpriteText txtCountSky;
	public SpriteText txtCountSea;
	
	public override void onSurrenderBtnClicked() {
	}
	
	public override void Start () {
		initFightUnitsCount();
		
		// A pirate challenge with a set map picks the battle type from the map name and confirms
		// at once, skipping the choice. The "LAND" map goes through onResetSession, as the land
		// button does.
		if( Game.instance.attackContext.purpose == AttackContext.PURPOSE.CHALLENGE_PIRATE && string.Empty!= Game.instance.attackContext.cpDef.myMap) {
			
			string map = Game.instance.attackContext.cpDef.myMap;
			if(map == "SEA" || map == "DEADSEA" || map == "BLOODSEA" || map == "BEACH"){
				battleManager.onStartSeaBattle();
			} else if(map == "LAND") {
				battleManager.onResetSession();
			} else if( map == "AIR" || map == "SUNSET"){
				battleManager.onStartSkyBattle();
			} else if(map == "LAVA" || map == "DESERT" || map == "MAGICCITY" || map == "MACHINECITY" || map == "GRAVE"){
				battleManager.onStartLandBattle();
			}
			onOkBtnClicked();
		} else {
			// Otherwise the land button starts selected and a fresh land session is set up.
			onButtonClick(landBtn);
			battleManager.onResetSession();
		}
	}
	
	public virtual void onStartSeaBattle(tk2dButton button) {
		// Pressing the already selected type acts as confirmation; pressing another type switches
		// the selection and the battle setup.
		if( currentBtn == button )onOkBtnClicked();
		else{
			onButtonClick(button);
			battleManager.onStartSeaBattle();
		}
	}
	
	public virtual 	void onStartSkyBattle(tk2dButton button) {
		if( currentBtn == button )onOkBtnClicked();
		else{
			onButtonClick(button);
			battleManager.onStartSkyBattle();
		}
	}
	
	public virtual void onResetSession(tk2dButton button) {
		if( currentBtn == button )onOkBtnClicked();
		else{
			onButtonClick(button);
			battleManager.onResetSession();
		}
	}
	
	public virtual void changeSprite(GameObject obj) {
		for (int i = 0; i < obj.transform.childCount; i++) {
			tk2dSprite spr = (tk2dSprite)obj.transform.GetChild(i).gameObject.GetComponent("tk2dSprite");
			
			// Child sprites are switched to the variant whose name has "grey" replaced by
			// "yellow", based on the child object's name.
			spr.spriteId = spr.GetSpriteIdByName(spr.gameObject.name.Replace("grey","yellow"));;
		}
	}
	
	/// <summary>
	/// The previous button is dereferenced first, so currentBtn must already be assigned before any
	/// call.
	/// </summary>
	public virtual void onButtonClick(tk2dButton button){
		changeSprite(currentBtn, false);
		currentBtn.ToggleSwitch = false;
		currentBtn.setDisabled(false);
		
		currentBtn = button;
		currentBtn.ToggleSwitch = true;
		changeSprite(button, true);
	}
	
	public virtual void changeSprite(tk2dButton button, bool value){
		ButtonSelectedEffect bse = (ButtonSelectedEffect)button.gameObject.GetComponent("ButtonSelectedEffect");
		bse.selectedSwitch(value);
	}
	
	public virtual  void initFightUnitsCount(){
		// Each total adds up the count field of every candidate unit of that type, not the number
		// of unit entries.
		FightUnit[] landUnits = Game.instance.myNation.getCandidateFUs(Global.BattleType.LAND);
		int landCount = 0;
		for(int i = 0; i < landUnits.Length; i++) {
			landCount += landUnits[i].count;
		}
		
		FightUnit[] skyUnits = Game.instance.myNation.getCandidateFUs(Global.BattleType.SKY);
		int skyCount = 0;
		for(int i = 0; i < skyUnits.Length; i++) {
			skyCount += skyUnits[i].count;
		}
		
		
		FightUnit[] seaUnits = Game.instance.myNation.getCandidateFUs(Global.BattleType.SEA);
		int seaCount = 0;
		for(int i = 0; i < seaUnits.Length; i++) {
			seaCount += seaUnits[i].count;
		}
		
		txtCountLand.Text = "" + landCount;
		txtCountSky.Text = "" + skyCount;
		txtCountSea.Text = "" + seaCount;
	}
}



public class BattleSubpanel : BattleBottomBoard {
    public override void onSurrenderBtnClicked() {
    }
}
