using System;
using UnityEngine;

public static class Global
{
	// Each layer's value is its depth in front of the map: InitZLayer puts the object at z = -value.
	public enum ZLayerType
	{
		MAP_MANAGER = 0, kZLayer_MODELVIEW = 0, FIRST_LAYER = 5, HeadIcon = 5, SKILLEFFECT = 10,
		FightingUnitInfoBoard = 15, BottomPanel = 20, MAP_TOOLBAR = 20, SOCIAL_INDICATER_GROUP = 20,
		STANDALONE_UI = 25, Level3 = 30, Level4 = 40, UI_SOCIAL = 50, NGUI_1000 = 60, OVERLAY_DEFAULT = 70,
		SecondaryChrome = 75, OVERLAY = 80, Default = 80, Dialog = 85, Dlg = 85, IMAGE_SUPER_CARROTS = 90,
		TOP = 95, TOP_MOST = 100, zAlertDlg = 105, NORMALPOPUP = 110
	}

	// SKY/SEA/LAND are 0/1/2: AttackContext.pvpRandomBattleTypeAI (0..2) is cast to this type.
	public enum BattleType { SKY = 0, SEA = 1, LAND = 2, NONE_BATTLE, CASTLE, GUNGHO, EXP }

	public static bool testBattle = false;
	public static float HpFactor = 1f;
	public static float AttackFactor = 1f;
	public static float DefenceFactor = 1f;
	public static int EXPLOIT = 10;
	public static int MaxFuNumsOfOneSideInBattle = 5;
	public static int MAX_DEFENDLEVEL = 10;
	// Skills 1-3 are buffs (index sid-1), skills 4-6 air strikes (index sid-4); costs as BattleSession.subEnergy;
	// levels 1-2 as RestraintHelpDlg describes them (air strike 25/50 %, fighting spirit 2/5 rounds).
	public static int[] skillEnergy = { 3, 5, 8, 3, 5, 8 };
	public static int[] maxBufRounds = { 2, 5, 8 };
	public static float[] BUFF_EFFECT_CRITICAL = { 0.1f, 0.2f, 0.3f };
	public static float[] skillDamage = { 0.25f, 0.5f, 0.75f };
	public static int DefaultPvpCount = 5;
	public static int AdditionalPvpCountPerPvpBuilding = 1;
	public static int minsPerCash = 10;
	public static TimeSpan MaxEnergyRecoverTime = TimeSpan.FromMinutes(10);
	public static string BID_EMBASSY = "GB10";
	public static string BID_BUNNYPALACE = "GB7";
	public static string BID_POLICESTATION = "GB8";

	public static float InitZLayer(GameObject go, ZLayerType layer)
	{
		Vector3 p = go.transform.position;
		p.z = -(float)(int)layer;
		go.transform.position = p;
		return p.z;
	}

	// A mission is time-limited when its definition has a duration or an event window.
	public static bool CheckIsTimeLimitMission(string misID)
	{
		MissionDef def = Definations.instance.getMissionDef(misID);
		return def != null && (TimeSpan.Zero != def.time || DateTime.MinValue != def.startTime);
	}
}
