/*
 * Shows the end-of-battle dialog and applies the battle's outcome to the player's nation,
 * missions, server and analytics. A caller first passes the result to setData, which records the
 * outcome for each attack purpose, and then calls show, which builds the victory or defeat layout
 * and one cell per unit type used in the battle. While the dialog is open, the player can pay cash
 * to revive one unit type or all fallen units; both paths remove entries from the result's
 * killed-unit list. onOkBtn then deletes the units still listed as killed, saves, and moves on to
 * a level-up dialog, a reward dialog or the Home scene.
 */
using UnityEngine;

[System.Serializable]
public class BattleEndDlg : UnityEngine.MonoBehaviour
{
	public SpriteText restoreAllCashText;
	public SpriteText savingText;
	public tk2dSprite woodArrowSprite;
	public tk2dButton restoreAllBtn;
	public tk2dSprite buyingTipsSprite;
	public tk2dSprite cryingRabbitSprite;
	public tk2dSprite whiteFlag;
	public tk2dSprite redFlag;
	public GameObject starsBatcher;
	public tk2dButton okBtn;
	public SpriteText greetingText;
	public tk2dSprite resultSprite;
	public GameObject cellContainer;
	public GameObject haveLoss;
	public GameObject noLoss;
	public tk2dSprite selfAvatar;
	public tk2dSprite enemyAvatar;
	public tk2dSprite pveBossAvatar;
	public SpriteText textCount;
	public SpriteText textLoss;
	public AttackContext ac;
	/// <summary>
	/// Battle result given to setData; every later method reads its isWin flag and KIAUnits list,
	/// so setData must run before show or any button handler.
	/// </summary>
	private BattleResult br;
	/// <summary>
	/// Cash charged by the most recent revive; onOkBtn reports this figure as a purchase.
	/// </summary>
	private int reviveCash;
	/// <summary>
	/// Discounted total for reviving every unit still in KIAUnits, recomputed by getReviveAllCash.
	/// </summary>
	private int reviveAllCash;
	private float discountFactor;
	private bool isFirstBattle;
	/// <summary>
	/// Cell whose revive button was pressed; onReviveUnit stores it and onReviveOneCallBack reads
	/// it after the confirm dialog returns.
	/// </summary>
	private KIAUnitCell curKIACell;
	private UnityScript.Lang.Array kiaUnits;

	public BattleEndDlg()
	{
	}

	public virtual void  Start ()
	{
		// Puts the dialog on the top-most Z layer so it draws above the battle scene.
		Global.InitZLayer(gameObject, Global.ZLayerType.TOP_MOST);
		Global.testBattle = false;
	}

	public virtual void  Update ()
	{
	}

	public virtual void  setData (BattleResult br)
	{
		bool debugtest2 = true;
		this.br = br;
		this.ac = Game.instance.attackContext;
		// Reports the battle before any state changes, tagged with the attack purpose and the
		// outcome.
		AnalyticsReporter.reportEvent("BATTLE", "purpose", this.ac.purpose.ToString(), "result", br.isWin.ToString());
		//set self avatar
		selfAvatar.spriteId = selfAvatar.GetSpriteIdByName("avatar_" + Game.instance.myNation.s_owner.Avatar);
		
		// A PVE boss fight shows the boss icon in place of the enemy player's avatar; otherwise
		// the boss avatar is hidden.
		if (ac.purpose == AttackContext.PURPOSE.PVE_BOSS) {
			enemyAvatar.active = false;	
			pveBossAvatar.spriteId = pveBossAvatar.GetSpriteIdByName(this.ac.pveBossIcon);
		}else {
			enemyAvatar.spriteId = enemyAvatar.GetSpriteIdByName("avatar_" + ac.enemy.Avatar);
			pveBossAvatar.active = false;		
		}
		
		// debugtest2 is always true, so this branch runs exactly when the battle was won.
		if (br.isWin == debugtest2) {
			br.submitFriendBonus();
			ac.isWin = br.isWin;
			switch (ac.purpose) {
				case AttackContext.PURPOSE.RAID:
					// A won raid marks the enemy as occupied before the occupy request goes to the
					// server.
					ac.enemy.statePvp = "occupy";
					HTTPHelper.instance.submitOccupy(ac);
					if (!ac.isAttackLandOwner) {
						MissionManager.getInstance().Process("OccupiedThirdParty");
					}
					
					MissionManager.getInstance().Process("Occupied");	
					AnalyticsReporter.reportEvent("PVP", "purpose", (string) (string.Empty + this.ac.purpose), "isWin", br.isWin.ToString());
					
					break;
				
				case AttackContext.PURPOSE.REVENGE:
					HTTPHelper.instance.submitRevenge(ac);
					MissionManager.getInstance().Process("DefeatEnemy");
					AnalyticsReporter.reportEvent("PVP", "purpose", (string) (string.Empty + this.ac.purpose), "isWin", br.isWin.ToString());
					break;
					
				case AttackContext.PURPOSE.RECAPTURE:
					HTTPHelper.instance.submitRecapture(ac);
					MissionManager.getInstance().Process("Counterattack");
					MissionManager.getInstance().Process("BeOccupied", string.Empty, -1);
					AnalyticsReporter.reportEvent("PVP", "purpose", (string) (string.Empty + this.ac.purpose), "isWin", br.isWin.ToString());
					break;
				
				case AttackContext.PURPOSE.PVE_BOSS:
					// isFirstBattle is read before finishEp runs, so it reflects the episode's
					// state before this win is recorded; showBattleRewardDlg later uses it to
					// choose between full and halved PVE rewards.
					isFirstBattle = Game.instance.myNation.s_pveMap.isFirstBattle(ac.se.se, ac.ep);
					Game.instance.myNation.s_pveMap.finishEp(ac.se.se, ac.ep);	
					if (debugtest2 == isFirstBattle) {
						Game.instance.myNation.s_owner.campainProgress++;
						AnalyticsReporter.reportEvent("PVE_FIRST", "se_ep", string.Empty + ac.se.se + "_" + ac.ep, "isWin", br.isWin.ToString());
						
					}else{
						AnalyticsReporter.reportEvent("PVE_REPEAT", "se_ep", string.Empty + ac.se.se + "_" + ac.ep, "isWin", br.isWin.ToString());
					}

					// The mission key uses one-based numbers: se 0 with done 2 gives "1-3".
					MissionManager.getInstance().Process("Pve", (string) ((ac.se.se + 1) + "-" + (ac.se.done + 1)));		
					break;	
					
				case AttackContext.PURPOSE.DAILY_BATTLE:
					// The daily event is reported with the win count from before this battle,
					// because the counter is incremented on the next line.
					AnalyticsReporter.reportEvent("PVP_Daily", "Today", string.Empty + Game.instance.myNation.s_owner.pvpBatlesWon, "isWin", br.isWin.ToString());
					Game.instance.myNation.s_owner.pvpBatlesWon++;					
					LocalData.instance.pvpWinCount++;
					MissionManager.getInstance().Process("Pvp");
					// Saves the INFO section so the new daily win count persists.
					Game.instance.save(true, "INFO", false);
					break;

				default:
					break;
			}
		} else {
				// A loss changes no game state and only reports analytics for each purpose.
				switch (ac.purpose) {
					case AttackContext.PURPOSE.RAID:
						AnalyticsReporter.reportEvent("PVP", "purpose", (string) (string.Empty + this.ac.purpose), "isWin", br.isWin.ToString());
						break;
					case AttackContext.PURPOSE.REVENGE:
						AnalyticsReporter.reportEvent("PVP", "purpose", (string) (string.Empty + this.ac.purpose), "isWin", br.isWin.ToString());
						break;
					case  AttackContext.PURPOSE.RECAPTURE:
						AnalyticsReporter.reportEvent("PVP", "purpose", (string) (string.Empty + this.ac.purpose), "isWin", br.isWin.ToString());
						break;
					case	AttackContext.PURPOSE.PVE_BOSS:
						// isFirstBattle is set only in the win branch, so here it keeps whatever
						// value the field already holds.
						if (debugtest2 == isFirstBattle) {
							AnalyticsReporter.reportEvent("PVE_FIRST", "se_ep", string.Empty + ac.se.se + "_" + ac.ep, "isWin", br.isWin.ToString());
						} else {
							AnalyticsReporter.reportEvent("PVE_REPEAT", "se_ep", string.Empty + ac.se.se + "_" + ac.ep, "isWin", br.isWin.ToString());
						}
						break;
					case	AttackContext.PURPOSE.DAILY_BATTLE:
						AnalyticsReporter.reportEvent("PVP_Daily", "Today", string.Empty + Game.instance.myNation.s_owner.pvpBatlesWon, "isWin", br.isWin.ToString());
						break;
					default:
						break;
				}
		}

		// Daily battles use up one of today's attempts whether won or lost, and the local counters
		// are saved immediately.
		if (ac.purpose == AttackContext.PURPOSE.DAILY_BATTLE) {
			LocalData.instance.todayPvpCount++;
			LocalData.instance.todayLeftCount--;
			LocalData.instance.save();
		}
	}
	
	/// <summary>
	/// Returns a new bonus with every field halved by integer division, which rounds down: a coin
	/// value of 7 becomes 3. The bonus passed in is not modified. This version is used for repeat
	/// PVE wins.
	/// </summary>
	public virtual BattleBonusDef resetPveBonus (BattleBonusDef bonus)
	{
		BattleBonusDef pvebonus = new BattleBonusDef();
		pvebonus.coin = bonus.coin/2;
		pvebonus.res0 = bonus.res0/2;
		pvebonus.res1 = bonus.res1/2;
		pvebonus.res2 = bonus.res2/2;
		pvebonus.res3 = bonus.res3/2;
		pvebonus.xp = bonus.xp/2;

		return pvebonus;
	}
	
	public virtual void  showSucceededUI ()
	{	
		// Stops the battle music by looking up the scene object with this name, so that object
		// must exist when a win is shown.
		AudioSource warBgm = (AudioSource) GameObject.Find("battle_bg_music").GetComponent(typeof(AudioSource));
		warBgm.Stop();
		SoundManager.getInstance().playEffect(SoundManager.Effects.BATTLE_VICTORY);
		// The greeting text depends on whether any of the player's units were killed.
		if (br.KIAUnits.length > 0) {
			greetingText.Text = Localization.instance.Get("victory_loss_units");
		} else {
			greetingText.Text = Localization.instance.Get("victory_non_loss_units");
		}
				
		resultSprite.spriteId = resultSprite.GetSpriteIdByName(Localization.instance.Get("spVictory"));
		// On a win the white flag is hidden and the red flag stays; showFailedUI does the opposite
		// and also hides the stars.
		whiteFlag.gameObject.SetActiveRecursively(false);

		showCommonUI();
		movingAnimation();
	}
	
	public virtual void  showFailedUI ()
	{	
		SoundManager.getInstance().playEffect(SoundManager.Effects.BATTLE_DEFEAT);
		greetingText.Text = Localization.instance.Get("defeat_desc");
		resultSprite.spriteId = resultSprite.GetSpriteIdByName(Localization.instance.Get("spDefeat"));
		redFlag.gameObject.SetActiveRecursively(false);
		starsBatcher.SetActiveRecursively(false);

		showCommonUI();
		movingAnimationSecond();
	}
	
	/// <summary>
	/// Sets up the revive-all section shown when units were lost: the discounted total for all lost
	/// units, the OK button moved to y 45, and the stars hidden.
	/// </summary>
	public virtual void  endWithLossUI ()
	{
		reviveAllCash = getReviveAllCash();
		restoreAllCashText.Text = reviveAllCash.ToString();
		int y = 45;
		okBtn.gameObject.transform.localPosition = new UnityEngine.Vector3(okBtn.gameObject.transform.localPosition.x, y, okBtn.gameObject.transform.localPosition.z);
		starsBatcher.SetActiveRecursively(false);
	}
	
		public virtual void  showCommonUI ()
	{
		// Loss is total units minus units still alive. For example, max 10 and cur 7 display
		// "3/10"; when the loss is zero or negative, both texts are hidden.
		int max = BattleManager.findInstance().getAllCount();
		int cur = BattleManager.findInstance().getCurUnitsCount();
		int loss = max - cur;
		if (loss <= 0) {
			textCount.gameObject.SetActiveRecursively(false);
			textLoss.gameObject.SetActiveRecursively(false);			
		} else {
			textCount.gameObject.SetActiveRecursively(true);
			textLoss.gameObject.SetActiveRecursively(true);
			textCount.Text = string.Empty + loss + "/" + max;			
		}
		
		// When the result lists killed units, the revive-all price is computed before the loss
		// section is shown.
		if (br.KIAUnits.length > 0) {			
			endWithLossUI();
			haveLoss.SetActiveRecursively(true);
		} else {
			haveLoss.SetActiveRecursively(false);			
		}
		placeCellInContainer();
	}
	
	public virtual void  placeCellInContainer ()
	{
		// Builds one cell per unit type from getDifTypeUnits and counts how many killed entries
		// share that type ID, which sets the cell's loss number.
		kiaUnits = br.KIAUnits;
		UnityScript.Lang.Array curUnits = BattleManager.findInstance().getDifTypeUnits();
		
		int count = curUnits.length;
		float startPos = 0.000000f;
		// Cells are 188 units apart and centred on x 0: with three types startPos begins at -188,
		// giving x positions -188, 0 and 188. When there are no types, no cells are created.
		startPos -= 94 * (count - 1);
		GameObject kiaCell = (GameObject) Resources.Load("PLayedUnitCell");
		
		for (int i = 0; i < curUnits.length; i++) {
			GameObject go = UnityEngine.Object.Instantiate(kiaCell) as GameObject;
			KIAUnitCell cell = go.GetComponent("KIAUnitCell") as KIAUnitCell;
			FightUnit fu = curUnits[i] as FightUnit;
			for (int j = 0; j < br.KIAUnits.length; j++) {
				FightUnit f = br.KIAUnits[j] as FightUnit;
				if (fu.s_typeID == f.s_typeID) {
					cell.lossCount++;
				}
			}
			
			// Cells with losses get the dead state and a revive button wired to onReviveUnit.
			if (cell.lossCount == 0) {
				cell.setData(fu, false, new BooCallable(onReviveUnit));
			} else if (cell.lossCount > 0) {
				cell.setData(fu, true, new BooCallable(onReviveUnit));
			}

			// The exploit shown for PVE boss fights is the campaign difficulty factor times ten;
			// other fights use the global constant. onOkBtn applies the same values.
			if (ac.purpose == AttackContext.PURPOSE.PVE_BOSS) {
				cell.showCell(br.isWin, ac.cpDef.difficulty_factor * 10);
			} else {
				cell.showCell(br.isWin, Global.EXPLOIT);
			}
			
			go.transform.parent = cellContainer.transform;			
			UnityEngine.Vector3 cellPos = go.transform.localPosition;
			cellPos.x = startPos;
			cellPos.y = 82;
			cellPos.z = -1;
			go.transform.localPosition = cellPos;
			startPos += 188;
		}
	}
	
	/// <summary>
	/// Checks the unit's revive price against the player's cash. If the player can afford it, a
	/// confirm dialog opens and calls back onReviveOneCallBack by name; otherwise the
	/// not-enough-cash dialog is shown.
	/// </summary>
	public virtual void  onReviveUnit (KIAUnitCell cell)
	{
		curKIACell = cell;
		FightUnit fu = cell.getUnit();
		if (fu.def.reviveCash <= Game.instance.myNation.s_basicInfo.s_cash) {
			CommonDlg.Show(Localization.instance.Get("RESURRECTION"), string.Format(Localization.instance.Get("resurrect_one_fu"), fu.def.reviveCash), "tp0001", ButtonType.OKNO, this, "onReviveOneCallBack");
		} else {
			noticeNotEnoughCash(fu.def.reviveCash - Game.instance.myNation.s_basicInfo.s_cash);
		}
	}
	
	public virtual void  onReviveOneCallBack (ButtonType msg)
	{
		if (ButtonType.OK == msg) {
			AnalyticsReporter.reportEvent("Battle_Button_Revive_One");
			FightUnit fu = curKIACell.getUnit();
			// When exactly one killed unit remains, the charge is the revive-all price, which then
			// equals that unit's own price because no discount applies to one unit; otherwise it
			// is the unit's own revive price.
			int cashCost = 1 != br.KIAUnits.Count ? fu.def.reviveCash : reviveAllCash;
			// Removes only the first killed entry matching this type, so reviving once brings back
			// one unit of the type and lowers the cell's count by one.
			for (int i = 0; i < br.KIAUnits.length; i++) {
				FightUnit f = br.KIAUnits[i] as FightUnit;
				if (fu.s_typeID == f.s_typeID) {
					br.KIAUnits.RemoveAt(i);
					curKIACell.lossCount--;
					curKIACell.textLossCount.Text = "-" + curKIACell.lossCount;
					break;
				}
			}
			
			curKIACell.refreshState();
			
			// When the cell's count reaches zero it switches to the alive background and stops
			// reacting; otherwise it keeps the dead look and the buy button.
			if (curKIACell.lossCount <= 0) {
				curKIACell.lossCountBg.gameObject.active = false;
				curKIACell.textLossCount.gameObject.active = false;
				curKIACell.setEnable(false);
				curKIACell.bgSp.spriteId = curKIACell.bgSp.GetSpriteIdByName("livedU_bg");
				curKIACell.deadSp.active = false;

			} else {
				curKIACell.lossCountBg.gameObject.active = true;
				curKIACell.textLossCount.gameObject.active = true;
				curKIACell.bgSp.spriteId = curKIACell.bgSp.GetSpriteIdByName("diedU_bg");
				curKIACell.buyBtn.gameObject.SetActiveRecursively(true);
				curKIACell.deadSp.active = true;

			}
			
			reviveCash = cashCost;
			if (reviveCash > Game.instance.myNation.s_basicInfo.s_cash) {
				noticeNotEnoughCash(reviveCash - Game.instance.myNation.s_basicInfo.s_cash);
			} else {
				Game.instance.myNation.s_basicInfo.s_cash -= reviveCash;
			}

			// After the last killed unit is revived, the revive-all button is disabled; otherwise
			// the revive-all price is recomputed for the units that remain.
			if (br.KIAUnits.length == 0) {
				restoreAllBtn.setDisabled(true, true);
				restoreAllCashText.Text =  reviveAllCash.ToString();
			} else {
				reviveAllCash = getReviveAllCash();
				restoreAllCashText.Text = reviveAllCash.ToString();				
			}

		}
	}
	
	public virtual void  onOkBtn ()
	{	
		bool debugtest2 = true;
		// Any unit still in KIAUnits at this point is permanently removed from the nation by its
		// type ID.
		for (int i = 0; i < br.KIAUnits.length; i++) {
			FightUnit deadUnit = br.KIAUnits[i] as FightUnit;
			Game.instance.myNation.removeFightUnitById(deadUnit.s_typeID);
		}
		AnalyticsReporter.reportPurchase("revive", "cash", (float) reviveCash);
		// On a win, resources are added first, then exploit, which returns the units that gained a
		// level; the save then writes info, units, unit classes and the backpack together.
		if (debugtest2 == br.isWin) {
			br.addToBasicInfo();
			FightUnit[] fuLvUp = null;
			if (ac.purpose == AttackContext.PURPOSE.PVE_BOSS) {
				fuLvUp = br.addExploit(ac.cpDef.difficulty_factor * 10);
			} else {
				fuLvUp = br.addExploit(Global.EXPLOIT);
			}
			Game.instance.save(true, "INFO,FIGHTUNITS,FUCLASSES,BPACK", false);
			if (fuLvUp == null ? false : fuLvUp.Length > 0) {
				// The elite value is held as "typeId_level". If a unit of the elite's type
				// levelled up, the level part is rewritten, so "u3_4" becomes "u3_5".
				if (null != Game.instance.currentNation.s_owner.elite && string.Empty != Game.instance.currentNation.s_owner.elite) {
					UnityScript.Lang.Array eliteParts = Game.instance.currentNation.s_owner.elite.Split(new char[] {"_"[0]});
					string typeId = eliteParts[0] as string;
					int num = 0;
					while (num < fuLvUp.Length) {
						FightUnit fu = fuLvUp[num];
						if (fu.s_typeID == typeId) {
							Game.instance.currentNation.s_owner.elite = typeId + "_" + fu.lv;
						}
						num++;
					}
				}

				// The level-up dialog receives _onOkContinue as its callback, so the reward or
				// scene change happens after it closes; without level-ups, the continuation runs
				// immediately.
				var pfLevelUpDlgRes = (GameObject) Resources.Load("gslPrefab/FULevelUpDlg");
		        var levelUpDialog = ((GameObject) Instantiate(pfLevelUpDlgRes)).GetComponent("FULevelUpDlg") as FULevelUpDlg;
				levelUpDialog.Init(fuLvUp, new BooCallable(_onOkContinue));
			} else {
				_onOkContinue();
			}
		} else {
			Game.instance.save(true, "INFO,FIGHTUNITS,FUCLASSES,BPACK", false);
			// When the player is not on their own home, Home is loaded as a visit to the current
			// nation's owner.
			if (!Game.instance.atHome()) {
				Game.instance.homeSceneContext = new HomeSceneContext();
				Game.instance.homeSceneContext.purpose = HomeSceneContext.PURPOSE.VISIT;
				Game.instance.homeSceneContext.playerToVisit = Game.instance.currentNation.s_owner;	
			}
			LoadingManager.LoadLevel("Home");	
		}	
		// The dialog destroys itself in every path; follow-up work runs from the dialogs or scene
		// load started above.
		Destroy(this.gameObject);
	}
	
		public virtual void  _onOkContinue ()
	{
		// Daily battles, raids and PVE bosses go on to the reward dialog; revenge and recapture
		// return to Home in the same way as a loss.
		switch (ac.purpose) {
			case AttackContext.PURPOSE.DAILY_BATTLE :
				showBattleRewardDlg(false);
				break;
			case  AttackContext.PURPOSE.PVE_BOSS:
				showBattleRewardDlg(true);
				break;
			case	AttackContext.PURPOSE.RAID:
				showBattleRewardDlg(false);
				break;
			case	AttackContext.PURPOSE.REVENGE:
				if (!Game.instance.atHome()) {
					Game.instance.homeSceneContext = new HomeSceneContext();
					Game.instance.homeSceneContext.purpose = HomeSceneContext.PURPOSE.VISIT;
					Game.instance.homeSceneContext.playerToVisit = Game.instance.currentNation.s_owner;	
				}
				LoadingManager.LoadLevel("Home");
				break;
			case	AttackContext.PURPOSE.RECAPTURE:
				if (!Game.instance.atHome()) {
					Game.instance.homeSceneContext = new HomeSceneContext();
					Game.instance.homeSceneContext.purpose = HomeSceneContext.PURPOSE.VISIT;
					Game.instance.homeSceneContext.playerToVisit = Game.instance.currentNation.s_owner;	
				}
				LoadingManager.LoadLevel("Home");
				break;
			default:
				break;
		}
	}
	
	public virtual void  showBattleRewardDlg (bool isPve)
	{	
		bool debugtest2 = true;
		var pfBattleRewardsDlgRes = (GameObject) Resources.Load("pelrotoPrefab/BattleRewardsDlg");
		var battleRewardDlg = ((GameObject) Instantiate(pfBattleRewardsDlgRes)).GetComponent("BattleRewardsDlg") as BattleRewardsDlg;
		// PVE wins get the full bonus on the episode's first clear and the halved bonus from
		// resetPveBonus on repeats; PVP purposes use the PVP bonus.
		if (debugtest2 == isPve) {
			if (debugtest2 == isFirstBattle) {
				battleRewardDlg.setData(ac.pveBonus);
			} else {
				battleRewardDlg.setData(resetPveBonus(ac.pveBonus));
			}
			
		} else {
			battleRewardDlg.setData(ac.pvpBonus);
		}

		battleRewardDlg.showCommonBonus();
	}
	
	public virtual void  onRestoreBtn ()
	{
		// Opens the revive-all confirmation when the player can afford it; the dialog calls
		// onReviveCallBack by name.
		if (reviveAllCash <= Game.instance.myNation.s_basicInfo.s_cash) {
			CommonDlg.Show(Localization.instance.Get("RESURRECTION"), string.Format(Localization.instance.Get("resurrect_all_fu"), reviveAllCash), "tp0001", ButtonType.OKNO, this, "onReviveCallBack");
		} else {
			noticeNotEnoughCash(Game.instance.myNation.s_basicInfo.s_cash);
		}
	}

	public virtual void  noticeNotEnoughCash (int cash)
	{
		// Shows the same not-enough-cash dialog regardless of the amount passed in; its result
		// arrives in onNoticeDlgCallback.
		CommonDlg.ShowNotEnoughCarrots(this, "onNoticeDlgCallback", "tp0001", null);
	}


	public virtual void  onNoticeDlgCallback (ButtonType msg)
	{
		// On OK, a top bar is spawned at z 0 alongside the cash shop dialog, and the shop's back
		// button is hooked to onBuyCashDlgCallBack to remove that bar again.
		if (ButtonType.OK == msg) {
			GameObject prefabTopBar = (GameObject) Resources.Load("TopBar");
	        GameObject topBar = (GameObject) Instantiate(prefabTopBar);
			UnityEngine.Vector3 topBarPos = topBar.transform.position;
			topBarPos.z = 0;
			topBar.transform.position = topBarPos;

	        GameObject prefabBuyCashDlg = (GameObject) Resources.Load("SuperCarrotsDlg");
	        var buyCashDlg = ((GameObject)Instantiate(prefabBuyCashDlg)).GetComponent("SuperCarrotsDlg") as SuperCarrotsDlg;
	        buyCashDlg.backBtn.ButtonPressedEvent += delegate { onBuyCashDlgCallBack(); };
		}
	} 

	public virtual void  onBuyCashDlgCallBack ()
	{		
		// Finds the spawned bar by the name Unity gives instantiated prefabs, which is the prefab
		// name plus "(Clone)".
		GameObject topBar = GameObject.Find("TopBar(Clone)");
		if ((UnityEngine.Object) topBar != (UnityEngine.Object) null) {
            Destroy(topBar);
        }
	}
	
	public virtual void  onReviveCallBack (ButtonType msg)
	{
		if (ButtonType.OK == msg) {
			AnalyticsReporter.reportEvent("Battle_Button_Revive_All");
			// Clears every killed entry from the end backwards, so onOkBtn then deletes no units.
			for (int i = br.KIAUnits.length - 1; i >= 0; i--) {
				br.KIAUnits.RemoveAt(i);
			}
			for (int j = cellContainer.transform.childCount - 1; j >= 0; j--) {
				KIAUnitCell cell = (KIAUnitCell) cellContainer.transform.GetChild(j).GetComponent(typeof(KIAUnitCell));
				cell.setEnable(false);
				cell.refreshState();
			}
			// Charges the discounted price computed earlier, not the sum of the individual prices.
			reviveCash = reviveAllCash;
			restoreAllCashText.Text = reviveAllCash.ToString();		
			restoreAllBtn.setDisabled(true, true);
			Game.instance.myNation.s_basicInfo.s_cash -= reviveCash;
		}
	}

	/// <summary>
	/// Tweens the result banner to normal scale with a bouncing ease; just before the tween starts,
	/// iTween calls onStartFunction on this object, which enlarges the banner to 1.6 and places it
	/// at y 708, so it drops back to size.
	/// </summary>
	public virtual void  movingAnimation ()
	{
		GameObject target = resultSprite.gameObject;
		System.Collections.Hashtable args = new System.Collections.Hashtable() as System.Collections.Hashtable;
		args.Add("delay", 0.05f);
		args.Add("scale", new UnityEngine.Vector3(1f, 1f, 1f));
		args.Add("time", 0.6f);
		args.Add("easeType", "easeOutBounce");
		args.Add("onstart", "onStartFunction");
		args.Add("onstarttarget", gameObject);
		iTween.ScaleTo(target, args);
	}

	/// <summary>
	/// Same tween as the victory version but shorter, with an overshooting ease, used for the
	/// defeat banner.
	/// </summary>
	public virtual void  movingAnimationSecond ()
	{
		GameObject target = resultSprite.gameObject;
		System.Collections.Hashtable args = new System.Collections.Hashtable() as System.Collections.Hashtable;
		args.Add("delay", 0.05f);
		args.Add("scale", new UnityEngine.Vector3(1f, 1f, 1f));
		args.Add("time", 0.5f);
		args.Add("easeType", "easeOutBack");
		args.Add("onstart", "onStartFunction");
		args.Add("onstarttarget", gameObject);
		iTween.ScaleTo(target, args);
	}
	
	public virtual void  onStartFunction ()
	{
		int y = 708;
		resultSprite.gameObject.transform.localPosition = new UnityEngine.Vector3(resultSprite.gameObject.transform.localPosition.x, y = 708, resultSprite.gameObject.transform.localPosition.z);
		resultSprite.gameObject.transform.localScale = new UnityEngine.Vector3(1.6f, 1.6f, 1);
	}
	
	/// <summary>
	/// Entry point called after setData; it picks the layout from the stored result.
	/// </summary>
	public virtual void  show ()
	{	
		if (br.isWin) {
			showSucceededUI();
		} else {
			showFailedUI();
		}
	}
	
	/// <summary>
	/// Sums the revive prices of all killed units and, when there are two or more, applies a
	/// discount of 0.8% per unit. For example, three units at 10 each sum to 30; a 2.4% discount
	/// gives 29.28, rounded to 29. The saving shown is 100 times 1 divided by 30 in integer
	/// division, so 3. The result is also stored in reviveAllCash.
	/// </summary>
	public virtual int getReviveAllCash ()
	{
		int allCash = 0;
		for (int i = 0; i < br.KIAUnits.length; i++) {
			FightUnit fu = br.KIAUnits[i] as FightUnit;
			allCash += fu.def.reviveCash;
		}

		if( br.KIAUnits.length > 1) {
			discountFactor = 0.008f * br.KIAUnits.length;
		} else {
			discountFactor = 0f;
		}

		reviveAllCash = UnityEngine.Mathf.RoundToInt(allCash * (1f - discountFactor));
		int savingInt = 100 * (allCash - reviveAllCash) / allCash;
		savingText.Text = savingInt.ToString();
		return reviveAllCash;
	}


public virtual void  Main ()
	{
	}
}
