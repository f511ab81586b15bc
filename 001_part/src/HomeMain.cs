/*
 * Runs the home scene. Start applies the saved sound mute flags, registers notification observers
 * and, once per process, HTTP result handlers. It then starts a short coroutine that loads the map
 * and either begins a visit or starts local or remote start-up loading depending on account state.
 * Start-up completion arrives as a notification: it checks the version, queries auto-occupation
 * and rebuilds the map for the player's own nation. refreshMapToNation is the shared redraw path
 * for going home, visiting and occupier refreshes. Update pulls messages about once a minute and
 * ticks the neutral state every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HomeMain : MonoBehaviour {
	/// <summary>
	/// Holds the most recently started HomeMain; it is assigned in Start, so it stays null until
	/// one has started.
	/// </summary>
	[System.NonSerialized]
	public static HomeMain instance;
	/// <summary>
	/// Starting at 58 against the threshold of 60 makes the first message pull happen about two
	/// seconds after start instead of a full minute later.
	/// </summary>
	private float cumulateTime = 58;
	/// <summary>
	/// Static, so the flag keeps its value when another HomeMain starts, and the HTTPHelper events
	/// are subscribed only once.
	/// </summary>
	[System.NonSerialized]
	public static bool isAddEventDone = false;
	private int queryCount = 0;
	
	/// <summary>
	/// Read and cleared by visitComplete, so setting it starts a fight after the next completed
	/// visit only.
	/// </summary>
	[HideInInspector]
	public bool attackDirectlyAfterVisit = false;
	
	public string str = "FU Name";
	public string strPve = "Pve Map";
	
	public string strHp = "hpFactor";
	public string strAttack = "attackFactor";
	public string strDefence = "defenceFactor";
	
	public string strMission = "";
	public string strFinishMission = "";
		
	public string btnScale;
	public string strTmp = "";
	
	private Vector3 battleBtnPos;
	private Vector3 pvpBtnPos;
	
	/// <summary>
	/// Filled by resetAttackedBuilding and resetAttackedFightUnit and read by getRecaptureAc. Each
	/// reset clears its set first, and a decor found on several tiles is kept once.
	/// </summary>
	private HashSet<MapDecor> attackedBuildingDecors = new HashSet<MapDecor>();
	private HashSet<MapDecor> attackedFUDecors = new HashSet<MapDecor>();

	public virtual void  Start (){
		// restart background music
		if( SettingData.instance.isMusicMuted == true )	SoundManager.getInstance().muteMusic(true);
		else											SoundManager.getInstance().muteMusic(false);
		if( SettingData.instance.isEffectMuted == true )SoundManager.getInstance().muteEffect(true);
		else											SoundManager.getInstance().muteEffect(false);
		
		// Each registered name matches a method of the same name in this class.
		NotificationCenter.DefaultCenter.AddObserver(this, "HomeRefreshOccupiers");
		NotificationCenter.DefaultCenter.AddObserver(this, "startUpComplete");
		NotificationCenter.DefaultCenter.AddObserver(this, "startUpComplete2");
		
		NotificationCenter.DefaultCenter.AddObserver(this, "XPLevelUpNotification");
		NotificationCenter.DefaultCenter.AddObserver(this, "MusicBgPlay");
		NotificationCenter.DefaultCenter.AddObserver(this, "MusicBgStop");
		NotificationCenter.DefaultCenter.AddObserver(this, "FinishBuilding");
		NotificationCenter.DefaultCenter.AddObserver(this, "LootCallback");
		
		// Without this guard, every HomeMain that starts would add the handlers again, and each
		// reply would run once per subscription.
		if (!isAddEventDone)
		{
			HTTPHelper.instance.CheckFbFriendsCompleteEvent += checkFbFriends;
			HTTPHelper.instance.GetRankingListCompleteEvent += getRankingList;
			HTTPHelper.instance.GetFindResultCompleteEvent += getFindResult;
			HTTPHelper.instance.QueryAutoOccupyEvent += autoAttack;
			isAddEventDone = true;
		}
		instance = this;
		// The map load and start-up dispatch run in a coroutine after a short wait rather than
		// inside Start itself.
		StartCoroutine("delayedStart");		
	}
	
	public virtual void  Update (){
		cumulateTime += Time.deltaTime;
		if (cumulateTime > 60)
		{
			// The timer is not reset while the nation is missing or not ready, so the pull happens
			// on the first frame after the nation becomes ready.
			if (Game.instance.currentNation == null || !Game.instance.currentNation.isReady)
				return;
			
			cumulateTime = 0;
			MsgManager.instance.pullMessage();
		}
		// The neutral state is ticked every frame, but only when the own nation and its neutral
		// object both exist.
		if (null!=Game.instance.myNation && null!=Game.instance.myNation.s_owner.neutral)
		{
			Game.instance.myNation.s_owner.neutral.Update();
		}
	}
	public virtual IEnumerator  delayedStart (){
		yield return new WaitForSeconds(0.01f);
		MapManager.instance.load(); 
		if (Game.instance.homeSceneContext != null)
		{
			Log.Debug("Game.instance.homeSceneContext =" + Game.instance.homeSceneContext);
			// Only the VISIT purpose triggers any action, but the context is cleared whatever its
			// purpose, so it is consumed once.
			HomeSceneContext.PURPOSE context = Game.instance.homeSceneContext.purpose;
			if (context == HomeSceneContext.PURPOSE.VISIT)
			{
				NotificationCenter.DefaultCenter.PostNotification(null, "hideMainToolbar");
				visitPlayer(Game.instance.homeSceneContext.playerToVisit);
			}
			Game.instance.homeSceneContext	 = null;
		}
		else
		{
			Log.Debug("Account.instance.state is " + Account.instance.state);
			// States 0 and 2 are only logged, 1 and 4 load locally, and 3 and 5 call startUpLoad;
			// any other value does nothing.
			switch (Account.instance.state)
			{
				case 0:
					Log.Debug("Error state");
					break;
				case 2:
					Log.Debug("Error state");
					break;
				case 1:
				case 4:
					StartUpManager.instance.startUpLoadLocal();
					break;
				case 5:
				case 3:
					StartUpManager.instance.startUpLoad();
					break;
			}
		}
		// World music starts only when no PVE map dialog is open.
		if (GameObject.Find("PveMapDlg(Clone)") == null)
			SoundManager.getInstance().playMusic(SoundManager.Musics.WORLD);
	}
	
	public virtual void startUpComplete() {
		startUpComplete(true);
	}
	
	/// <summary>
	/// Passing false keeps the loading overlay up, because goHome then does not hide it, and skips
	/// the mission and activity setup.
	/// </summary>
	public virtual void startUpComplete2() {
		startUpComplete(false);
	}
	
	//call by net
	public virtual void startUpComplete(bool isNormalGoHome) {
		HomeMain self = this;
		
		// A forced update stops start-up here, before auto-attack or going home.
		if( !self.checkVersion() )
			return ;
		
		// The auto-occupy query is sent before the map is rebuilt; its reply arrives later through
		// autoAttack.
		beginAutoAttack();
		goHome(isNormalGoHome);
		
		if( isNormalGoHome ){
			MissionManager.getInstance().Load();
			self.InitializeActivityManager();
		}
		Log.Debug("PPAManager start");
		// A failure in the report or the save is only logged, so the rate and notice dialogs below
		// still get a chance to appear.
		try
		{
			PPAManager.ActionComplete("RETURN",Game.instance.myNation.s_loginDate);
			Game.instance.save(true,"BATTLE",false);
		}
		catch(System.Exception e)
		{
			Log.Debug("PPAManager error: "+e.Message);
		}
		Log.Debug("PPAManager end");
		
		self.ShowRateItNowDlg();
		self.ShowNoticesDlg();
	}
	
	void ShowRateItNowDlg()
	{
		Log.DebugError(string.Format("** Can pop up? (lgTimes is {0}, const is {1})",Game.instance.myNation.s_missionGroup.s_lgTimes.ToString(),Nation.LOGIN_TIMES_TO_RATE.ToString()));
		// The check uses equality, so the dialog appears only on the login whose count exactly
		// matches the constant.
		if( Nation.LOGIN_TIMES_TO_RATE==Game.instance.myNation.s_missionGroup.s_lgTimes )
		{
			GameObject obj = (GameObject)Resources.Load("RateItNowDlg_New");
			Instantiate(obj);
		}
	}
	
	void ShowNoticesDlg()
	{
		List<string> noticeList = EvsarixManager.getInstance().getNotices();
		// Notices are shown only in account state 3 and only while noticeCount is zero; the single
		// increment after the loop stops them from showing again.
		if (noticeList.Count > 0 && EvsarixManager.getInstance().noticeCount == 0 && Account.instance.state == 3)
		{
			for (int i = 0; i < noticeList.Count; ++i)
			{
				GameObject prefab = (GameObject)Resources.Load("NoticeDlg");
				GameObject obj = (GameObject)Instantiate(prefab);
				// Each dialog is pushed 5 further along negative z per index, so the third notice
				// (i = 2) sits at the truncated z minus 10.
				obj.transform.position = new Vector3(obj.transform.position.x, obj.transform.position.y, (int)obj.transform.position.z - 5 * i);
				NoticeDlg dlg = (NoticeDlg)obj.GetComponent("NoticeDlg");
				// Each notice string is split on '|' into text, sprite name and URL, in that
				// order.
				string[] noticeText = noticeList[i].Split('|');
				dlg.setText(noticeText[0]);
				dlg.setMainSprite(noticeText[1]);
				dlg.setUrl(noticeText[2]);
			}
			EvsarixManager.getInstance().noticeCount++;
		}
	}
	
	public virtual void goHome()
	{
		goHome(true);
	}
	
	//call by client
	public virtual void goHome(bool isNeedHidding)
	{
		HomeMain self = this;
		
		// The overlay is shown before the rebuild; when isNeedHidding is false, something else has
		// to post the hide notification.
		LoadingManager.ShowLoadingWithoutSceneChanging();
			
		self.goHomeWithoutLoading();
		if (true == isNeedHidding)
		{
			Log.Debug("goHome: isNeedHidding is " + isNeedHidding);
			NotificationCenter.DefaultCenter.PostNotification(null, "HideLoadingWithoutSceneChanging");
		}
	}
	
	void goHomeWithoutLoading ()
	{
		HomeMain self = this;
		try
		{
			// The own nation becomes current, and the account id and name are copied onto its
			// owner before the map is redrawn.
			Game.instance.currentNation = Game.instance.myNation;
			Game.instance.myNation.s_owner.id = Account.instance.player_id;
			Game.instance.myNation.s_owner._name = Account.instance.player_name;
			self.refreshMapToNation(Game.instance.currentNation);
			NewbieBonusManager.getInstance();
			if(null != ActivityManager._instance)
				ActivityManager._instance.show();
				
		}
		catch(System.Exception e)
		{
			Debug.Log("goHomeWithoutLoading Exception: " + e.Message);
		}
	}
	
	bool checkVersion()
	{		
		string checkResult = Definations.instance.checkVersion();
		// For "FORCE", the dialog is given startUpComplete as its OK handler, so start-up is
		// retried after the user confirms. "WARNING" only informs, and start-up continues.
		if(checkResult == "FORCE")
		{
			CommonDlg.Show("New Update", "The update is required to play the game.","tp0002",ButtonType.OK, this, "startUpComplete");
			return false;
		}
		else if(checkResult == "WARNING")
		{
			CommonDlg.Show("New Update", "New update available! Get it now and check out what's new!","tp0002",ButtonType.OK, this, string.Empty);
		}
		return true;
	}
	
	void InitializeActivityManager()
	{
		ActivityDef def = Definations.instance.getActivityingDef();
		// The activity manager is initialised only during an active activity, with a non-empty
		// player id and account state 3 or 5.
		if(null != def && def.isActivityTime && !string.IsNullOrEmpty(Account.instance.player_id))
		{
			if(3 == Account.instance.state ||
			Account.instance.state == 5){
				ActivityManager.getInstance().Init();
			}
		}
	}
	
	public virtual void visitPlayer(Player owner)
	{
		// This overload records a "Visit" mission step; the two-argument overload does not.
		MissionManager.getInstance().Process("Visit");
		visitPlayer(owner, false);
	}
	
	public virtual void visitPlayer(Player owner, bool forceUpdate)
	{
		HomeMain self = this;
		
		LoadingManager.ShowLoadingWithoutSceneChanging();
		Task task = new Task();
		task.name = "visit";
		task.taskCompleteDelegate = visitComplete;
		task.taskErrorDelegate = visitError;
		// A load runs when forced or when the owner differs from the current nation's owner. If
		// the owner is already shown, the visit completes at once with a null task and nothing is
		// fetched.
		if (forceUpdate)
		{
			task.addTask(new LoadVisitWeb(owner, "ALL"));
			task.addTask(new S2_LoadProduce(Account.instance.player_id,owner.id));
			task.start();
		}else if(Game.instance.currentNation != null && 
				Game.instance.currentNation.s_owner == owner) 
		{
			self.visitComplete(null);
		}
		else
		{
			task.addTask(new LoadVisitWeb(owner, "ALL"));
			task.addTask(new S2_LoadProduce(Account.instance.player_id,owner.id));
			task.start();
		}
	}
	
	void visitComplete(Task task) {
		HomeMain self = this;
		
		Log.Debug("======visitComplete");
		// Marking the nation ready also unblocks the periodic message pull in Update.
		Game.instance.currentNation.isReady = true;
		self.refreshMapToNation(Game.instance.currentNation);
		SocialIndicator.instance.canAttackByCount();
		if(attackDirectlyAfterVisit) {
			SocialIndicator.instance.onFight();
			attackDirectlyAfterVisit = false;
		}
		MissionManager.getInstance().Load();
		if(null != ActivityManager._instance)
			ActivityManager._instance.hide();
		NotificationCenter.DefaultCenter.PostNotification(null, "HideLoadingWithoutSceneChanging");
	}
	
	/// <summary>
	/// On error, only the loading overlay is hidden, and the map is left as it was.
	/// </summary>
	void visitError(Task task) {
		Log.Debug("======visitError");
		NotificationCenter.DefaultCenter.PostNotification(null, "HideLoadingWithoutSceneChanging");
	}
	
	void refreshMapToNation(Nation nation)
	{
		//check map controller state
		MapController.instance.state = 0;
		MapController.instance.subState = 0;
		
		//clear old stuff
		MapManager.instance.clearAll();
		MapManager.instance.forceUpdate();
		
		//resume focus and zoom
		Vector2 focusTile = Config.START_FOCUS;
		float zoom = Config.START_ZOOM;
		// Listed devices get their own start focus and zoom; any other device keeps the default
		// Config values.
		Environment.DeviceType deviceType = Environment.currentDeviceType;
		
		if(deviceType == Environment.DeviceType.IPHONE3G)
		{
			focusTile = Config.START_FOCUS_IPONE;
			zoom = Config.START_ZOOM_IPONE;
		}
		else if(deviceType == Environment.DeviceType.IPHONE4)
		{
			focusTile = Config.START_FOCUS_IPONE4;
			zoom = Config.START_ZOOM_IPONE4;
		}
		else if(deviceType == Environment.DeviceType.IPHONE5)
		{
			focusTile = Config.START_FOCUS_IPONE5;
			zoom = Config.START_ZOOM_IPONE5;
		}
		else if(deviceType == Environment.DeviceType.IPAD2)
		{
			focusTile = Config.START_FOCUS_IPAD2;
			zoom = Config.START_ZOOM_IPAD2;
		}
		else if(deviceType == Environment.DeviceType.NEWIPAD)
		{
			focusTile = Config.START_FOCUS_NEWIPAD;
			zoom = Config.START_ZOOM_NEWIPAD;
		}
		MapManager.instance.FocusTile(focusTile);
		MapController.instance.zoomTo(zoom);
		
		//display resources
		ResPointManager.instance.initResPoint();
		ResPointManager.instance.refreshResPointEffect();
		
		//draw building
		MapDecor decor = null;
		Building building = null;

		// The list is walked backwards so RemoveAt does not skip the entry after a removed one.
		// Buildings without a def are dropped from the nation's list for good.
		for (int i = nation.s_buildings.Count -1 ; i >= 0 ; i--)
		{
			building = nation.s_buildings[i];
			if (null == building.def)
				nation.s_buildings.RemoveAt(i);
		}
		
		for (int i = 0; i < nation.s_buildings.Count; i++){
			building = nation.s_buildings[i];				
			decor = MyFactory.instance.drawABuilding (building, string.Empty);							
			//update the hod point of building
			if(building.s_flip > 100){
				Transform t = null;
				for(int j = 0 ; j < decor.transform.childCount ; j++)
				{
					t = decor.transform.GetChild(j);
					if("Sprite" == t.name)
					{
						break;
					}
				}
				tk2dSprite sprite = (tk2dSprite)t.GetComponent("tk2dSprite");
				sprite.spriteId = sprite.GetSpriteIdByName(building.s_typeID+building.s_flip);
			}
			// A building is placed only where the map accepts it; otherwise its decor is
			// destroyed.
			if ( true == MapManager.instance.canAddDecorTo(decor, building.pos, true) )
				MapManager.instance.addToMap (decor, building.pos , 3 , true);
			else
				Destroy(decor.gameObject);
			ResPointManager.instance.setDisplay(building, false);
			// Buildings and fight units inside an occupied area get the ATTACTED effect.
			if (Game.instance.currentNation.isInOccupied(building.pos, decor.placeHolding))
				decor.startEffect(MapDecor.DECOR_EFFECT.ATTACTED);
		}
		
		//draw fightUnit
		for(int i = 0; i < nation.s_fightUnits.Count; i++){
			FightUnit fu = nation.s_fightUnits[i];
			decor = MyFactory.instance.drawAFightUnit(fu);
			MapManager.instance.addToMap(decor, fu.pos, 3, true);
			if (Game.instance.currentNation.isInOccupied(fu.pos, decor.placeHolding))
				decor.startEffect(MapDecor.DECOR_EFFECT.ATTACTED);
		}
		
		//draw occupier
		removeTheSameNameOccupier();
		removeTheRepeatInvasionOccupier();
		
		for(int i = 0; i < nation.s_occupiers.Count; i++)
		{
			Player occupier = nation.s_occupiers[i];
			
			GameObject prefab = (GameObject)Resources.Load("OccupierIcon");
			GameObject obj = (GameObject)Instantiate(prefab);
			OccupierIcon oicon = (OccupierIcon)obj.GetComponent("OccupierIcon");
			oicon.init(occupier);
			
			decor = (MapDecor)obj.GetComponent("MapDecor");
			MapManager.instance.addToMap(decor, occupier.pos, 0, true);
		}		
		
		// Population and building counts are recomputed after drawing, from the nation's lists.
		nation.s_basicInfo.initPopulation();
		nation.InitBuildingNums();
		
		nation.s_owner.initNeutralState();
		
		Log.Debug("nation.s_owner = " + nation.s_owner.avatarId + "   " + nation.s_owner._name);
	}
	
	public virtual void HomeRefreshOccupiers()
	{
		HomeMain self = this;
		
		// This always redraws the own nation, whichever nation is current.
		self.refreshMapToNation(Game.instance.myNation);
	}
	
	public virtual void OnGUI()
	{
	}
	
	void FinishBuilding(Notification notif)
	{
		Hashtable data = notif.data;
		// The notification data must carry a "bid" string; each notification counts as one
		// CreateBuilding step.
		string bid = (string)data["bid"];
		MissionManager.getInstance().Process("CreateBuilding", bid, 1);
		if(null != BuildingBuildDlg.instance())
			BuildingBuildDlg.instance().UpdateState();
	}
	
	// A loot of a player this one occupies pays its tax in coins (HTTPHelper.lootDelegate).
	void LootCallback(Notification notif)
	{
		// The tax is cast directly to int and saved straight away under "INFO".
		Game.instance.myNation.s_basicInfo.add("coin", (int)notif.data["tax"]);
		Game.instance.save(true, "INFO", false);
	}
	
	public virtual void addCoin() {
		// Adds a fixed 7 to cash.
		Game.instance.myNation.s_basicInfo.s_cash += 7;
	}
	
	public virtual void clearCoin() {
		// Zeroes cash, coins and the four resource counters.
		Game.instance.myNation.s_basicInfo.s_cash = 0;
		Game.instance.myNation.s_basicInfo.s_coins = 0;
		Game.instance.myNation.s_basicInfo.s_res0 = 0;
		Game.instance.myNation.s_basicInfo.s_res1 = 0;
		Game.instance.myNation.s_basicInfo.s_res2 = 0;
		Game.instance.myNation.s_basicInfo.s_res3 = 0;
	}
	
	public virtual void addXp() {
		// Adds a fixed 500 XP.
		Game.instance.myNation.s_basicInfo.AddXp(500);		
	}
	
	public virtual void checkFbFriends() {
		if (null != InvitingDlg.instance)
			InvitingDlg.instance.close();
		
		// When a player list is already open, no new list is shown, but the loading prefab is
		// still removed below.
		if (PlayerListUI.instance == null)
		{
			GameObject prefab = (GameObject)Resources.Load("pelrotoPrefab/PLayersList");
			PlayerListUI playerListUI = (PlayerListUI)((GameObject)Instantiate(prefab)).GetComponent("PlayerListUI");
			playerListUI.showFbFriends();
			playerListUI.showDlg();
		}
		
		GameObject loadingObj = GameObject.Find("loadingPrefab(Clone)");
		if (null != loadingObj)
			DestroyObject(loadingObj);
	}
	
	public virtual void getRankingList(System.Array list) {
		if (PlayerListUI.instance == null)
		{
			GameObject prefab = (GameObject)Resources.Load("pelrotoPrefab/RankingDlg");
			PlayerListUI playerListUI = (PlayerListUI)((GameObject)Instantiate(prefab)).GetComponent("PlayerListUI");
			// The reply is cast to a UnityScript array; if a list UI already exists, the result is
			// dropped.
			playerListUI.initRankingPage((UnityScript.Lang.Array)list);
			playerListUI.showDlg();
		}
	}
	
	public virtual void getFindResult(System.Array list) {
		if (null != InvitingDlg.instance)
			InvitingDlg.instance.close();
		
		if (PlayerListUI.instance == null)
		{
			GameObject prefab = (GameObject)Resources.Load("pelrotoPrefab/PLayersList");
			PlayerListUI playerListUI = (PlayerListUI)((GameObject)Instantiate(prefab)).GetComponent("PlayerListUI");
			// Same flow as checkFbFriends, but the list is filled with the search result.
			playerListUI.initScrollPage((UnityScript.Lang.Array)list);
			playerListUI.showDlg();
		}
	}
	
	public virtual void beginAutoAttack() {
		// Returns early for one fixed player id.
		if(Account.instance.player_id=="98")
			return;
		// The neutral state is initialised first, so the check below reads a current state.
		if(null!=Game.instance.myNation && null!=Game.instance.myNation.s_owner)
			Game.instance.myNation.s_owner.initNeutralState();
		// Asks the server only when there is no NPC occupier and the player is not under neutral
		// protection; the reply comes back through autoAttack.
		if(Game.instance.myNation.GetNPCOccupierNum()<1 && NeutralState.STATE.NEUTRAL!=Game.instance.myNation.s_owner.neutral.s_state)
			HTTPHelper.instance.queryAutoOccupy();	
	}
	
	public virtual void autoAttack() {
		Log.Debug("----autoattack-----");
		string enemyID = null;
		// Keeps drawing random NPC ids until one differs from the player's own id.
		while(null == enemyID || Account.instance.player_id == enemyID)
			enemyID = Config.NPC_ID_LIST[Random.Range(0, Config.NPC_ID_LIST.Length)];
		Log.Debug(enemyID);
		AttackContext ac = new AttackContext();
		
		int range = 0;
		int tribeID = 0;
		// The range and tribe come from the owner's level: below 10 gives 0/0, below 25 gives 2/2,
		// below 35 gives 3/3, and otherwise 4/88. For example, level 30 gives range 3 and tribe 3.
		if(Game.instance.myNation.s_owner.lv < 10)
		{
			range = 0;
			tribeID = 0;
		}
		else if(Game.instance.myNation.s_owner.lv < 10)
		{
			range = 1;
			tribeID = 1;
		}
		else if(Game.instance.myNation.s_owner.lv < 25)
		{
			range = 2;
			tribeID = 2;
		}
		else if(Game.instance.myNation.s_owner.lv < 35)
		{
			range = 3;
			tribeID = 3;
		}
		else
		{
			range = 4;
			tribeID = 88;
		}
		Vector2 pos = MapController.instance.selectAutoAttackedTileCord(range, tribeID);
		// (10000, 10000) is the value that means no tile was selected; in that case nothing is
		// committed.
		if(new Vector2(10000, 10000) == pos)
		{
			return;
		}
		ac.attackedCord = pos;
		Player npc = new Player();
		npc.id = enemyID;
		ac.enemy = npc;
		ac.bonusSum = MapController.instance.getAutoAttackedBonus(pos);
		HTTPHelper.instance.commitAutoOccupy(ac);
	}
	
	public virtual void XPLevelUpNotification() {
		// Unlocked missions are loaded before the level-up dialog is created.
		MissionManager.getInstance().LoadUnlockMission();
		
		GameObject prefab = (GameObject)Resources.Load("gslPrefab/XPLevelUpDlg");
		
		Instantiate(prefab);
	}
	
	public virtual void MusicBgPlay() {
	}	
	
	public virtual void MusicBgStop() {
	}
	
	public virtual AttackContext getRecaptureAc(Player player) {
		AttackContext ac = new AttackContext();
		int bonusSum = 0; 
		int hpSum = 0;
		
		// The resets must run first, because the sums below read the sets they fill.
		resetAttackedBuilding(player);
		resetAttackedFightUnit(player);
		bonusSum = MapController.instance.getOccupy_BuildingBonus(attackedBuildingDecors);
		hpSum = MapController.instance.getOccupy_FightUnitHp(attackedFUDecors);
		
		ac.defendLevel = MapController.instance.getDefendLevel(bonusSum, hpSum, true);
		MapController.instance.fillAttackContextFUs(ac);
		ac.bonusSum = bonusSum;
		ac.landOwner = Game.instance.currentNation.s_owner;
		ac.attackedCord = player.pos;
		// The context is aimed at the occupier's position with the AUTORETAKE purpose.
		ac.purpose = AttackContext.PURPOSE.AUTORETAKE;
		ac.enemy = player;
		return ac;
	}
	
	//抢回去的DEF值
	//call by recapture 玩家抢回自己的领地
	public virtual void resetAttackedBuilding(Player player) {
		MapDecor decor = null;
		attackedBuildingDecors.Clear();
		// Scans the occupied area from the player's position downwards. With pos (10,10) and size
		// (4,4), x and y each run 10, 9, 8, 7, which is 16 tiles.
		for (int x = ((int)player.pos.x); x > player.pos.x - Config.OCCUPY_SIZE.x ; x -- ){
			for (int y = ((int)player.pos.y); y > player.pos.y - Config.OCCUPY_SIZE.y ; y --){
				decor = MapManager.instance.getDecorAt(new Vector2(x,y));		
				if (decor && decor.model is Building)
				{
					attackedBuildingDecors.Add(decor);
				}
				
			}
		}
	}
	
	//抢回去的HP值
	//call by recapture 玩家抢回自己的领地
	public virtual void resetAttackedFightUnit (Player player)
	{
		MapDecor decor = null;
		string tag = string.Empty;
		Rect occupyRect = PelrotoUtilty.createRect(player.pos, Config.OCCUPY_SIZE);
		attackedFUDecors.Clear();
		// Scans a 20-tile margin around the area, so units standing outside it whose protect rect
		// overlaps it are also found. With pos (10,10) and size (4,4), x runs from 30 down to -13.
		for (float x = player.pos.x + 20; x > player.pos.x  - Config.OCCUPY_SIZE.x - 20; x -- ){
			for (float y = player.pos.y + 20; y> player.pos.y - Config.OCCUPY_SIZE.y - 20; y -- ){
				decor = MapManager.instance.getDecorAt(new Vector2(x, y));
				if (decor && decor.model is FightUnit)
				{
					FightUnit fu = (FightUnit)decor.model;
					// The tag string collects the positions of units already added, so a unit seen
					// on several tiles is counted once.
					if(tag.IndexOf(string.Empty + fu.pos) != -1)
						continue;
					
					if(PelrotoUtilty.isOverlap(fu.getProtectRect(), occupyRect))
					{
						tag += string.Empty + fu.pos;
						attackedFUDecors.Add(decor);
					}
				} 
			}
		}	
	}
	
	/// <summary>
	/// When a later entry has the same id, the earlier one is removed and the scan restarts, so the
	/// last occurrence survives. For example, [A, B, A] becomes [B, A].
	/// </summary>
	public virtual void removeTheSameNameOccupier()
	{
		for (int i = 0 ; i < Game.instance.myNation.s_occupiers.Count ; i ++)
		{
			Player p1 = Game.instance.myNation.s_occupiers[i];
			for (int j = i + 1; j < Game.instance.myNation.s_occupiers.Count; j++)
			{
				Player p2 = Game.instance.myNation.s_occupiers[j];
				if (p1.id == p2.id)
				{
					Game.instance.myNation.s_occupiers.RemoveAt(i);
					removeTheSameNameOccupier();
					return;
				}
			}
		}
	}
	
	public virtual void removeTheRepeatInvasionOccupier()
	{
		for (int i = 0 ; i < Game.instance.myNation.s_occupiers.Count ; i ++)
		{
			Player p1 = Game.instance.myNation.s_occupiers[i];
			for (int j = i + 1; j < Game.instance.myNation.s_occupiers.Count; j++)
			{
				Player p2 = Game.instance.myNation.s_occupiers[j];
				// Two occupiers closer than OCCUPY_SIZE on both axes overlap. With size (4,4),
				// positions (10,10) and (12,13) differ by 2 and 3, so they overlap.
				if (Mathf.Abs(p1.x - p2.x) < Config.OCCUPY_SIZE.x && 
						Mathf.Abs(p1.y - p2.y) < Config.OCCUPY_SIZE.y)
				{
					// The earlier occupier is reported as a won recapture and removed, then the
					// scan restarts on the shortened list.
					AttackContext ac = new AttackContext();
					ac.enemy = p1;
					ac.isWin = true;
					HTTPHelper.instance.submitRecapture(ac);
					Game.instance.myNation.s_occupiers.RemoveAt(i);
					removeTheRepeatInvasionOccupier();
					return;
				}
			}
		}		
	}
}
