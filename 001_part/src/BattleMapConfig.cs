/*
 * Holds a battle map's scene references and a set of static background layout tables. Each table
 * comes from Conf, which pairs a scroll direction with one terrain tile id repeated over a fixed
 * grid. The instance fields are public, so Unity serializes them and they can be set per scene or
 * prefab.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;

[Serializable]
public partial class BattleMapConfig: MonoBehaviour
{
	public GameObject pref_bg;
	public tk2dSprite bgdecorSprite;
	public TMXMapRender tmxMap;
	
	/// <summary>
	/// Static tables are shared by every BattleMapConfig instance and are not saved with the scene
	/// or prefab: a 4x3 strip of one terrain tile (gid), the player's scrolling up and the
	/// computer's down. The bg_*_player_conf tables hold player-side settings and the bg_*_conf
	/// tables hold computer-side settings.
	/// </summary>
	static Hashtable Conf(int dir, int gid)
	{
		// The tiles array has 12 entries because width times height is 4 × 3. Each entry is the
		// same gid, boxed to object, so Conf(-1, 7) gives dir -1 and twelve 7s. Each call returns
		// its own Hashtable and array, so the tables share no tile storage.
		return new Hashtable { { "width", 4 }, { "height", 3 }, { "dir", dir }, { "tiles", new UnityScript.Lang.Array(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat((object)gid, 12))) } };
	}
	/// <summary>
	/// The player tables all use dir 1 and gids 1 to 12 in declaration order.
	/// </summary>
	[NonSerialized]public static Hashtable bg_land_player_conf = Conf(1, 1);
	[NonSerialized]public static Hashtable bg_sky_player_conf = Conf(1, 2);
	[NonSerialized]public static Hashtable bg_sea_player_conf = Conf(1, 3);
	[NonSerialized]public static Hashtable bg_lava_player_conf = Conf(1, 4);
	[NonSerialized]public static Hashtable bg_desert_player_conf = Conf(1, 5);
	[NonSerialized]public static Hashtable bg_sunset_player_conf = Conf(1, 6);
	[NonSerialized]public static Hashtable bg_beach_player_conf = Conf(1, 7);
	[NonSerialized]public static Hashtable bg_deadsea_player_conf = Conf(1, 8);
	[NonSerialized]public static Hashtable bg_bloodsea_player_conf = Conf(1, 9);
	[NonSerialized]public static Hashtable bg_magiccity_player_conf = Conf(1, 10);
	[NonSerialized]public static Hashtable bg_machinecity_player_conf = Conf(1, 11);
	[NonSerialized]public static Hashtable bg_grave_player_conf = Conf(1, 12);
	/// <summary>
	/// The computer tables use dir -1 with the same gids, so a matching gid, not the name, pairs
	/// each one with its player table.
	/// </summary>
	[NonSerialized]public static Hashtable bg_ai_conf = Conf(-1, 1);
	[NonSerialized]public static Hashtable bg_sky_conf = Conf(-1, 2);
	[NonSerialized]public static Hashtable bg_sea_conf = Conf(-1, 3);
	[NonSerialized]public static Hashtable bg_lava_conf = Conf(-1, 4);
	[NonSerialized]public static Hashtable bg_desert_conf = Conf(-1, 5);
	[NonSerialized]public static Hashtable bg_sunset_conf = Conf(-1, 6);
	[NonSerialized]public static Hashtable bg_beach_conf = Conf(-1, 7);
	[NonSerialized]public static Hashtable bg_deadsea_conf = Conf(-1, 8);
	[NonSerialized]public static Hashtable bg_bloodsea_conf = Conf(-1, 9);
	[NonSerialized]public static Hashtable bg_magiccity_conf = Conf(-1, 10);
	[NonSerialized]public static Hashtable bg_machinecity_conf = Conf(-1, 11);
	[NonSerialized]public static Hashtable bg_grave_conf = Conf(-1, 12);
	
	public GameObject bgPlayer; 
	public GameObject bgdecor;
	public Vector3 decorPos;
	public GameObject gunboat;
 
	
	/// <summary>
	/// The default of -1 matches the computer-side dir value. A value serialized in the scene or
	/// prefab replaces this default.
	/// </summary>
	public int dir = -1;
	public int k = 0;



}
