/*
 * Player level-up popup. On start it plays a sound, reports an analytics event, advances the
 * "LevelUp" mission, completes level-2 and level-5 milestones, collects everything that unlocks at
 * the new level, and pushes itself onto the overlay stack. Unlocked items are gathered into a
 * hashtable keyed by type id, and each entry becomes a cell with an icon whose sprite, position
 * and scale depend on the id prefix. Closing it pops the overlay and, when the current scene is
 * Battle, loads Home.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LevelUpDlg : MonoBehaviour {
	public SpriteText 	_txtLevel ;
	public SpriteText	_txtConst ;
	public SpriteText 	_txtUnlocked ;
	
	/// <summary>
	/// Maps each unlocked type id to its name, or to the concatenated names when the same id is
	/// added twice.
	/// </summary>
	private Hashtable hash = new Hashtable();
	
	public virtual void Start() {
		Global.InitZLayer( gameObject, Global.ZLayerType.Default ) ;
		SoundManager.getInstance().playEffect( SoundManager.Effects.levelup ) ;
		AnalyticsReporter.reportEvent("xp_lvup","lv",string.Empty+Game.instance.myNation.s_basicInfo.lv);
		MissionManager.getInstance().Process("LevelUp");
		CheckPPA() ;
		getNewlyUnlockedFeatures() ;
		OverlayManager.instance().push(gameObject);
	}
	
	public virtual void  Update (){
		
	}
	
	public virtual void  DestroyLevelUp (){
		// Reads the scene name before the object is destroyed. Leaving Battle this way sends the
		// player to Home.
		if("Battle" == Application.loadedLevelName){
			LoadingManager.LoadLevel("Home");
		}
		Object.Destroy(gameObject);
		OverlayManager.instance().pop(gameObject);
	}
	
	public virtual void FixedUpdate () {
		// Refreshes the level text every physics step, guarding against a missing game, nation or
		// label.
		if( null != Game.instance && null != Game.instance.myNation && _txtLevel )
			_txtLevel.Text = Game.instance.myNation.s_basicInfo.lv.ToString() ;
	}
	
	/// <summary>
	/// A building counts as newly unlocked when the XP level required by its first level equals the
	/// nation's current level. A fight unit counts when its own xplv equals that level. Resource,
	/// military and government buildings are scanned first, then all fight units.
	/// </summary>
	private void getNewlyUnlockedFeatures(){
		int i = 0 ;
		BuildingDef coList;
		FightUnitDef fuList;
		IList Data = null;
		
		Data = (IList)Definations.instance.getResourceBuildings();
		for (i = 0; i < Data.Count; i++) 
		{
			coList = (BuildingDef)Data[i];
			if(coList.levels[0].condition.xplv == Game.instance.myNation.s_basicInfo.lv){
				add_Hashtable(hash,coList._typeId, coList._name) ;
			}
		}
		Data = (IList)Definations.instance.getMilitraryBuildings();
		for (i = 0; i < Data.Count; i++) 
		{
			coList = (BuildingDef)Data[i];
			if(coList.levels[0].condition.xplv == Game.instance.myNation.s_basicInfo.lv){
				add_Hashtable(hash,coList._typeId, coList._name) ;
			}
		}
		Data = (IList)Definations.instance.getGavenmentBuildings();
		for (i = 0; i < Data.Count; i++) 
		{
			coList = (BuildingDef)Data[i];
			if(coList.levels[0].condition.xplv == Game.instance.myNation.s_basicInfo.lv){
				add_Hashtable(hash,coList._typeId, coList._name) ;
			}
		}
		Data = (IList)Definations.instance.getAllFightUnits();
		for (i = 0; i < Data.Count; i++) 
		{
			fuList = (FightUnitDef)Data[i];
			if(fuList.condition.xplv == Game.instance.myNation.s_basicInfo.lv){
				add_Hashtable(hash,fuList._typeId, fuList._name) ;
			}
		}
		
		showNewlyUnlockedFeatures();
	}
	
	private void showNewlyUnlockedFeatures(){
		
		int _count = hash.Keys.Count;
		// With nothing unlocked, the constant text and the level text move to fixed positions and
		// the unlocked label is hidden.
		if(_count == 0){
			_txtConst.gameObject.transform.localPosition = new Vector3(0,120,-5);
			_txtLevel.gameObject.transform.localPosition = new Vector3(0,30,-5);
			_txtUnlocked.gameObject.active = false;
		}else{
			// Cells are 200 units apart and centred on x = 0. For example, 3 entries land at -200,
			// 0 and 200. Hashtable key order decides which item lands in which slot.
			int x = -100 * ( _count - 1 ) ;
			foreach( object _it in hash.Keys )
			{
				GameObject itemPrefab = (GameObject) Resources.Load("garderelPrefab/NewlyUnlockedFeaturesCell") ; 
				GameObject item = (GameObject) Object.Instantiate(itemPrefab);
				item.transform.parent = transform;
				item.transform.localPosition = new Vector3(x, -30, -1) ;
				x += 200;
				loadPrefab((string)_it,item.transform);
			}
		}
		
	}
	
	private void add_Hashtable(Hashtable table, string typeID, string name){
		if (null != table[typeID] ){
			// A second entry for the same id appends its name to the existing value instead of
			// throwing on a duplicate key.
			table[typeID] = table[typeID] + name;
		}else{
			table.Add(typeID, name);
		}
	}
	
	private void loadPrefab( string value , Transform tf ){
		GameObject prefab ;
		string iconSprite;
		// Sprite names depend on the prefix: ids starting "FU" become "headicon_" plus the id, ids
		// starting "MB" use the id as is, and all others get "_0" appended.
		if(value.ToString().StartsWith("FU")){
			prefab = (GameObject) Resources.Load("homeDecors/Defalt_decor") ; 
			iconSprite = "headicon_" + value ;

		}else if(value.ToString().StartsWith("MB")){
			prefab = (GameObject) Resources.Load("homeDecors/Defalt_decor") ; 
			iconSprite = value.ToString() ;
		}else{
			prefab = (GameObject) Resources.Load("homeDecors/Defalt_decor") ;
			iconSprite = value + "_0" ;
		}
		int i = 0;
		Transform itemTf = null;
		// As in the loop above, if no child is named "Sprite", the last child is the one that gets
		// the sprite.
		for(i = 0 ; i < prefab.transform.childCount; i++ )
		{
			itemTf = prefab.transform.GetChild( i );
			if( "Sprite" == itemTf.name ){
				break;
			}
		}
		tk2dSprite iconSp = itemTf.GetComponent( "tk2dSprite" ) as tk2dSprite ;
		iconSp.spriteId = iconSp.GetSpriteIdByName(  iconSprite )  ;
		
		Transform tempLoadObject = ((GameObject) Object.Instantiate(prefab)).transform;
		tempLoadObject.parent = tf;
		if( value.ToString().StartsWith("FU") ){
				tempLoadObject.localPosition = new Vector3(0,-60,-0.1f);
		}else if( value.ToString().StartsWith("RB")){
			// RB1 and RB5 icons get their own vertical offsets, and every other RB icon sits at 0.
			// All RB icons are scaled by 1.1.
			if(iconSprite == "RB1_0"){
				tempLoadObject.localPosition = new Vector3(0,30,-0.1f);
			}else if(iconSprite == "RB5_0"){
				tempLoadObject.localPosition = new Vector3(0,15,-0.1f);
				
			}else{
				tempLoadObject.localPosition = new Vector3(0,0,-0.1f);
			}
			tempLoadObject.localScale = new Vector3(1.1f,1.1f,1);
		}else if(value.ToString().StartsWith("GB")){
			tempLoadObject.localPosition = new Vector3(0,0,-0.1f);
			tempLoadObject.localScale = new Vector3(0.9f,0.9f,1);
		}else{
			tempLoadObject.localPosition = new Vector3(0,15,-0.1f);
			tempLoadObject.localScale = new Vector3(0.9f,0.9f,1);
		}
		for ( i = 0; i < tempLoadObject.childCount; i++ )
			tempLoadObject.GetChild( i ).localPosition = new Vector3( 0, 0, 0 ) ;
	}
	public virtual void  CheckPPA (){
		// Only levels 2 and 5 complete a milestone, and any other level does nothing here.
		if( Game.instance.myNation.s_basicInfo.lv == 2 )
			EvsarixManager.getInstance().CompletePPA( EvsarixManager.PPA.FirstLevelUpdate );
		else if ( Game.instance.myNation.s_basicInfo.lv == 5 )
			EvsarixManager.getInstance().CompletePPA( EvsarixManager.PPA.SecondLevelUpdate ) ;
	}
	
	/// <summary>
	/// The device home action closes the popup through the same path as a normal close.
	/// </summary>
	public virtual void onAndroidHome(){
		DestroyLevelUp();
	}
	
	public virtual void Main () {}
}
