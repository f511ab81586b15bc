/*
 * Drives mission progress for the player's nation. It loads and prunes saved missions, adds
 * unlocked and activity missions, feeds game events to every unfinished mission, and finishes
 * missions by adding their unlocks. Events that arrive before Load sets isInited are cached as
 * MissionMessage objects in the static catchMissions list, and once initialization is done Update
 * replays the first cached one each frame. Mission list changes are mirrored in
 * MissionContainerManager, and Process and Finish save the BATTLE data. Until Load runs, Process
 * only caches.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class MissionManager : MonoBehaviour
{
	[NonSerialized]
	public static MissionManager _instance;

	public bool isInited;

	[NonSerialized]
	private static UnityScript.Lang.Array catchMissions = new UnityScript.Lang.Array();

	public static MissionManager getInstance()
	{
		if (null == _instance)
		{
			GameObject gameObject = GameObject.Find("MissionManager(Clone)");
			if (null == gameObject)
			{
				gameObject = (GameObject)Resources.Load("MissionManager");
				gameObject = (GameObject)UnityEngine.Object.Instantiate(gameObject);
			}
			_instance = (MissionManager)gameObject.GetComponent("MissionManager");
		}
		return _instance;
	}

	/// <summary>
	/// Game messages and level-ups both enter mission progress through Process, and a level-up is
	/// sent as the UnlockOrder subtype.
	/// </summary>
	public virtual void Start()
	{
		MsgManager.instance.onMissionupUpByMsgEvent += Process;
		NotificationCenter.DefaultCenter.AddObserver(this, "LevelUpNotification");
	}

	/// <summary>
	/// A second call only rebuilds the container. The pruning, unlocks, tutorial coroutine and
	/// unread-message pass run once.
	/// </summary>
	public virtual void Load()
	{
		bool flag = true;
		if (flag == isInited)
		{
			MissionContainerManager.getInstance().InitContainer();
			return;
		}
		// Removing a mission here steps i back so the mission that slides into slot i is still
		// checked.
		for (int i = 0; i < Game.instance.myNation.s_missionGroup.s_missions.Count; i++)
		{
			Mission mission = Game.instance.myNation.s_missionGroup.s_missions[i];
			if (null == mission.def || flag == mission.def.IsOutOfDate)
			{
				Game.instance.myNation.s_missionGroup.removeMission(mission);
				i--;
				continue;
			}
			mission.Init(true);
			mission.CheckIsFinishedAll();
		}
		// Unlocked missions are added after pruning and init, so CheckIsAddMissionPosible sees the
		// current list and skips missions already present.
		LoadUnlockMission();
		LoadActivityMission();
		MissionContainerManager.getInstance().InitContainer();
		StartCoroutine("startTotor");
		MsgManager.instance.processUnreadMsgs();
		isInited = true;
	}

	public virtual System.Collections.IEnumerator startTotor()
	{
		return TotrialCenter.instanceFirstCall().startTotrial();
	}

	/// <summary>
	/// Missions are scanned from the end, so removing a timed-out one doesn't shift missions not
	/// yet checked. The container entry is removed before the group entry.
	/// </summary>
	public virtual void Update()
	{
		bool flag = true;
		if (null != Game.instance.myNation && Game.instance.myNation.isReady)
		{
			for (int num = Game.instance.myNation.s_missionGroup.s_missions.Count - 1; num >= 0; num--)
			{
				if (flag == Game.instance.myNation.s_missionGroup.s_missions[num].CheckIsTimeout())
				{
					MissionContainerManager.getInstance().RemoveMission(Game.instance.myNation.s_missionGroup.s_missions[num]);
					Game.instance.myNation.s_missionGroup.removeMission(Game.instance.myNation.s_missionGroup.s_missions[num]);
				}
			}
			// Only one cached message is handled per frame, and Process(MissionMessage) removes it
			// from catchMissions afterwards.
			if (catchMissions.Count != 0 && flag == isInited)
			{
				Process(catchMissions[0] as MissionMessage);
			}
		}
	}

	public virtual void Process(string subtype)
	{
		Process(subtype, string.Empty, 1);
	}

	public virtual void Process(string subtype, string targetName)
	{
		Process(subtype, targetName, 1);
	}

	/// <summary>
	/// Only unfinished missions get the event. The finish actions (container mark and analytics
	/// report) run once, on the call that flips isFinished, and later events skip that mission.
	/// </summary>
	public virtual void Process(string subtype, string targetName, int count)
	{
		bool flag = true;
		if (!isInited)
		{
			// Before Load finishes, the event is cached and nothing is saved.
			PushAMissionIntoCatch(new MissionMessage(subtype, targetName, count));
			return;
		}
		System.Collections.IList s_missions = Game.instance.myNation.s_missionGroup.s_missions;
		for (int i = 0; i < s_missions.Count; i++)
		{
			Mission mission = Game.instance.myNation.s_missionGroup.s_missions[i];
			if (flag != mission.isFinished)
			{
				mission.Process(subtype, targetName, count);
				if (flag == mission.isFinished)
				{
					MissionContainerManager.getInstance().MarkFinishMission(mission);
					AnalyticsReporter.reportEvent("mission_finish", "missionID", mission.s_ID);
				}
			}
		}
		Save();
	}

	/// <summary>
	/// Follows the same flow as the string overload but passes a definition object, as
	/// MissionRewardsDlg does with a bonus's output for Harvest.
	/// </summary>
	public virtual void Process(string subtype, DefBase obj)
	{
		bool flag = true;
		if (!isInited)
		{
			PushAMissionIntoCatch(new MissionMessage(subtype, obj));
			return;
		}
		System.Collections.IList s_missions = Game.instance.myNation.s_missionGroup.s_missions;
		for (int i = 0; i < s_missions.Count; i++)
		{
			Mission mission = Game.instance.myNation.s_missionGroup.s_missions[i];
			if (flag != mission.isFinished)
			{
				mission.Process(subtype, obj);
				if (flag == mission.isFinished)
				{
					MissionContainerManager.getInstance().MarkFinishMission(mission);
					AnalyticsReporter.reportEvent("mission_finish", "missionID", mission.s_ID);
				}
			}
		}
		Save();
	}

	public virtual void Process(MissionMessage message)
	{
		// A message carrying a definition object goes to the DefBase overload. Otherwise the
		// target name and count are used.
		if (null != message.defbase)
		{
			Process(message.subtype, message.defbase);
		}
		else
		{
			Process(message.subtype, message.targetName, message.count);
		}
		catchMissions.Remove(message);
	}

	/// <summary>
	/// Adds the message unless an entry Equals it, so a duplicate event sent before init is
	/// replayed only once.
	/// </summary>
	public virtual void PushAMissionIntoCatch(MissionMessage message)
	{
		bool flag = true;
		int i;
		for (i = 0; i < catchMissions.Count; i++)
		{
			if (flag == ((object)catchMissions[i]).Equals(message))
			{
				break;
			}
		}
		if (catchMissions.Count == i)
		{
			catchMissions.Add(message);
		}
	}

	/// <summary>
	/// Finishing proceeds even when the mission isn't finished, and that case is only logged with
	/// the first target's count. Each non-empty unlock ID goes through AddMission, which drops IDs
	/// that are already current, finished, out of date or above the player's level.
	/// </summary>
	public virtual void Finish(string ID)
	{
		AnalyticsReporter.reportEvent("mission_commit", "missionID", ID);
		Mission missionByID = Game.instance.myNation.s_missionGroup.getMissionByID(ID);
		if (!missionByID.isFinished)
		{
			Log.DebugError(RuntimeServices.op_Addition("** Mission Not Fihined : mis.count is ", missionByID.s_targets[0].s_count));
		}
		string[] unlocks = missionByID.def.unlocks;
		foreach (string text in unlocks)
		{
			string text2 = text;
			if (!(string.Empty == text2))
			{
				AddMission(text2);
			}
		}
		Game.instance.myNation.s_missionGroup.removeMission(missionByID);
		Save();
	}

	/// <summary>
	/// Walks the finished list backwards so RemoveFinishedOne doesn't shift entries not yet
	/// visited. A temporary Mission is built only to read its definition's unlock IDs.
	/// </summary>
	public virtual void LoadUnlockMission()
	{
		bool flag = true;
		int count = Game.instance.myNation.s_missionGroup.finished.Count;
		for (int num = count - 1; num >= 0; num--)
		{
			MissionDef missionDef = Definations.instance.getMissionDef(Game.instance.myNation.s_missionGroup.finished[num]);
			if (null == missionDef || flag == missionDef.IsOutOfDate)
			{
				Game.instance.myNation.s_missionGroup.RemoveFinishedOne(Game.instance.myNation.s_missionGroup.finished[num]);
				continue;
			}
			Mission mission = new Mission(Game.instance.myNation.s_missionGroup.finished[num]);
			string[] unlocks = mission.def.unlocks;
			foreach (string text in unlocks)
			{
				string text2 = text;
				if (!(string.Empty == text2))
				{
					AddMission(text2);
				}
			}
		}
	}

	/// <summary>
	/// Adds every definition flagged isFirstMission, except that a time-limited one is added only
	/// when Account.instance.state is 3 or 5.
	/// </summary>
	public virtual void LoadActivityMission()
	{
		bool flag = true;
		System.Collections.IEnumerator enumerator = UnityScript.Lang.UnityRuntimeServices.GetEnumerator(Definations.instance.getMissionDefList().Values);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			MissionDef missionDef = (MissionDef)RuntimeServices.Coerce(current, typeof(MissionDef));
			if ((3 != Account.instance.state && Account.instance.state != 5 && Global.CheckIsTimeLimitMission(missionDef.ID)) || flag != missionDef.isFirstMission)
			{
				continue;
			}
			AddMission(missionDef.ID);
			UnityScript.Lang.UnityRuntimeServices.Update(enumerator, missionDef);
		}
	}

	public virtual void LevelUpNotification()
	{
		Process("UnlockOrder");
	}

	public virtual void AddMission(string misID)
	{
		AddMission(misID, false);
	}

	/// <summary>
	/// Time-limited missions go to the front of the list and the container is rebuilt to show the
	/// new order. Other missions are appended and added to the container.
	/// </summary>
	public virtual void AddMission(string misID, bool isSuper)
	{
		bool flag = CheckIsAddMissionPosible(misID, isSuper);
		if (!flag)
		{
			return;
		}
		Mission mission = new Mission(misID);
		if (Global.CheckIsTimeLimitMission(misID))
		{
			Game.instance.myNation.s_missionGroup.insertMission(0, mission);
			MissionContainerManager.getInstance().InitContainer();
		}
		else
		{
			Game.instance.myNation.s_missionGroup.addMission(mission);
			MissionContainerManager.getInstance().AddMission(mission);
		}
	}

	/// <summary>
	/// Rejects an ID already in the current list, or one already finished unless isSuper is set.
	/// Also rejects an out-of-date definition, or one whose condition needs a higher level than the
	/// player's XP gives. Example: condition xplv 5 with XP mapping to level 4 returns false.
	/// </summary>
	public virtual bool CheckIsAddMissionPosible(string misID, bool isSuper)
	{
		bool flag = true;
		int result;
		if (flag == Game.instance.myNation.s_missionGroup.IsInCurrentMissionList(misID) || (!isSuper && flag == Game.instance.myNation.s_missionGroup.IsFinished(misID)))
		{
			result = 0;
		}
		else
		{
			MissionDef missionDef = Definations.instance.getMissionDef(misID);
			if (missionDef.IsOutOfDate || (null != missionDef.condition && missionDef.condition.xplv > Definations.instance.getLevelByXP(Game.instance.myNation.s_basicInfo.s_xp)))
			{
				result = 0;
			}
			else
			{
				result = 1;
			}
		}
		return result != 0;
	}

	/// <summary>
	/// Process and Finish save only the BATTLE section, and MissionRewardsDlg saves INFO itself.
	/// </summary>
	public virtual void Save()
	{
		Game.instance.save(true, "BATTLE", false);
	}

	/// <summary>
	/// Test helper that calls Finish for each mission whose CheckIsFinishedAll returns true.
	/// </summary>
	public virtual void testFinish()
	{
		bool flag = true;
		for (int i = 0; i < Game.instance.myNation.s_missionGroup.s_missions.Count; i++)
		{
			if (flag == Game.instance.myNation.s_missionGroup.s_missions[i].CheckIsFinishedAll())
			{
				Finish(Game.instance.myNation.s_missionGroup.s_missions[i].s_ID);
			}
		}
	}

	/// <summary>
	/// Test helper that forces every current mission done, from the last down. Each target is
	/// completed with FinishTargetByCash before Finish runs.
	/// </summary>
	public virtual void testFinishAll()
	{
		for (int num = Game.instance.myNation.s_missionGroup.s_missions.Count - 1; num >= 0; num--)
		{
			for (int i = 0; i < Game.instance.myNation.s_missionGroup.s_missions[num].s_targets.Count; i++)
			{
				Game.instance.myNation.s_missionGroup.s_missions[num].FinishTargetByCash(i);
			}
			Game.instance.myNation.s_missionGroup.s_missions[num].CheckIsFinishedAll();
			Finish(Game.instance.myNation.s_missionGroup.s_missions[num].s_ID);
		}
	}

	public virtual void testProcessOne()
	{
		Process("Interact");
	}

	public virtual void testAddMission(string misId)
	{
		AddMission(misId, true);
	}

	/// <summary>
	/// Marks the first current mission finished and flags it in the container, without running
	/// Finish.
	/// </summary>
	public virtual void testFinishMission(string misId)
	{
		Mission missionByID = Game.instance.myNation.s_missionGroup.getMissionByID(Game.instance.myNation.s_missionGroup.s_missions[0].s_ID);
		missionByID.isFinished = true;
		MissionContainerManager.getInstance().MarkFinishMission(missionByID);
	}
}
