using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

[Serializable]
public partial class BattleMapConfig: MonoBehaviour
{
	/// <summary>
	/// Assigned in the Inspector. Stays null unless it is set there.
	/// </summary>
	public GameObject pref_bg;
	public tk2dSprite bgdecorSprite;
	public TMXMapRender tmxMap;
	
	/// <summary>
	/// Static tables are shared by every BattleMapConfig instance and are not saved with the scene
	/// or prefab. They stay null until other code assigns them. The bg_*_player_conf tables hold
	/// player-side settings and the bg_*_conf tables hold computer-side settings.
	/// </summary>
	[NonSerialized]public static Hashtable bg_land_player_conf;
	[NonSerialized]public static Hashtable bg_sky_player_conf;
	[NonSerialized]public static Hashtable bg_sea_player_conf;
	[NonSerialized]public static Hashtable bg_lava_player_conf;
	[NonSerialized]public static Hashtable bg_desert_player_conf;
	[NonSerialized]public static Hashtable bg_sunset_player_conf;
	[NonSerialized]public static Hashtable bg_beach_player_conf;
	[NonSerialized]public static Hashtable bg_deadsea_player_conf;
	[NonSerialized]public static Hashtable bg_bloodsea_player_conf;
	[NonSerialized]public static Hashtable bg_magiccity_player_conf;
	[NonSerialized]public static Hashtable bg_machinecity_player_conf;
	[NonSerialized]public static Hashtable bg_grave_player_conf;
	[NonSerialized]public static Hashtable bg_ai_conf;
	[NonSerialized]public static Hashtable bg_sky_conf;
	[NonSerialized]public static Hashtable bg_sea_conf;
	[NonSerialized]public static Hashtable bg_lava_conf;
	[NonSerialized]public static Hashtable bg_desert_conf;
	[NonSerialized]public static Hashtable bg_sunset_conf;
	[NonSerialized]public static Hashtable bg_beach_conf;
	[NonSerialized]public static Hashtable bg_deadsea_conf;
	[NonSerialized]public static Hashtable bg_bloodsea_conf;
	[NonSerialized]public static Hashtable bg_magiccity_conf;
	[NonSerialized]public static Hashtable bg_machinecity_conf;
	[NonSerialized]public static Hashtable bg_grave_conf;
	
	public GameObject bgPlayer; 
	public GameObject bgdecor;
	public Vector3 decorPos;
	public GameObject gunboat;
 
	
	/// <summary>
	/// Starts at -1 rather than 0, so 0 is not the default.
	/// </summary>
	public int dir = -1;
	public int k = 0;



}
