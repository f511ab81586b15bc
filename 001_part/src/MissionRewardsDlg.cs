/*
 * Shows mission rewards one at a time from a queue of missions. getInstance reuses the dialog
 * already in the scene or instantiates the prefab, and caches its component. addMission queues a
 * mission, skipping duplicates, and displays the head of the queue. onOkBtn grants the head
 * mission's bonus, finishes it, dequeues it and shows the next one, closing the dialog when none
 * remain.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class MissionRewardsDlg : MonoBehaviour
{
	public SpriteText misName;

	public MisUI_Bonuses_Ex uiBonuses;

	[NonSerialized]
	private static MissionRewardsDlg _instance;

	private UnityScript.Lang.Array missions;

	private bool isShown;

	public MissionRewardsDlg()
	{
		missions = new UnityScript.Lang.Array();
	}

	public static MissionRewardsDlg getInstance()
	{
		if (null == _instance)
		{
			// A clone already in the scene is reused before the prefab is loaded, so a second copy
			// is not created.
			GameObject gameObject = GameObject.Find("MissionRewardsDlg(Clone)");
			if (null == gameObject)
			{
				gameObject = (GameObject)Resources.Load("MissionRewardsDlg");
				gameObject = (GameObject)UnityEngine.Object.Instantiate(gameObject);
			}
			_instance = (MissionRewardsDlg)gameObject.GetComponent("MissionRewardsDlg");
		}
		return _instance;
	}

	public virtual void Start()
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.Dialog);
		TotrialCenter.instance.goToStep9();
		OverlayManager.instance().push(gameObject);
	}

	public virtual void addMission(Mission mis)
	{
		MissionRewardsDlg missionRewardsDlg = this;
		// Duplicates are found with Boo runtime equality, so adding the same mission twice leaves
		// the queue unchanged.
		for (int i = 0; i < missions.length; i++)
		{
			if (RuntimeServices.EqualityOperator(missions[i], mis))
			{
				return;
			}
		}
		missions.Add(mis);
		missionRewardsDlg._processMissions();
	}

	private void _setGui(Mission mis)
	{
		misName.Text = mis.def._name;
		uiBonuses.Init(mis);
	}

	private bool _processMissions()
	{
		bool flag = true;
		bool flag2;
		// Returns false when isShown is set or the queue is empty, which onOkBtn takes as the
		// signal to close; otherwise missions[0] is displayed but stays in the queue.
		if (flag == isShown || 0 == missions.length)
		{
			flag2 = false;
		}
		else
		{
			MissionRewardsDlg missionRewardsDlg = this;
			object obj = missions[0];
			if (!(obj is Mission))
			{
				// Array elements are untyped objects, so an entry that is not a Mission is coerced
				// before the cast.
				obj = RuntimeServices.Coerce(obj, typeof(Mission));
			}
			missionRewardsDlg._setGui((Mission)obj);
			flag2 = true;
		}
		return flag2;
	}

	public virtual void onOkBtn()
	{
		MissionRewardsDlg missionRewardsDlg = this;
		object obj = missions[0];
		if (!(obj is Mission))
		{
			obj = RuntimeServices.Coerce(obj, typeof(Mission));
		}
		Mission mission = (Mission)obj;
		// Bonus is granted before Finish removes the mission, and the harvest is fed to mission
		// progress too; INFO is saved here, as Finish saves only BATTLE.
		Game.instance.myNation.s_basicInfo.add(mission.def.bonus);
		MissionManager.getInstance().Process("Harvest", (DefBase)mission.def.bonus.GetOutput());
		Game.instance.save(true, "INFO", false);
		MissionManager.getInstance().Finish(mission.s_ID);
		TotrialCenter.instance.goToStep10();
		TotrialCenter.instance.goToStep24();
		TotrialCenter.instance.goToStep30();
		// The head stays queued until this point, so missions[0] above is the mission whose reward
		// was just granted.
		missions.Remove(mission);
		isShown = false;
		// The stack is popped only when the dialog closes; it stays open for the next mission, and
		// Start pushed it only once.
		if (!missionRewardsDlg._processMissions())
		{
			missionRewardsDlg._destroy();
			OverlayManager.instance().pop(gameObject);
		}
	}

	private void _destroy()
	{
		UnityEngine.Object.DestroyObject(gameObject);
	}

	public virtual void onAndroidHome()
	{
		// The Android home button acts as OK and accepts the current reward.
		onOkBtn();
	}
}
