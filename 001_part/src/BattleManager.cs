/*
 * Runs a turn-based battle scene: it creates a BattleSession, places unit prefabs on five fixed
 * slots per side, builds scrolling backgrounds from Game.instance.attackContext, and turns touch,
 * mouse and button input into Hashtable events for the session. createSession is the entry point,
 * reached through load or the onStart*Battle methods. It clears any earlier session, resets slot
 * occupancy, tells both selection UIs the battle type and then creates and initialises a new
 * session with this manager. Unit placement pairs findFreePositionIndex with the static position
 * tables, and freePositionIndex gives slots back. Update advances the session each frame and
 * dispatches the first touch. Lookups such as findUnitRenderWithData find units through the "unit"
 * tag that addUnitToSession sets on every unit it spawns.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;


[Serializable]
public class BattleManager : MonoBehaviour   
{
	public GameObject selectionUI;
	public UnitAssistSelectionUI assistSelectionUI;
	public FightingUnitInfoBoard fightingUnitInfoBoard;
	public BattleFightingPanel fightingPanel;
	public SpriteText infoText;
	public SpriteText YourTurnInfoText;
	public SpriteText OpponentTurnInfoText;
	public UnitInfoUI playerInfo,enemyInfo;
	public GameObject skillEffect;

	public GameObject pref_bg;
	
	public MissileManager missileMgr; 
	public tk2dSprite bgdecorSprite;
	public Transform battleGroundContainer;
	public tk2dButton backBtn;

	/// <summary>
	/// SIDE_PLAYER and SIDE_AI index the slot maps and the session armies. MAX_UNIT_SLOT sizes the
	/// slot maps and matches the five entries in each position table. All three are mutable
	/// statics.
	/// </summary>
	public static int SIDE_PLAYER = 0;
	public static int SIDE_AI = 1;
	public static int MAX_UNIT_SLOT = 5;
	/// <summary>
	/// Cycle state for changeZoom: 0 is the normal view (next step zooms to the AI side), 1 is
	/// zoomed on the AI side (next step zooms to the player), 2 is zoomed on the player (next step
	/// returns to normal).
	/// </summary>
	int zoomMode = 0;
	
	/// <summary>
	/// Slot occupancy per side: 0 means free and 1 means taken. Index i matches entry i of the
	/// matching position table.
	/// </summary>
	int[] playerPosMap = new int[MAX_UNIT_SLOT];
	int[] enemyPosMap = new int[MAX_UNIT_SLOT];

	/// <summary>
	/// Render of the player unit last tapped in onTouchEnded, or the one picked by
	/// autoSetDefaultAttacker when it is null or its unit is dead.
	/// </summary>
	public BattleUnitRender defAttacker;

	/// <summary>
	/// Enemy slot positions in battleGroundContainer local space. Units are spawned 15 units above
	/// these y values.
	/// </summary>
	public static UnityScript.Lang.Array _map_enemy_unit_positions = new Vector3[]
	{ 
		( new Vector3(588f,516f,-2.2f) ),  
		( new Vector3(726f,428f,-2.4f) ),
		( new Vector3(449f,585f,-2f) ),
		( new Vector3(888f,354f,-2.6f) ),
		( new Vector3(700f,617f,-1.6f) )
	};
	
	/// <summary>
	/// Player slot positions. createLandMarks places markers exactly here, and
	/// freePositionIndex(side, GameObject) finds a slot by matching a unit's position against these
	/// after taking off the 15-unit spawn offset.
	/// </summary>
	public static UnityScript.Lang.Array _map_player_unit_positions = new Vector3[]
	{ 
		( new Vector3(315f,387f,-1.2f) ),  
		( new Vector3(457f,314f,-1.4f) ),
		( new Vector3(180f,455f,-1f) ),
		( new Vector3(600f,245f,-1.6f) ),
		( new Vector3(147f,294f,-1.8f) ), 
  	};
	
	
	public static int a=1;
	public static int b;
	public static int c=1;
	public static int d=1;

	/// <summary>
	/// Unit GameObjects made by addUnitToSession. ClearSession destroys all of them;
	/// removeUnitFromSession drops one entry and destroys its object.
	/// </summary>
	ArrayList unitsRender = new ArrayList();
	ArrayList landmarks = new ArrayList();

	Camera viewCamera;
	/// <summary>
	/// Filled by getSelfUnits from the selection UI and then filtered in place. getDifTypeUnits
	/// changes this same array.
	/// </summary>
	UnityScript.Lang.Array myUnitsArr = new UnityScript.Lang.Array();
	BattleSession _currentSession;
	/// <summary>
	/// Set only by onTouchBegan, and only when no object is found at the touch point.
	/// </summary>
	float _beginTouchTime;
	Vector3 _beginTouchPosition;
	Vector3 _lastTouchPosition;

	public GameObject bgPlayer;
	public GameObject bgAI;

	/// <summary>
	/// Set in createBackgrounds from the attack context. If no branch there matches, it keeps its
	/// earlier or Inspector value.
	/// </summary>
	public Global.BattleType battleTypeAI;
	public Global.BattleType battleTypePlayer = Global.BattleType.LAND;
	
	/// <summary>
	/// Stays -1 until the first PVP_FOR_RANDOM background is built. It is then rolled once to a
	/// value in 0..6 and kept, so later rebuilds reuse the same pick.
	/// </summary>
	public int randomAiMapConfig = -1;

	[Serializable]
	public enum BattleType
	{
		SKY = 0,
		SEA = 1,
		LAND = 2,
	}
	
	/// <summary>
	/// Finds the scene object named "BattleManagerObject" and returns its BattleManager component,
	/// looked up by type name. That object must exist, or the GetComponent call on the null result
	/// throws.
	/// </summary>
	public static BattleManager findInstance()
	{
		GameObject ga = GameObject.Find("BattleManagerObject");
		Component bm = ga.GetComponent(   "BattleManager" );
		
		return (BattleManager)bm;
	}
	
	/// <summary>
	/// The slot maps are zeroed before the new session is created, so unit placement starts again
	/// from slot 0. An earlier session is cleared first, which destroys its backgrounds and unit
	/// objects.
	/// </summary>
	public virtual void createSession()
	{
		if(_currentSession != null)
			ClearSession();
		
		for(int i = 0 ; i < MAX_UNIT_SLOT; i ++ )
		{
			playerPosMap[i] = enemyPosMap[i] = 0;
		}
		
		UnitSelectionUI us = (UnitSelectionUI)selectionUI.GetComponent("UnitSelectionUI");
		us.setFightUnits(battleTypePlayer);
		assistSelectionUI.setFightUnits(battleTypePlayer);
		 
		_currentSession = new BattleSession();
		_currentSession.init(this);
	}
	
	
	/// <summary>
	/// Camera lookup order: the nearest Camera on this object or a parent, then the tk2dCamera main
	/// camera, then Camera.main. The result is used for the raycast guards in Update and the
	/// OnMouse handlers.
	/// </summary>
	public virtual void Start()
	{
		if(viewCamera == null)
		{
			Transform t = transform;
			while(t && t.GetComponent<Camera>() == null)
				t = t.parent;
			
			if(t && t.GetComponent<Camera>() != null)
				viewCamera = t.GetComponent<Camera>();

			if(viewCamera == null && tk2dCamera.inst)
				viewCamera = tk2dCamera.inst.mainCamera;

			if(viewCamera == null)
				viewCamera = Camera.main;	
		}
		
		Global.InitZLayer( this.gameObject, Global.ZLayerType.kZLayer_MODELVIEW);
		Global.InitZLayer( battleGroundContainer.gameObject, Global.ZLayerType.kZLayer_MODELVIEW);
	}
	
	public virtual void refreshSelectedUnitInfo(FightUnit unit)
	{
		fightingUnitInfoBoard.refreshFightUnitInfos( unit );
	}

	public virtual void showTheFistUnitInfo()
	{	
		 // Army 0 and index 0 is the first unit of the player side.
		 fightingUnitInfoBoard.refreshFightUnitInfos( _currentSession.getUnitOfArmyAtIndex(0,0) );
	}
	
	public virtual void beat(float dt)
	{
		if(_currentSession != null)
			_currentSession.beat(dt);
	}
	
	/// <summary>
	/// Tears down the session, both backgrounds, all unit objects and the selection UI state. Slot
	/// maps and landmarks are not reset here; createSession and clearLandMarks handle those.
	/// </summary>
	public virtual void ClearSession()
	{
		if(null == _currentSession)
			return;
		
		_currentSession.destroy();
		
		Destroy(bgPlayer);
		Destroy(bgAI);
		
		int urc = unitsRender.Count;
		for(int i = 0; i < urc; i ++ )
		{
			GameObject unit = (GameObject)unitsRender[i];
			Destroy(unit);
		}
		unitsRender.Clear();
		
		UnitSelectionUI us = (UnitSelectionUI)selectionUI.GetComponent("UnitSelectionUI");
		us.onReset();
		assistSelectionUI.onReset();
	}
	
	public virtual void onStartSeaBattle()
	{
		battleTypePlayer = Global.BattleType.SEA;
		createSession();
	}
	
	public virtual void  onStartLandBattle()
	{
		battleTypePlayer = Global.BattleType.LAND;
		createSession();
	}

	public virtual void onStartSkyBattle()
	{
		battleTypePlayer = Global.BattleType.SKY;
		createSession();
	}
	
	
	/// <summary>
	/// Always restarts as a land battle, whatever type was played before.
	/// </summary>
	public virtual void onResetSession()
	{
		onStartLandBattle();
	}
	
	
	/// <summary>
	/// Stops both backgrounds from scrolling by setting their direction to 0.
	/// </summary>
	public virtual void onSessionFinished()
	{
		 Scrollbackground s =  (Scrollbackground)bgPlayer.GetComponent("Scrollbackground");
		s.direction = 0;
		s = (Scrollbackground)bgAI.GetComponent("Scrollbackground");
		
		s.direction = 0;
		foreach(GameObject g in unitsRender)
		{
			BattleUnitRender ur = (BattleUnitRender)g.GetComponent("BattleUnitRender");
		}
	}
	
	public virtual void load()
	{
		createSession();
		// Integer screen maths. On a 960x640 screen this gives (480, 320 + 64, 200), and the z is
		// then replaced by 5, so the result is (480, 384, 5).
		Vector3 pos =  new Vector3(Screen.width / 2, Screen.height/2 +  Screen.height/10 , 200); 
		pos.z  = 5;
		infoText.gameObject.transform.position = new Vector3(480, 480, 5);
		skillEffect.transform.position = pos;
		// Posts "LoadingComplete" with a null sender once the session and UI positions are set.
		NotificationCenter.DefaultCenter.PostNotification(null, "LoadingComplete");
		
	}
	
	public virtual void Update() {
		if (Game.instance.myNation != null)
			Game.instance.myNation.s_basicInfo.updateEnergy();
		
		beat(Time.deltaTime);
		// If any collider lies within 180 units under the pointer, the frame's touch handling is
		// skipped. The early return also skips the back-button update below for that frame.
		Ray _ray = viewCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hitInfo = new RaycastHit ();
		bool hit = Physics.Raycast (_ray, out hitInfo, 180);
		if (hit == true) {
			return;
		}
		// Only the first touch is handled each frame because of the break.
		foreach (Touch t in Input.touches) {
			if (t.phase == TouchPhase.Began) {
				onTouchBegan(t.position);
			}
			else if (t.phase == TouchPhase.Moved) {
				onTouchMoved(t.position);
			}
			else if (t.phase == TouchPhase.Ended) {
				onTouchEnded(t.position);
			}
			_lastTouchPosition = t.position;
			break;
		}

		// The back button stays disabled until the tutorial fight is finished.
		backBtn.setDisabled(!TotrialCenter.instance.isFinishTotrialFight (),true);
	}
	
	/// <summary>
	/// Uses the same collider guard as Update before treating the press as a touch start.
	/// </summary>
	public virtual void OnMouseDown()
	{
		Ray _ray = viewCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hitInfo = new RaycastHit ();
		bool hit = Physics.Raycast (_ray, out hitInfo, 180);
		if(hit == true){
			return;
		}
		onTouchBegan(Input.mousePosition);
		_lastTouchPosition = Input.mousePosition;
	}
	
	public virtual void OnMouseUp()
	{
		Ray _ray = viewCamera.ScreenPointToRay (Input.mousePosition);
		RaycastHit hitInfo = new RaycastHit ();
		bool hit = Physics.Raycast (_ray, out hitInfo, 180);
		if(hit == true){
			return;
		}
		onTouchEnded(Input.mousePosition);
		_lastTouchPosition = Input.mousePosition;
	}
	
	/// <summary>
	/// Unlike down and up, drag has no raycast guard.
	/// </summary>
	public virtual void OnMouseDrag()
	{
		 onTouchMoved(Input.mousePosition);
		_lastTouchPosition = Input.mousePosition;
	}
	
	/// <summary>
	/// Does nothing until the tutorial fight is finished. Otherwise it shows an OK/Cancel dialog
	/// that calls back onSurrender on this object by method name.
	/// </summary>
	public virtual void Surrender ()
	{
		if ( TotrialCenter.instance.isFinishTotrialFight () == true) {
				CommonDlg.Show(
					Localization.instance.Get("ABORT"), 
					Localization.instance.Get("abort_the_battle"), 
					null, ButtonType.OK | ButtonType.CANCEL, 
					this,
					"onSurrender");
		}
	}

	public virtual void onSurrender(ButtonType type)
	{
		if (type == ButtonType.OK) {
			_currentSession.Surrender ();
		}
	}
	
	public virtual void onTouchBegan(Vector3 tp)
	{
		GameObject actorObj = objectOnPoint(tp);
		if(actorObj)
		{
			Log.Debug("TAG: " + actorObj.transform.tag);
		}
		else
		{	
			// With the base objectOnWorldPoint returning null, every touch start reaches this
			// branch.
			_beginTouchTime = Time.time;
			_beginTouchPosition = tp;
			Log.Debug("no obj touched");
		}
	}
	
	/// <summary>
	/// Picks with Camera.main and RaycastAll. Each hit collider's parent is checked for a
	/// BattleUnitRender, so unit colliders must sit on child objects of the unit root, and
	/// colliders with no parent are skipped. Every unit hit along the ray sends its own
	/// UnitSelected event. defAttacker is updated only for player-side units.
	/// </summary>
	public virtual void onTouchEnded(Vector3 tp)
	{
		bool YouPlay = true;
		GameObject actorObj = objectOnPoint(tp);

		tp.z = tp.z - 100;
		Ray ray = Camera.main.ScreenPointToRay( tp );
		RaycastHit hitInfo = new RaycastHit();
		RaycastHit[] hitInfos = null ;
		hitInfos = Physics.RaycastAll (ray);
		Debug.DrawRay (ray.origin , ray.direction * 500 , Color.yellow);
		for(int i =0;i < hitInfos.Length ;  i++)
		{
			hitInfo =  hitInfos[ i ];
			GameObject theCollid = hitInfo.collider.gameObject;

			if (theCollid.transform.parent == null) {
				continue ;
			}
			theCollid   = theCollid.transform.parent.gameObject;

			BattleUnitRender u = (BattleUnitRender)theCollid.GetComponent("BattleUnitRender");
			if(u)
			{
				FightUnit fu = (FightUnit)u.unit;
				Log.Debug("touch on - " + fu.s_id + " - " + fu.s_typeID);
				
				findInstance().onUnitSelected(u);
				if(YouPlay == fu.isPlayer)
					defAttacker = findUnitRenderWithData(fu);
			}
		}
	}
	
	public virtual void onTouchStationaryEnded(Vector3 tp)
	{
	}
	
	public virtual void onTouchMoved(Vector3 tp)
	{
		
	}

	public virtual GameObject  objectOnWorldPoint(Vector3 p)
	{
		return null;
	}
	
	/// <summary>
	/// Converts the screen point to world space and defers to objectOnWorldPoint, which returns
	/// null in this class.
	/// </summary>
	public virtual GameObject objectOnPoint(Vector3 p)
	{
		p = Camera.main.ScreenToWorldPoint(p);
		return objectOnWorldPoint(p);
	}

	#region BattleCreation
	/// <summary>
	/// Returns a fixed limit of 5, separate from MAX_UNIT_SLOT.
	/// </summary>
	public virtual int  getBattleUnitLimit()
	{
		return 5;
	}
	/// <summary>
	/// Claims the lowest free slot, marks it taken and returns its index, or returns -1 when all
	/// five are taken. Any side other than SIDE_PLAYER uses the enemy map. For example, the map
	/// {1,1,0,1,0} returns 2 and becomes {1,1,1,1,0}.
	/// </summary>
	public virtual int findFreePositionIndex(int s)
	{
		int[] pp = (s == SIDE_PLAYER ? playerPosMap : enemyPosMap);
		for(int i = 0; i < MAX_UNIT_SLOT; i ++ )
		{
			if(pp[i] == 0)
			{
				pp[i] = 1;
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Works only for the player side; for other sides it does nothing. It subtracts the 15-unit
	/// spawn offset and compares x and y exactly, so a unit at (457,329) frees slot 1. A unit moved
	/// off its spawn point matches no slot and its slot stays taken.
	/// </summary>
	public virtual void freePositionIndex(int side, GameObject unitObj)
	{
		if(SIDE_PLAYER == side)
		{
			Vector3[] vector = (Vector3[])_map_player_unit_positions.ToBuiltin(typeof(Vector3));
			Vector3 v = unitObj.transform.localPosition - new Vector3(0, 15, 0);
			
			for(int i = 0; i < vector.Length; i ++)
			{
				if(vector[i].x == v.x && vector[i].y == v.y)
				{
					freePositionIndex(side, i);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// The index must be in 0..4; -1 or 5 throws IndexOutOfRangeException.
	/// </summary>
	public virtual void freePositionIndex(int s, int idx)
	{
		Log.Debug("try free position of (side, idx) " + s + ", " + idx);
		int[] pp = (s == SIDE_PLAYER ? playerPosMap : enemyPosMap);
		pp[idx] = 0;
	}
	public virtual GameObject findUnitPrefByClassId(string typeid)
	{		
		// Prefabs load from Resources at "FightUnits/pref_" plus the type id. Resources.Load gives
		// null when the path is missing.
		string path = "FightUnits/pref_" + typeid;
		
		return (GameObject)Resources.Load(path);
	}

	public virtual void changeZoom ()
	{
		switch(zoomMode) {
		case 0:
			zoomToAI();
			break;
		case 1:
			zoomToPlayer();
			break;
		case 2:
			zoomToNormal();
			break;
		}
	}
	
	/// <summary>
	/// Tweens the container over 0.5 s, keeping its current z.
	/// </summary>
	void zoomToAI() {
		float time = 0.5f;
		iTween.MoveTo(battleGroundContainer.gameObject, new Vector3(-250, -100, battleGroundContainer.position.z), time);
		iTween.ScaleTo(battleGroundContainer.gameObject, new Vector3(1.2f, 1.2f, 1), time);
		
		zoomMode = 1;
	}
	
	void zoomToPlayer() {
		float time = 0.5f;
		iTween.MoveTo(battleGroundContainer.gameObject, new Vector3(100, 50, battleGroundContainer.position.z), time);
		iTween.ScaleTo(battleGroundContainer.gameObject, new Vector3(1.2f, 1.2f, 1), time);
		
		zoomMode = 2;
	}

	public virtual void zoomToNormal() {
		float time = 0.5f;
		iTween.MoveTo(battleGroundContainer.gameObject, new Vector3(0, 0, battleGroundContainer.position.z), time);
		iTween.ScaleTo(battleGroundContainer.gameObject, new Vector3(1f, 1f, 1f), time);
		zoomMode = 0;
	}
	
	/// <summary>
	/// Sends a "panelChanged" event straight to the session's brain rather than through
	/// handleEvent.
	/// </summary>
	public virtual void changeSelectionPanel(String panelName)
	{	
		Hashtable evt = new Hashtable();
		evt["t"] = "panelChanged";
		evt["panelName"] = panelName;
		
		_currentSession.brain.sendInput(evt);
	}
	
	/// <summary>
	/// Rejects the unit when the player army is full or the unit is null. For a non-assist unit,
	/// the assist OK button is enabled only when the selection UI is not blank. The unit joins the
	/// army data before its render is spawned with count 0.
	/// </summary>
	public virtual bool addPlayerUnitToSession(FightUnit fu ,String alliType)
	{	
		if(_currentSession.isArmyFull(SIDE_PLAYER) == true || fu == null)
			return false;

		fu.isPlayer = true;
		if (fu.isAssist == false) {
			UnitSelectionUI us = (UnitSelectionUI)selectionUI.GetComponent("UnitSelectionUI");
			assistSelectionUI.setOkBtnEnable(us.isBlank == true ? false : true);
		}
		_currentSession.addUnitToArmy(SIDE_PLAYER, fu);
		return addUnitToSession(SIDE_PLAYER, fu,0,alliType);
	}
	
	/// <summary>
	/// A free slot must exist: with none, id is -1 and pp[id] throws. The unit appears 15 units
	/// above its slot position, gets the "unit" tag, is synced, tracked in unitsRender and starts
	/// the "run" animation.
	/// </summary>
	public virtual bool addUnitToSession(int side, FightUnit u,int count,String alliType)
	{
		int id = findFreePositionIndex(side);
		Vector3[] pp = (Vector3[])(side == SIDE_PLAYER ? _map_player_unit_positions.ToBuiltin(typeof(Vector3)) : _map_enemy_unit_positions.ToBuiltin(typeof(Vector3)));
		Log.Debug("[BM - addUnitToSession] index = " + id + " pp = " + pp + " side =" + side + " v = " + pp[id]);
		Vector3 v = (Vector3)pp[id];
		
		Log.Debug("u.s_typeID=" + u.s_typeID);
		GameObject prefobj = findUnitPrefByClassId(u.s_typeID);
		if(prefobj == null)
		{
			Log.Debug("Unit Pref " + u.s_typeID + " is null");
			
			// Fallback when the prefab is missing: the text after the first two characters of
			// s_typeID is parsed as a number. Below 100 maps to FU0, below 200 to FU102, and
			// anything else to FU200. For example, "FU157" falls back to "FU102". A non-numeric
			// tail throws FormatException.
			int typeID = int.Parse(u.s_typeID.Substring(2));
			if(typeID < 100){
				typeID = 0;
			}else if(typeID < 200){
				typeID = 102;
			}else{
				typeID = 200;
			}
			prefobj = findUnitPrefByClassId("FU" + typeID);
		}
		
		GameObject uo = (GameObject)Instantiate(prefobj);
		uo.transform.parent = battleGroundContainer.transform; 
		uo.transform.localScale = new Vector3(1, 1, 1);
		uo.transform.localPosition = v + new Vector3(0, 15, 0);
		BattleUnitRender ur = (BattleUnitRender)uo.GetComponent("BattleUnitRender");
		ur.tag = "unit";
		ur.init(u, count);
		ur.sync();
		
		unitsRender.Add(uo);
		ur.playAnim("run");
		
		return true;
	}
	
	/// <summary>
	/// The army side comes from isPlayer (0 or 1). The object is destroyed even if it is not found
	/// in unitsRender. Freeing its slot is left to freePositionIndex.
	/// </summary>
	public virtual void removeUnitFromSession(BattleUnitRender ur)
	{
		int i = 0;
		_currentSession.removeUnitFromArmy(ur.unit.isPlayer ? 0 : 1, ur.unit);
		
		for(;i < unitsRender.Count;i ++)
		{
			GameObject uo = (GameObject)unitsRender[i];
			if(uo == ur.gameObject)
			{
				break;
			}
		}
		
		if(i < unitsRender.Count)
			unitsRender.RemoveAt(i);
		
		Destroy(ur.gameObject);
	}
	
	public virtual void showSelectionUI(bool f)
	{
		UnitSelectionUI us = (UnitSelectionUI)selectionUI.GetComponent("UnitSelectionUI");
		selectionUI.SetActiveRecursively(f);
	}
	
	/// <summary>
	/// Resets the zoom, asks the session for the player's turn, and then rebuilds myUnitsArr.
	/// </summary>
	public virtual void onSubmitUnit()
	{
		zoomToNormal();
		_currentSession.tryPlayerTurn();
		getSelfUnits();
	}
	#endregion
	
	#region Battle_UI
	public virtual void showInfo(bool f, String s)
	{
		// The text changes only when showing, so hiding keeps the old text.
		if(f)infoText.Text = s;
		infoText.gameObject.SetActiveRecursively(f);
	}
	
	/// <summary>
	/// When f is false, both turn labels are hidden whatever isPlayer is. Otherwise only the label
	/// for the active side is shown.
	/// </summary>
	public virtual void showTurnInfo(bool f, bool isPlayer, String s){
		if(isPlayer && f != false){
			YourTurnInfoText.gameObject.SetActiveRecursively(true);
			YourTurnInfoText.Text = s;
			OpponentTurnInfoText.gameObject.SetActiveRecursively(false);
		}
		else if(!isPlayer && f != false){
			YourTurnInfoText.gameObject.SetActiveRecursively(false);
			OpponentTurnInfoText.gameObject.SetActiveRecursively(true);
			OpponentTurnInfoText.Text = s;
		}
		else{
			YourTurnInfoText.gameObject.SetActiveRecursively(false);
			OpponentTurnInfoText.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Falls back to the first player unit's render when there is no attacker or its unit is dead,
	/// then re-sends the selection.
	/// </summary>
	public virtual void autoSetDefaultAttacker()
	{
		if (null == defAttacker || defAttacker.unit.isDead()) {
			defAttacker = findUnitRenderWithData(_currentSession.getUnitOfArmyAtIndex(SIDE_PLAYER, 0));
		}
		onUnitSelected(defAttacker);
	}
	
	public virtual void onUnitSelected(BattleUnitRender u)
	{
		_currentSession.handleEvent("UnitSelected", new Hashtable{ {"t", "UnitSelected"}, {"u",u } });
	}
	
	/// <summary>
	/// Scans every "unit"-tagged object on each call and returns null when no render's unit equals
	/// u. The count and HP totals below call it once per army unit.
	/// </summary>
	public virtual BattleUnitRender findUnitRenderWithData(FightUnit u)
	{
		GameObject[] ugs = null;
		ugs = GameObject.FindGameObjectsWithTag("unit");
		foreach(GameObject g in ugs)
		{
			BattleUnitRender ur = (BattleUnitRender)g.GetComponent("BattleUnitRender");
			if(ur && ur.unit.Equals(u))
			{
				Log.Debug("[BattleManager] find units of parent: " + ur.unit.def._name);
				return ur;
			}
		}
		return null;
	}
	
	public virtual void setAllUnitsAnim(String an)
	{
		GameObject[] ugs = null;
		ugs = GameObject.FindGameObjectsWithTag("unit");
		foreach(GameObject g in ugs)
		{
			BattleUnitRender ur = (BattleUnitRender)g.GetComponent("BattleUnitRender");
			if(ur)
				ur.playAnim(an);
		}
	}

	/// <summary>
	/// The onSkill1 to onSkill6 handlers each send "performSkill" with sid set to their own number.
	/// </summary>
	public virtual void onSkill1()
	{
		_currentSession.handleEvent("performSkill", new Hashtable{ {"t", "performSkill"}, {"sid",1 } });
	}

	public virtual void onSkill2(){
		_currentSession.handleEvent("performSkill", new Hashtable{ {"t", "performSkill"}, {"sid",2 } });
	}
	
	public virtual void onSkill3(){
		_currentSession.handleEvent("performSkill", new Hashtable{ {"t", "performSkill"}, {"sid",3 } });
	}
	public virtual void onSkill4()
	{
		_currentSession.handleEvent("performSkill", new Hashtable {{"t", "performSkill"}, {"sid", 4 }});			
	}
	
	public virtual void onSkill5()
	{
		_currentSession.handleEvent("performSkill", new Hashtable{ {"t", "performSkill"}, {"sid",5 } });
	}
	
	public virtual void onSkill6()
	{
		_currentSession.handleEvent("performSkill", new Hashtable{ {"t", "performSkill"}, {"sid",6 } });
	}
	/// <summary>
	/// Tells the session that the running animation command has finished.
	/// </summary>
	public virtual void onMissileDone()
	{
		_currentSession.onAnimCommandDone();
	}
	#endregion
	#region Battle_Field
	/// <summary>
	/// Resets the selection UI's puttedUnit table, then builds two backgrounds under the container.
	/// For BATTLE_FOR_WISH, the player background is chosen from cpDef.myMap, but only among maps
	/// of the player's battle type; an unknown or other-type name falls back to that type's
	/// default.
	/// </summary>
	public virtual void createBackgrounds()
	{
		Log.Debug(" Start createBackground of Player");
		UnitSelectionUI.getInstance().puttedUnit = new Hashtable();

		bgPlayer = (GameObject)Instantiate(pref_bg);
		bgPlayer.transform.parent = battleGroundContainer.transform; 
		bgPlayer.transform.localPosition = new Vector3(0 , 0 , 0);
		Scrollbackground s =  (Scrollbackground)bgPlayer.GetComponent("Scrollbackground");
		s.bgdecorSprite = bgdecorSprite;
		if(battleTypePlayer == Global.BattleType.LAND)		{

			if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.BATTLE_FOR_WISH){
				String type = Game.instance.attackContext.cpDef.myMap;
				if(type =="LAND"){
					s.initWithConf(BattleMapConfig.bg_land_player_conf);
				}else if(type == "LAVA"){
					s.initWithConf(BattleMapConfig.bg_lava_player_conf);
				}else if(type == "DESERT"){
					s.initWithConf(BattleMapConfig.bg_desert_player_conf);
				}else if(type == "MAGICCITY"){
					s.initWithConf(BattleMapConfig.bg_magiccity_player_conf);
				}else if(type == "MACHINECITY"){
					s.initWithConf(BattleMapConfig.bg_machinecity_player_conf);
				}else if(type == "GRAVE"){
					s.initWithConf(BattleMapConfig.bg_grave_player_conf);
				}else{
					s.initWithConf(BattleMapConfig.bg_land_player_conf);
				}
				
			}else{
				s.initWithConf(BattleMapConfig.bg_land_player_conf);
			}
			
			
		}else if(battleTypePlayer == Global.BattleType.SEA){
			if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.BATTLE_FOR_WISH){
				String type = Game.instance.attackContext.cpDef.myMap;
				if(type =="SEA"){
					s.initWithConf(BattleMapConfig.bg_sea_player_conf);
				}else if(type == "BLOODSEA"){
					s.initWithConf(BattleMapConfig.bg_bloodsea_player_conf);
				}else if(type == "DEADSEA"){
					s.initWithConf(BattleMapConfig.bg_deadsea_player_conf);
				}else if(type == "BEACH"){
					s.initWithConf(BattleMapConfig.bg_beach_player_conf);
				}else{
					s.initWithConf(BattleMapConfig.bg_sea_player_conf);
				}
			}else{
				s.initWithConf(BattleMapConfig.bg_sea_player_conf);
			}
		}else if(battleTypePlayer == Global.BattleType.SKY){
			if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.BATTLE_FOR_WISH){
				String type = Game.instance.attackContext.cpDef.myMap;
				if(type =="AIR"){
					s.initWithConf(BattleMapConfig.bg_sky_player_conf);
				}else if(type == "SUNSET"){
					s.initWithConf(BattleMapConfig.bg_sunset_player_conf);
				}else{
					s.initWithConf(BattleMapConfig.bg_sky_player_conf);
				}
			}else{
				s.initWithConf(BattleMapConfig.bg_sky_player_conf);
			}
		}

		bgAI = (GameObject)Instantiate(pref_bg);
		bgAI.transform.parent = battleGroundContainer.transform; 
		bgAI.transform.localPosition = new Vector3(0, 0, 0);
		s = (Scrollbackground)bgAI.GetComponent("Scrollbackground");
		s.bgdecorSprite = bgdecorSprite;


		string enemyType = null;
		// If enemyMap is empty in a BATTLE_FOR_WISH fight, none of these branches match, so
		// battleTypeAI keeps its earlier value, enemyType stays null, and the getters below return
		// defaults. An unknown name also leaves battleTypeAI unchanged.
		if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.BATTLE_FOR_WISH && string.Empty != Game.instance.attackContext.cpDef.enemyMap ){
			enemyType = Game.instance.attackContext.cpDef.enemyMap;
			Log.Debug("type is "+enemyType);
			if(enemyType == "LAND" || enemyType== "LAVA" || enemyType == "DESERT"|| enemyType=="MAGICCITY" || enemyType == "MACHINECITY" || enemyType == "GRAVE"){
				battleTypeAI = global::Global.BattleType.LAND;
			}else if(enemyType == "SEA"|| enemyType =="DEADSEA" || enemyType == "BLOODSEA" || enemyType == "BEACH"){
				battleTypeAI = global::Global.BattleType.SEA;
			}else if(enemyType == "AIR" || enemyType =="SUNSET"){
				battleTypeAI = global::Global.BattleType.SKY;
			}
			
			
		}else if(Game.instance.attackContext.purpose ==AttackContext.PURPOSE.NORMAL_BATTLE){ 
			battleTypeAI = Game.instance.attackContext.battleType;
		}else if(Game.instance.attackContext.purpose ==AttackContext.PURPOSE.DEFEND){
			DefendAiStrategyDef defendAI = Definations.instance.getDefendAiStrategyDef( Game.instance.attackContext.defendLevel);
			battleTypeAI = defendAI.type;
		}else if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.PVP_FOR_RANDOM){
			battleTypeAI = (Global.BattleType)Game.instance.attackContext.pvpRandomBattleTypeAI;
		}

	 
		if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.BATTLE_FOR_WISH) {
			if(battleTypeAI == Global.BattleType.LAND) {
				s.initWithConf(getMapConfig_AiLand(enemyType));
			}else if(battleTypeAI == Global.BattleType.SEA){
				s.initWithConf(getMapConfig_AiSea(enemyType));
			}else if(battleTypeAI == Global.BattleType.SKY){
				s.initWithConf(getMapConfig_AiSky(enemyType));
			}
		}else if(Game.instance.attackContext.purpose == AttackContext.PURPOSE.PVP_FOR_RANDOM){
			// Random.Range with int bounds gives 0..6. Each type takes a modulo, and the getters
			// map digit strings. For example, a roll of 6 gives land "6" (default), sea "1"
			// (bloodsea) or sky "0" (sky).
			if(randomAiMapConfig == -1){
				randomAiMapConfig = UnityEngine.Random.Range(0,7);
			}
			if(battleTypeAI == Global.BattleType.LAND) {
				s.initWithConf( getMapConfig_AiLand (( randomAiMapConfig % 7 ) + "" ));
			}else if(battleTypeAI == Global.BattleType.SEA){
				s.initWithConf( getMapConfig_AiSea ((randomAiMapConfig  % 5) + "" ));
			}else if(battleTypeAI == Global.BattleType.SKY){
				s.initWithConf( getMapConfig_AiSky ((randomAiMapConfig  % 3 ) + "" ));
			}
		}else{
			if(battleTypeAI == Global.BattleType.LAND) {
				s.initWithConf(BattleMapConfig.bg_ai_conf);
			}else if(battleTypeAI == Global.BattleType.SEA){
				s.initWithConf(BattleMapConfig.bg_sea_conf);
			}else if(battleTypeAI == Global.BattleType.SKY){
				s.initWithConf(BattleMapConfig.bg_sky_conf);
			}
		}

		
		Log.Debug(" End createBackgrounds");
	}
	
	/// <summary>
	/// Accepts either a map name or a digit string. Any other value, null included, returns the
	/// default land config. The AiSea and AiSky getters follow the same pattern.
	/// </summary>
	Hashtable  getMapConfig_AiLand(string t_mapType){
		Hashtable hh = null;
		if(t_mapType =="LAND" || t_mapType =="0"){
			hh = BattleMapConfig.bg_ai_conf;
		}else if(t_mapType == "LAVA" || t_mapType == "1"){
			hh = BattleMapConfig.bg_lava_conf;
		}else if(t_mapType == "DESERT" || t_mapType == "2"){
			hh = BattleMapConfig.bg_desert_conf;
		}else if(t_mapType == "MAGICCITY" || t_mapType == "3"){
			hh = BattleMapConfig.bg_magiccity_conf;
		}else if(t_mapType == "MACHINECITY" || t_mapType == "4"){
			hh = BattleMapConfig.bg_machinecity_conf;
		}else if(t_mapType == "GRAVE" || t_mapType == "5"){
			hh = BattleMapConfig.bg_grave_conf;
		}else{
			hh = BattleMapConfig.bg_ai_conf;
		}
		return hh;
	}
	Hashtable  getMapConfig_AiSea(string t_mapType){
		Hashtable hh = null;
		if(t_mapType =="SEA" || t_mapType =="0"){
			hh = BattleMapConfig.bg_sea_conf;
		}else if(t_mapType == "BLOODSEA" || t_mapType == "1"){
			hh = BattleMapConfig.bg_bloodsea_conf;
		}else if(t_mapType == "DEADSEA" || t_mapType == "2"){
			hh = BattleMapConfig.bg_deadsea_conf;
		}else if(t_mapType == "BEACH" || t_mapType == "3"){
			hh = BattleMapConfig.bg_beach_conf;
		}else{
			hh = BattleMapConfig.bg_sea_conf;
		}
		return hh;
	}
	Hashtable  getMapConfig_AiSky(string t_mapType){
		Hashtable hh = null;
		if(t_mapType =="AIR" || t_mapType =="0"){
			hh = BattleMapConfig.bg_sky_conf;
		}else if(t_mapType == "SUNSET" || t_mapType == "1"){
			hh = BattleMapConfig.bg_sunset_conf;
		}else{
			hh = BattleMapConfig.bg_sky_conf;
		}
		return hh;
	}
	
	
	
	
	/// <summary>
	/// Places one marker per player slot, with no 15-unit offset and with local z forced to 2.
	/// </summary>
	public virtual void createLandMarks()
	{
		GameObject pref = null;
		for (int i=0; i<_map_player_unit_positions.Count; i++) {
			Vector3 v = (Vector3)_map_player_unit_positions   [i];
			
			pref= (GameObject)Resources.Load("BattleLandMark");
			GameObject uo = (GameObject)Instantiate(pref);
			uo.transform.parent = battleGroundContainer.transform; 
			uo.transform.localPosition = v;
			uo.transform.localPosition = new Vector3(uo.transform.localPosition.x,uo.transform.localPosition.y,2);
			landmarks.Add(uo);
			
		}
	}


	public virtual void clearLandMarks()
	{
		foreach(GameObject g in landmarks) {
			Destroy(g);
		}
		landmarks.Clear();
	}
	
	public virtual void getSelfUnits(){
		Global.BattleType claType = new Global.BattleType();
		myUnitsArr = UnitSelectionUI.getInstance().getUnitsArr();
		// Walks backwards so that Remove does not shift elements still to be visited. Keeps only
		// non-assist units whose type matches battleTypePlayer. If a unit's Type matches none of
		// the three, claType keeps its value from the previous unit, starting from the enum's zero
		// value.
		for (int i = myUnitsArr.length -1 ; i >=  0 ; i --) {
			 FightUnit uu = (FightUnit) myUnitsArr[i] ;
			//获取当前物品职业（水 陆 空）
			if(uu.Type == FightUnit.FightUnitType.LAND){
				claType = Global.BattleType.LAND;
			}else if(uu.Type == FightUnit.FightUnitType.SEA){
				claType = Global.BattleType.SEA;
			}else if(uu.Type == FightUnit.FightUnitType.SKY){
				claType = Global.BattleType.SKY;
			}
			//获取数据于配置不符 或者为辅助对象 ，即被移除
			if(battleTypePlayer != claType || uu.isAssist == true ){
				myUnitsArr.Remove(uu);
			}
		}
	}
	public virtual UnityScript.Lang.Array getDifTypeUnits(){
		// ok refers to myUnitsArr itself, so these removals also change myUnitsArr.
		UnityScript.Lang.Array ok = myUnitsArr;
		for (int i = ok.length -1 ; i >=  0 ; i --) {
			FightUnit a = (FightUnit) ok[i] ;
			// Compares each unit with those before it. Of units sharing an s_typeID, the later
			// ones are removed and the earliest stays: [X1, Y, X2] becomes [X1, Y].
			for (int j = i; j >=  0 ; j --) {
				FightUnit b = (FightUnit) ok[j] ;
				if(a.s_typeID == b.s_typeID && i != j){
					ok.Remove(a);
					break;
				}
			}
			if(a.isAssist == true ){
				ok.Remove(a);
			}
		}
		return ok;
	}
	
	public virtual int getAllCount(){
		return _currentSession.getAllUnitsCount();
	}
	
	/// <summary>
	/// Sums _fuCurCount over the non-assist player units. Each of them needs a tagged render, or r
	/// is null and reading it throws.
	/// </summary>
	public virtual int getCurUnitsCount(){
		int count = 0;
		UnityScript.Lang.Array aa =  _currentSession.armies[SIDE_PLAYER].units;
		for (int i =0; i<aa.length ;  i++) {
			FightUnit a = (FightUnit)aa[i] ;
			BattleUnitRender r = findUnitRenderWithData(a);
			if(a.isAssist == false){
				count += r._fuCurCount;
			}
		}
		return count;	
	}
	/// <summary>
	/// Unlike getCurUnitsCount, this includes assist units. Every player unit needs a tagged
	/// render.
	/// </summary>
	public virtual int getSelfUnitsTotalHp(){
		int totalHp = 0;
		UnityScript.Lang.Array aa =  _currentSession.armies[SIDE_PLAYER].units;
		for (int i =0; i < aa.length ;  i++) {
			FightUnit a = (FightUnit)aa[i] ;
			BattleUnitRender r = findUnitRenderWithData(a);
			totalHp += r._fuTotalHp;
		}
		return totalHp;
	}
	
	/// <summary>
	/// Sums _fuTotalHp over all AI units, each of which needs a tagged render.
	/// </summary>
	public virtual int getEnemyUnitsTotalHp(){
		int enemyTotalHp = 0;
		UnityScript.Lang.Array aa =  _currentSession.armies[SIDE_AI].units;
		for (int i =0; i < aa.length ;  i++) {
			FightUnit a = (FightUnit)aa[i] ;
			BattleUnitRender r = findUnitRenderWithData(a);
			enemyTotalHp += r._fuTotalHp;
		}
		return enemyTotalHp;
	}
	
	#endregion
	
}
