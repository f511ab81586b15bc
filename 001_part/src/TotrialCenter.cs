/*
 * Runs a numbered, step-by-step guided sequence of on-screen hints and keeps it as a single
 * instance that survives scene loads. startTotrial reads the saved step from the nation's mission
 * group, moves it back to a step that can be rebuilt, and dispatches to the matching stepN method
 * by name. Each goToStepN runs only when the current step is the expected predecessor, then
 * advances and calls stepN. Most stepN methods hide the previous hint object, reparent the next
 * one under a live UI element, adjust depths or the mask, and save the new step. Query methods let
 * other code gate UI on step thresholds, and finishing or skipping moves the step past finalStep.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class TotrialCenter : MonoBehaviour
{
    /// <summary>
    /// Shortcut to the shared Account, read here only for the player id, the player name and, in
    /// skip, its state.
    /// </summary>
    Account account{get{return Account.instance;}}
    /// <summary>
    /// Current position in the sequence, mirrored into s_missionGroup.s_totrial by
    /// updateTotrialStepForSave. Values above finalStep mean done: step0 can set finalStep+1, while
    /// step37 and skip set finalStep+100.
    /// </summary>
    private int totrialStep;
    /// <summary>
    /// Set to 37 in the constructor. isFinished and the early exit in startTotrial both compare
    /// against it.
    /// </summary>
    private int finalStep;
    /// <summary>
    /// Makes the install and session_start events fire at most once per component lifetime. Because
    /// the object survives scene loads, later startTotrial calls do not report them again.
    /// </summary>
    private bool sessionReported;
    /// <summary>
    /// mask is switched on by steps that shade the screen behind a highlighted control. step19 also
    /// zeroes the alpha of its tk2dSlicedSprite.
    /// </summary>
    public GameObject maskAnchor;
    public GameObject mask;
    /// <summary>
    /// Hint objects, one per step that shows something. They start as children of this object, are
    /// hidden in Awake and get reparented under scene UI when their step runs. Fields exist only
    /// for the numbers listed, and step35 and step36 show objStep34 and objStep35.
    /// </summary>
    public GameObject objStep0;
    public GameObject objStep1;
    public GameObject objStep2;
    public GameObject objStep3;
    public GameObject objStep4;
    public GameObject objStep5;
    public GameObject objStep6;
    public GameObject objStep7;
    public GameObject objStep8;
    public GameObject objStep9;
    public GameObject objStep10;
    public GameObject objStep11;
    public GameObject objStep12;
    public GameObject objStep13;
    public GameObject objStep14;
    public GameObject objStep15;
    public GameObject objStep16;
    public GameObject objStep17;
    public GameObject objStep18;
    public GameObject objStep19;
    public GameObject objStep20;
    public GameObject objStep22;
    public GameObject objStep24;
    public GameObject objStep25;
    public GameObject objStep26;
    public GameObject objStep27;
    public GameObject objStep28;
    public GameObject objStep29;
    public GameObject objStep31;
    public GameObject objStep32;
    public GameObject objStep34;
    public GameObject objStep35;

    [System.NonSerialized]
    public static TotrialCenter instance;

    /// <summary>
    /// Returns the existing instance if there is one. Otherwise it instantiates the "Totrial"
    /// prefab from Resources and takes its TotrialCenter component. Awake on the new copy already
    /// assigns instance, and the assignment here stores the same component again.
    /// </summary>
    public static TotrialCenter instanceFirstCall()
    {
        if(null != instance) return instance;
        Log.Debug("FirstCall");
        GameObject pref = (GameObject)Resources.Load("Totrial");
        instance = (TotrialCenter)Instantiate(pref).GetComponent("TotrialCenter");
        return instance;
    }

    /// <summary>
    /// Last-awakened copy wins the static slot. All direct children are deactivated so that no hint
    /// is visible until its step turns it on.
    /// </summary>
    public void Awake()
    {
        instance = this;
        for (int i = 0; i < transform.childCount; i++)
            transform.GetChild(i).gameObject.SetActiveRecursively(false);
    }

    public void Start()
    {
        // Keeps the component and its hint objects alive across scene loads, so the step and
        // references such as stepArrow carry into the Battle scene.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// MissionBar world z saved by step1 and step10 before they move the bar to -5; goToStep2 and
    /// goToStep11 write it back. The int cast drops any fraction, so a z of -2.5 comes back as -2.
    /// </summary>
    private int objZ;
    /// <summary>
    /// Children of objStep19 that step19 reparents onto battle UI parts. step20 hides them again.
    /// </summary>
    private Transform text0;
    private Transform text1;
    private Transform text2;
    /// <summary>
    /// Arrow of the current step. The following step destroys it, so it must hold the right object
    /// when that step runs.
    /// </summary>
    private GameObject stepArrow;
    /// <summary>
    /// Mask child of objStep27 that step27 detaches to the scene root. step28 destroys it.
    /// </summary>
    private GameObject stepMask;
    /// <summary>
    /// Temporary z of a highlighted object for later restoration. step22/step23 use it for cell1,
    /// and step31/step32 use it for pvpBtn. step32 resets it to 0 after use.
    /// </summary>
    private int tmpInt;
    private Transform tmpText;
    /// <summary>
    /// World z of the toolbar up button, saved in step35 and written back in step36.
    /// </summary>
    public float upZ;

    /// <summary>
    /// Coroutine entry point that waits one second and then reads the saved step. It reports
    /// session analytics once and exits early if the sequence is finished or the account state is
    /// 3. Otherwise it hides the toolbar, normalizes the step outside the Battle scene, possibly
    /// reshows the toolbar, and dispatches to the matching stepN.
    /// </summary>
    public IEnumerator startTotrial()
    {
        // Always true. It is compared with isCanShowMainToolBarLeft below, so the toolbar is shown
        // exactly when that check returns true.
        bool false1 = true;
        yield return new WaitForSeconds(1);
        totrialStep = Game.instance.myNation.s_missionGroup.s_totrial;
        if (!sessionReported) {
            sessionReported = true;
            // No events are sent once the saved step has reached finalStep. A saved 0 also counts
            // as a fresh install.
            if (!(totrialStep >= finalStep)) {
                if (totrialStep == 0)
                    AnalyticsReporter.reportEvent("install");
                AnalyticsReporter.reportEvent("session_start");
            }
        }
        // Exits when the step is past finalStep, for example 38 or 137, or when skip has put the
        // account in state 3. Setting finalStep+100 makes isFinished true. A saved value of
        // exactly 37 does not exit here and is dispatched to step37.
        if (finalStep < totrialStep || (int)Account.instance.state == 3) {
            totrialStep = finalStep + 100;
	        yield break;
        }

        NotificationCenter.DefaultCenter.PostNotification (this, "hideMainToolbar");
        // Outside the Battle scene, each saved step is pulled back to the first step of its stage
        // so that stage's hint can be rebuilt. For example, a saved 6 becomes 5 and step5 runs
        // again. In Battle the raw value is dispatched unchanged, and values with no case, such as
        // 37, are also left unchanged.
        if("Battle" != Application.loadedLevelName)switch (totrialStep) {
			case 0:
				break;
			case 1:
			case 2:
				totrialStep = 1;
				break;
			case 3:
			case 4:
				totrialStep = 3;
				break;
			case 5:
			case 6:
				totrialStep = 5;
				break;
			case 7:
			case 8:
				totrialStep = 7;
				break;
			
			// A saved 9 drops back to 8 and returns without dispatching, so nothing is shown until
			// goToStep9 is called with the step at 8.
			case 9:
				totrialStep = 8;
				yield break;
			case 10:
				break;
			// Any save in the range 11 to 22 restarts from 12, which is step12 with the battle
			// button hint.
			case 11:
			case 12:
			case 13:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 19:
			case 20:
			case 21:
			case 22:
				totrialStep = 12;
				break;
			case 23:
				// Saved 23 stays at 23 only when mission "1002" is finished or all of it checks as
				// finished. Otherwise it returns to 12. getMissionByID must find "1002" here or
				// the call fails.
				if(!Game.instance.myNation.s_missionGroup.IsFinished("1002") && !Game.instance.myNation.s_missionGroup.getMissionByID("1002").CheckIsFinishedAll()) totrialStep = 12;
				break;
			case 24:
			case 25:
				totrialStep = 24;
				break;
			case 26:
			case 27:
				totrialStep = 26;
				break;
			case 28:
			case 29:
				totrialStep = 28;
				break;
			case 30:
			case 31:
			case 32:
				totrialStep = 31;
				break;
			case 33:
			case 34:
				totrialStep = 34;
				break;
			case 35:
			case 36:
				totrialStep = 35;
				break;
		}
		// Shows the main toolbar when the step is 12 to 14 or at least 30, matching
		// isCanShowMainToolBarLeft.
		if(false1 == isCanShowMainToolBarLeft()) NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
        // Dispatches by method name. With a step of 12 this calls step12. Every value from 0 to 37
        // has a matching stepN method.
        gameObject.SendMessage("step"+totrialStep);
    }

    /// <summary>
    /// Runs only when the step is exactly 1, so repeated or out-of-order calls are ignored. It puts
    /// MissionBar back at the z saved by step1 before showing step2. The other goToStepN methods
    /// follow the same guard-then-increment pattern.
    /// </summary>
    public void goToStep2()
    {
        if (1 != totrialStep) return;
        totrialStep++;
        Vector3 missionBarPos = GameObject.Find("MissionBar").transform.position;
        missionBarPos.z = objZ;
        GameObject.Find("MissionBar").transform.position = missionBarPos;
        step2();
    }

    public void goToStep3()
    {
        if (2 != totrialStep) return;
        totrialStep++;
        step3();
    }

    public void goToStep4()
    {
        if (3 != totrialStep) return;
        totrialStep++;
        step4();
    }

    public void goToStep5()
    {
        if (4 != totrialStep) return;
        totrialStep++;
        step5();
    }

    public void goToStep6()
    {
        if (5 != totrialStep) return;
        totrialStep++;
        step6();
    }

    public void goToStep7()
    {
        // Accepts 5 or 6, so the speed-up hint of step6 can be bypassed and both paths land on 7.
        if (5 != totrialStep && 6 != totrialStep) return;
        totrialStep = 7;
        step7();
    }

    /// <summary>
    /// Goes from 8 back to 7. The 90 degree turn cancels the 270 applied in step8 (270+90=360), so
    /// the arrow does not keep turning when step8 runs again.
    /// </summary>
    public void goBackStep7()
    {
        Log.Debug("GoBackStep7 :" + totrialStep);
        if (8 != totrialStep) return;
        totrialStep = 7;
        objStep8.transform.Rotate(new Vector3(0, 0, 90));
        objStep8.SetActiveRecursively(false);
        step7();
    }

    public void goToStep8()
    {
        Log.Debug("GoToStep8 :" + totrialStep);
        if (7 != totrialStep) return;
        totrialStep++;
        step8();
    }

    public void goToStep9()
    {
        if (8 != totrialStep) return;
        totrialStep++;
        step9();
    }

    /// <summary>
    /// Goes from 10 back to 9. objStep10 is put back under this object so it no longer hangs off
    /// the mission bar, then hidden before step9 rebuilds its hint.
    /// </summary>
    public void goBackStep9()
    {
        if (10 != totrialStep) return;
        totrialStep--;
        objStep9.transform.Rotate(new Vector3(0, 0, 270));
        objStep10.transform.parent = transform;
        objStep10.transform.Rotate(new Vector3(0, 0, 180));
        objStep10.SetActiveRecursively(false);
        step9();
    }

    public void goToStep10()
    {
        if (9 != totrialStep) return;
        totrialStep++;
        step10();
    }

    public void goToStep11()
    {
        if (10 != totrialStep) return;
        totrialStep++;
        // Puts MissionBar back at the z that step10 saved in objZ.
        Vector3 missionBarPos = GameObject.Find("MissionBar").transform.position;
        missionBarPos.z = objZ;
        GameObject.Find("MissionBar").transform.position = missionBarPos;
        step11();
    }

    public void goToStep12()
    {
        if (11 != totrialStep) return;
        totrialStep++;
        step12();
    }

    /// <summary>
    /// Goes from 13 back to 12. objStep13 gets 180 degrees on top of the 180 from step13, for a
    /// full turn. objStep12 gets 270 on top of 90, so step12 can apply its 90 again from a clean
    /// angle.
    /// </summary>
    public void goBackStep12()
    {
        if (13 != totrialStep) return;
        totrialStep = 12;
        objStep13.transform.parent = transform;
        objStep13.transform.Rotate(new Vector3(0, 0, 180));
        objStep13.SetActiveRecursively(false);
        objStep12.transform.Rotate(new Vector3(0, 0, 270));
        step12();
    }

    public void goToStep13()
    {
        if (12 != totrialStep) return;
        totrialStep++;
        step13();
    }

    /// <summary>
    /// Goes from 14 back to 13. The 180 on objStep14 cancels the one from step14. The 180 on
    /// objStep13 cancels its earlier turn before step13 adds 180 again.
    /// </summary>
    public void goBackStep13()
    {
        if (14 != totrialStep) return;
        totrialStep = 13;
        objStep14.transform.parent = transform;
        objStep14.transform.Rotate(new Vector3(0, 0, 180));
        objStep14.SetActiveRecursively(false);
        objStep13.transform.Rotate(new Vector3(0, 0, 180));
        step13();
    }

    public void goToStep14()
    {
        if (13 != totrialStep) return;
        totrialStep++;
        step14();
    }

    public void goToStep15()
    {
        if (14 != totrialStep) return;
        totrialStep++;
        step15();
    }

    public void goToStep16()
    {
        if (15 != totrialStep) return;
        totrialStep++;
        step16();
    }

    public void goToStep17()
    {
        if (16 != totrialStep) return;
        totrialStep++;
        step17();
    }

    public void goToStep18()
    {
        if (17 != totrialStep) return;
        totrialStep++;
        step18();
    }

    public void goToStep19()
    {
        if (18 != totrialStep) return;
        totrialStep++;
        step19();
    }

    /// <summary>
    /// No goToStep20 exists: step20 moves the step from 19 to 20 itself, so this accepts 20.
    /// </summary>
    public void goToStep21()
    {
        if (20 != totrialStep) return;
        totrialStep++;
        step21();
    }

    public void goToStep22()
    {
        if (21 != totrialStep) return;
        totrialStep++;
        step22();
    }

    public void goToStep23()
    {
        if (22 != totrialStep) return;
        totrialStep++;
        step23();
    }

    public void goToStep24()
    {
        if (23 != totrialStep) return;
        totrialStep++;
        step24();
    }

    public void goToStep25()
    {
        if (24 != totrialStep) return;
        totrialStep++;
        step25();
    }

    public void goToStep26()
    {
        if (25 != totrialStep) return;
        totrialStep++;
        step26();
    }

    public void goToStep27()
    {
        if (26 != totrialStep) return;
        totrialStep++;
        step27();
    }

    /// <summary>
    /// Accepts 26 or 27 and sets the step to 28, so this step can be reached with or without
    /// passing through step 27.
    /// </summary>
    public void goToStep28()
    {
        if (26 != totrialStep && 27 != totrialStep) return;
        totrialStep = 28;
        step28();
    }

    /// <summary>
    /// Goes from 29 back to 28. The 90 degree turn cancels the 270 from step29, the same pattern as
    /// goBackStep7.
    /// </summary>
    public void goBackStep28()
    {
        if (29 != totrialStep) return;
        totrialStep = 28;
        objStep29.transform.Rotate(new Vector3(0, 0, 90));
        objStep29.SetActiveRecursively(false);
        step28();
    }

    public void goToStep29()
    {
        if (28 != totrialStep) return;
        totrialStep++;
        step29();
    }

    public void goToStep30()
    {
        if (29 != totrialStep) return;
        totrialStep++;
        step30();
    }

    public void goToStep31()
    {
        if (30 != totrialStep) return;
        totrialStep++;
        step31();
    }

    public void goToStep32()
    {
        if (31 != totrialStep) return;
        totrialStep++;
        step32();
    }

    public void goToStep33()
    {
        if (32 != totrialStep) return;
        totrialStep++;
        step33();
    }

    public void goToStep34()
    {
        if (33 != totrialStep) return;
        totrialStep++;
        step34();
    }

    public void goToStep35()
    {
        if (34 != totrialStep) return;
        totrialStep++;
        step35();
    }

    public void goToStep36()
    {
        if (35 != totrialStep) return;
        totrialStep++;
        step36();
    }

    public void goToStep37()
    {
        if (36 != totrialStep) return;
        totrialStep++;
        step37();
    }

    /// <summary>
    /// If mission "1001" is finished or no longer new, the sequence is skipped by storing
    /// finalStep+1 (38) and showing the toolbar. Otherwise it schedules the welcome dialog and
    /// stores step 1. It does not call step1 itself.
    /// </summary>
    public void step0()
    {
		bool b=true;
		var self_=this;
		Log.Debug("id : " + self_.account.player_id);
		Log.Debug("name : " + self_.account.player_name);
		if(b == Game.instance.myNation.s_missionGroup.IsFinished("1001")||!((Mission)Game.instance.myNation.s_missionGroup.getMissionByID("1001")).isNew){
			totrialStep=finalStep+1;
			self_.updateTotrialStepForSave();
			NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
		}else{
			StartCoroutine("delayedWelcom");	
			totrialStep++;
			self_.updateTotrialStepForSave();
		}
    }
	
	/// <summary>
	/// Waits 1.8 seconds, reports the panel event, and opens the WelcomeDlg prefab with the player
	/// name. It then starts the farm order through autoProduceOrderInFarm.
	/// </summary>
	public IEnumerator delayedWelcom(){
		yield return new WaitForSeconds(1.8f);
		AnalyticsReporter.reportEvent("FTUE005_WelcomePanelShow");
		GameObject welcomePrefab = (GameObject)Resources.Load("gslPrefab/WelcomeDlg");
		WelcomeDlg welcomeDlg = (WelcomeDlg)Instantiate(welcomePrefab).GetComponent("WelcomeDlg");
		welcomeDlg.Init(account.player_name);
		autoProduceOrderInFarm();
	}
	
	/// <summary>
	/// Finds the scene object by its exact clone name and treats its MapDecor model as a Building.
	/// If the production state has no owner building, it links one before producing "RO400". If the
	/// object is absent, Find returns null and the call fails.
	/// </summary>
	void autoProduceOrderInFarm(){
		MapDecor decor=(MapDecor)GameObject.Find("RB4_0_prefab(Clone)").GetComponent(typeof(MapDecor));
		Building building = (Building)decor.model;
		if (null == building.s_productionState.building) building.s_productionState.building = building;
		building.s_productionState.produce("RO400");
	}

    public void step1()
    {
		Transform local5;
		Vector3 vector;
		Vector3 vector2;
		Vector3 vector3;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE01_WelcomePanelClicked");	
		// Attaches the hint under the first grandchild of the mission bar, then sets local z to -5
		// and local x to -80.
		objStep1.transform.parent = MissionBar.instance.gameObject.transform.GetChild(0).GetChild(0);
		//navbar position
		vector = objStep1.transform.localPosition;
		vector.z = -5;
		objStep1.transform.localPosition = vector;
		vector3 = objStep1.transform.localPosition;
		vector3.x = -80;
		objStep1.transform.localPosition = vector3;
		
        objStep1.SetActiveRecursively(true);
        maskAnchor.active= true;
        mask.SetActiveRecursively(true);
        // Saves the MissionBar z in objZ and moves the bar to z -5. goToStep2 restores it, so the
        // two must run in that order.
        local5 = GameObject.Find("MissionBar").transform;
        objZ = (int)local5.position.z;
        vector2 = local5.position;
        vector2.z = -5;
        local5.position = vector2;
        self_.updateTotrialStepForSave();
    }

    public void step2()
    {
        Transform local9;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE02_Mission1001First");
        // Turns off the mask that step1 enabled, then pins objStep2 to backBtn at local (0, 0,
        // -4).
        mask.SetActiveRecursively(false);
        objStep1.SetActiveRecursively(false);
        local9 = GameObject.Find("backBtn").transform;
        objStep2.SetActiveRecursively(true);
        objStep2.transform.parent = local9;
        objStep2.transform.localPosition = new Vector3(0, 0, -4);
        self_.updateTotrialStepForSave();
    }

    public void step3()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE03_Mission1001Ok");	
        objStep2.SetActiveRecursively(false);
        objStep3.transform.parent = GameObject.Find("MB0_0_0_prefab(Clone)").transform;
        objStep3.transform.localPosition = new Vector3(-120, 50, -5);
        objStep3.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step4()
    {
		Vector3 localPosition;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE04_BarracksProduce");	
        objStep3.SetActiveRecursively(false);
        mask.SetActiveRecursively(true);
        // Puts the scroll in its guided mode. step25 sets the same mode again.
        ZalsarioScroll.instance.setTotrialMode(true);
        // Parents the hint under the first child of the producing dialog's scroll view. World y
        // and z are copied from that parent while x is kept, and the first child's local y is
        // zeroed.
        objStep4.transform.parent = ProducingDlg.instance.scrollView.transform.GetChild(0).transform;
        objStep4.transform.position = new Vector3(objStep4.transform.position.x, objStep4.transform.parent.position.y, objStep4.transform.parent.position.z);
        localPosition = objStep4.transform.GetChild(0).transform.localPosition;
        localPosition.y = 0;
        objStep4.transform.GetChild(0).transform.localPosition = localPosition;
        objStep4.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }
	
    public void step5()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE05_BarracksOrder");
        objStep4.SetActiveRecursively(false);
        mask.SetActiveRecursively(false);
        objStep5.transform.parent = GameObject.Find("MB0_0_0_prefab(Clone)").transform;
        objStep5.transform.localPosition = new Vector3(0, 150, -2);
        objStep5.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step6()
    {
		float num13;
		Vector3 localPosition2;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE06_BarracksInfor");
        objStep5.SetActiveRecursively(false);
        // Finds the finish-now button by name; it fails if the speed-up dialog is not open.
        GameObject finishNowBtn  = GameObject.Find("btnFinishNowWith");
        objStep6.transform.parent = finishNowBtn.transform;
        objStep6.transform.localPosition = new Vector3(-150, -100, -2);
        objStep6.SetActiveRecursively(true);
        mask.SetActiveRecursively(true);
		// After the dialog's z layer is set, the button is moved 50 further along local z. For
		// example, a local z of 0 becomes -50.
		Global.InitZLayer(GameObject.Find("SpeedUpDlg(Clone)"), Global.ZLayerType.SecondaryChrome);
		num13 = finishNowBtn.transform.localPosition.z-50;
		localPosition2 = finishNowBtn.transform.localPosition;
		localPosition2.z = num13;
		finishNowBtn.transform.localPosition = localPosition2;
        self_.updateTotrialStepForSave();
    }

    public void step7()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE07_OrderAcc");	
        // Null checks let this run whether the player came through step 5, through step 6, or
        // through goBackStep7.
        if (objStep5!=null) objStep5.SetActiveRecursively(false);
        if (objStep6!=null) objStep6.SetActiveRecursively(false);
        mask.SetActiveRecursively(false);
        objStep7.transform.parent = GameObject.Find("MB0_0_0_prefab(Clone)").transform;
        objStep7.transform.localPosition = new Vector3(0, 300, 0);
        objStep7.SetActiveRecursively(true);
        MapDecor mapDecor = (MapDecor)(objStep7.transform.parent.GetComponent("MapDecor") as MapDecor);
        Building building = (Building)mapDecor.model;
        // A production still BUSY is switched straight to REAP, so the order does not have to wait
        // for its timer here.
        if (ProductionState.STATE.BUSY == building.s_productionState.state)
            building.s_productionState.state = ProductionState.STATE.REAP;
        self_.updateTotrialStepForSave();
    }

    public void step8()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE08_OrderFinish");	
        objStep7.SetActiveRecursively(false);
        // Turned 270 degrees here. goBackStep7 turns it 90 to cancel this before step8 runs again.
        objStep8.transform.Rotate(new Vector3(0, 0, 270));
        objStep8.transform.parent = GameObject.Find("acceptBtn").transform;
        objStep8.transform.localPosition = new Vector3(-100, 0, 0);
        objStep8.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step9()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE09_LoctionOk");	
        if (objStep8!=null) objStep8.SetActiveRecursively(false);
        objStep9.SetActiveRecursively(true);
        objStep9.transform.parent = GameObject.Find("okBtn").transform;
        objStep9.transform.Rotate(new Vector3(0, 0, 0));
        objStep9.transform.localPosition = new Vector3(0, -100, 0);
        self_.updateTotrialStepForSave();
    }

    public void step10()
    {
        Transform local25;
		Vector3 position2;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE10_Mission1001Finish");	
        if (objStep9!=null) objStep9.SetActiveRecursively(false);
        // Same anchor as step1, with the arrow turned 90 and placed at local (100, 0, -5).
        objStep10.transform.parent = MissionBar.instance.gameObject.transform.GetChild(0).GetChild(0);
        objStep10.transform.Rotate(new Vector3(0, 0, 90));
        objStep10.transform.localPosition = new Vector3(100, 0, -5);
        objStep10.SetActiveRecursively(true);
        mask.SetActiveRecursively(true);
        // Saves MissionBar z into objZ and moves the bar to -5 again. goToStep11 writes it back.
        local25 = GameObject.Find("MissionBar").transform;
        objZ = (int)local25.position.z;
        position2 = local25.position;
        position2.z = -5;
        local25.position = position2;
        self_.updateTotrialStepForSave();
    }

    public void step11()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE11_Mission1001Commit");	
        if (objStep10!=null) objStep10.SetActiveRecursively(false);
        mask.SetActiveRecursively(false);
        objStep11.transform.parent = GameObject.Find("backBtn").transform;
        objStep11.transform.localPosition = new Vector3(0, 20, -5);
        objStep11.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step12()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE12_Mission1002First");	
        if (objStep11!=null) objStep11.SetActiveRecursively(false);
        NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
        // Points at battleBtn and hides pvpBtn and socialBtn. step31 looks up pvpBtn again by
        // name, so it must be active by then.
        objStep12.transform.parent = GameObject.Find("battleBtn").transform;
        objStep12.transform.localPosition = new Vector3(100, 0, 0);
        objStep12.transform.Rotate(new Vector3(0, 0, 90));
        objStep12.SetActiveRecursively(true);
        GameObject pvpBtn = GameObject.Find("pvpBtn");
        pvpBtn.active= false;
        GameObject socialBtn = GameObject.Find("socialBtn");
        socialBtn.active= false;
        self_.updateTotrialStepForSave();
    }

    public void step13()
    {
        Transform transform;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE13_CampaignsIcon");	
        objStep12.SetActiveRecursively(false);
        // Looks among MAP_1's direct children for one named "button". If none is found, the hint
        // stays parented to MAP_1 itself.
        Transform local19 = GameObject.Find("MAP_1").transform;
        for (int i = 0; i < local19.childCount; i++)
        {
            transform = local19.GetChild(i);
            if ("button" == transform.gameObject.name)
            {
                local19 = transform;
                break;
            }
        }
        objStep13.transform.parent = local19;
        objStep13.transform.Rotate(new Vector3(0, 0, 180));
        objStep13.transform.localPosition = new Vector3(0, 100, -3);
        objStep13.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step14()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE14_EnemyIcon");	
        if (objStep13!=null) objStep13.SetActiveRecursively(false);
        objStep14.transform.parent = GameObject.Find("buttonContainer").transform.GetChild(0);
        objStep14.transform.Rotate(new Vector3(0, 0, 180));
        objStep14.transform.localPosition = new Vector3(0, 100, -3);
        objStep14.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step15()
    {
		ScrollScript scrollScript = null;
		Transform cellsContent = null;
		int thisInt;
		Transform selectionUI;
		int indexPanel;
		Transform transform3;
		Transform nameArrow;
		Transform descLabel;
		Vector3 vector;
		Vector3 vector2;
		Vector3 vector4;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE15_PVE1-1Clicked");
        // For every child named "selectionUI", it is moved to world z -10 and each of its children
        // to z 100. The "cells" child has its scrolling locked and its first child moved to -10.
        // cellsContent keeps the last such content found, and remains null if none exists.
        Transform lineUpPanel = GameObject.Find("lineupPanel").transform;
		for(thisInt=0;thisInt<lineUpPanel.childCount;thisInt++){
			selectionUI = lineUpPanel.GetChild(thisInt);
			if("selectionUI" == selectionUI.gameObject.name){
				vector = selectionUI.position;
				vector.z = -10;
				selectionUI.position = vector;
				for(indexPanel=0;indexPanel < selectionUI.childCount;indexPanel++){
					transform3 = selectionUI.GetChild(indexPanel);
					vector2 = transform3.position;
					vector2.z = 100;
					transform3.position = vector2;
					if("cells" == transform3.gameObject.name){
						scrollScript = (ScrollScript)transform3.GetComponent("ScrollScript");
	                	scrollScript.setLock(true);
						
						cellsContent = transform3.GetChild(0);
						vector4 = cellsContent.position;
						vector4.z = -10;
						cellsContent.position = vector4;
					}
				}
			}
			
		}
		
		
        mask.SetActiveRecursively(true);
		nameArrow = objStep15.transform.GetChild(0);
		descLabel = objStep15.transform.GetChild(1);
        // The hint is parented to the content found above and placed 200 units up. Its description
        // child is turned 180 degrees and its arrow child set to local (80, 80, 0).
        objStep15.transform.parent = cellsContent;
        descLabel.transform.Rotate(new Vector3(0, 0, 180));
        nameArrow.transform.localPosition = new Vector3(80, 80, 0);
        objStep15.transform.localPosition = new Vector3(0, 200, 0);
        objStep15.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step16()
    {
        var self_=this;	
		AnalyticsReporter.reportEvent("FTUE16_MyUnits");	
        mask.SetActiveRecursively(true);
        objStep15.SetActiveRecursively(false);
        // Reverses step15's depth changes using local z. selectionUI and its children go to 0 and
        // the cells content to -0.3; the scroll lock set in step15 is not released here.
        Transform lineUpPanel = GameObject.Find("lineupPanel").transform;
		for(int thisInt=0;thisInt<lineUpPanel.childCount;thisInt++){
			Transform selectionUI = lineUpPanel.GetChild(thisInt);
			if("selectionUI" == selectionUI.gameObject.name){
				Vector3 vector = selectionUI.localPosition;
				vector.z = 0;
				selectionUI.localPosition = vector;
				for(int indexPanel=0;indexPanel<selectionUI.childCount;indexPanel++){
					Transform transform2 = selectionUI.GetChild(indexPanel);
					Vector3 vector2 = transform2.localPosition;
					vector2.z = 0;
					transform2.localPosition = vector2;
					if("cells" == transform2.gameObject.name){
						Vector3 vector4 = transform2.GetChild(0).localPosition;
						vector4.z = -0.3f;
						transform2.GetChild(0).localPosition = vector4;
					}
				}
			}
		}
		//find submit btn
		for(int index=0;index<lineUpPanel.childCount;index++){
			Transform transform3 = lineUpPanel.GetChild(index);
			if("Anchor_LR_btn" == transform3.gameObject.name){
				for(int indexPanel=0;indexPanel<transform3.childCount;indexPanel++){
					Transform submitBtn = transform3.GetChild(indexPanel);
					if("btnSubmit" == submitBtn.gameObject.name){
		                Vector3 vector3 = submitBtn.position;
		                vector3.z = -10;
		                submitBtn.position = vector3;
						Transform nameArrow = objStep16.transform.GetChild(1);
						Transform descLabel = objStep16.transform.GetChild(0);
		                objStep16.transform.parent = submitBtn;
		                nameArrow.transform.Rotate(new Vector3(0, 0, 180));
		                descLabel.transform.localPosition = new Vector3(-80, 80, 0);
		                objStep16.transform.position = new Vector3(submitBtn.position.x,submitBtn.position.y+100,submitBtn.position.z);
						break;
					}
				}
			}
		}
        objStep16.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    /// <summary>
    /// Pass-through: it acts only if the step is 17, then chains into step18 and step19. For
    /// example, goToStep17 from 16 ends at 19 with step19's hints showing.
    /// </summary>
    public void step17()
    {
        goToStep18();
    }

    public void step18()
    {
        goToStep19();
    }

    public void step19()
    {
		tk2dSlicedSprite btnBGAlpha;
		Color color;
		Transform transform11;
		Transform transform12;
		Transform backBtnTransform;
		tk2dButton tk2DButton;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE19_Fight");
        objStep18.SetActiveRecursively(false);
        objStep19.SetActiveRecursively(true);
        mask.SetActiveRecursively(false);
        // The mask is deactivated and its sprite alpha set to 0. Later steps that reactivate the
        // mask keep this alpha.
        btnBGAlpha = (tk2dSlicedSprite)mask.GetComponent("tk2dSlicedSprite");
        color = btnBGAlpha.color;
        float num75 = 0;
        color.a = num75;
        btnBGAlpha.color = color;
        // Hint children 1 to 3 are moved onto the unit info board, the skill panel and _backBtn at
        // fixed local offsets with z -80.
        text0 = objStep19.transform.GetChild(1);
        text1 = objStep19.transform.GetChild(2);
        text2 = objStep19.transform.GetChild(3);
        transform11 = GameObject.Find("Anchor_UL_FightingUnitInfoBoard").transform;
        text0.parent = transform11;
        text0.localPosition = new Vector3(11, -845, -80);
        transform12 = GameObject.Find("skillPanel").transform;
        text1.parent = transform12;
        text1.localPosition = new Vector3(-168, 160, -80);
        backBtnTransform = GameObject.Find("_backBtn").transform;
        text2.parent = backBtnTransform;
        text2.localPosition = new Vector3(-440, 41, -80);
        // Releasing child 0's button runs step20, which is how the step goes from 19 to 20.
        tk2DButton = (tk2dButton)objStep19.transform.GetChild(0).GetComponent("tk2dButton");
        tk2DButton.ButtonUpEvent += delegate(tk2dButton o) {
            step20();
        };
        self_.updateTotrialStepForSave();
    }

    public void step20()
    {
        var self_ = this;
		AnalyticsReporter.reportEvent("FTUE20_FightTips");	
        text0.gameObject.SetActiveRecursively(false);
        text1.gameObject.SetActiveRecursively(false);
        text2.gameObject.SetActiveRecursively(false);
        objStep19.SetActiveRecursively(false);
        // Increments without a guard, so the step rises by one on every call. The battle manager
        // is asked to submit a unit, then the arrow is attached to the pref_FU230 clone only if it
        // exists.
        totrialStep++;
        objStep20.SetActiveRecursively(true);
        stepArrow = GameObject.Find("step20/TotrialArrow");
		tmpText = GameObject.Find("step20/text").transform;
		BattleManager battleManager =BattleManager.findInstance();
        battleManager.onSubmitUnit();
        GameObject unitObj = GameObject.Find("pref_FU230(Clone)");
        if(null != unitObj){
			Transform pref_FU230 = unitObj.transform;
			stepArrow.transform.parent = pref_FU230;
			stepArrow.transform.localPosition = new Vector3(100, 0, -10);
	        // Places the hint 210 right and 50 below the unit, then forces its world z to 0.
	        objStep20.transform.position = pref_FU230.transform.position+new Vector3(210, -50, 0);
	        objStep20.transform.position = new Vector3(objStep20.transform.position.x,objStep20.transform.position.y,0);
		}
        self_.updateTotrialStepForSave();
    }

    public void step21()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE21_AttackEnemy");	
        // Removes the step 20 hint and arrow, then writes tmpInt into the unit's local z.
        UnityEngine.Object.DestroyObject(objStep20);
        UnityEngine.Object.DestroyObject(stepArrow);
        Transform unitTransform = GameObject.Find("pref_FU230(Clone)").transform;
        Vector3 unitPos = unitTransform.localPosition;
        unitPos.z = tmpInt;
        unitTransform.localPosition = unitPos;
        self_.updateTotrialStepForSave();
    }

    public void step22()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE22_TipSkill");	
        // Closes an open skill help dialog first. cell1's z is saved to tmpInt before moving it to
        // -10, so step23 can put it back.
        GameObject skillHelpDlg = GameObject.Find("SkillHelpDlg(Clone)");
        if (skillHelpDlg != null) UnityEngine.Object.DestroyObject(skillHelpDlg);
        objStep22.SetActiveRecursively(true);
        GameObject cell1 = GameObject.Find("stretch/cell1");
        tmpInt = (int)cell1.transform.position.z;
        Vector3 cellPos = cell1.transform.position;
        cellPos.z = -10;
        cell1.transform.position = cellPos;
        stepArrow = GameObject.Find("step22/TotrialArrow");
        stepArrow.transform.parent = cell1.transform;
        stepArrow.transform.position = cell1.transform.position;
        // The arrow starts on cell1, is raised 150 on y and pushed 5 further along z. The text is
        // placed 630 right and 200 up of the cell at z -5.
        Vector3 vector = stepArrow.transform.position;
        vector.y = stepArrow.transform.position.y+150;
        stepArrow.transform.position = vector;
        Vector3 vector2 = stepArrow.transform.position;
        vector2.z = stepArrow.transform.position.z-5;
        stepArrow.transform.position = vector2;
        GameObject local = GameObject.Find("step22/text");
        local.transform.position = new Vector3(cell1.transform.position.x+630, cell1.transform.position.y+200, -5);
        self_.updateTotrialStepForSave();
    }

    public void step23()
    {
        var self_ = this; 
		AnalyticsReporter.reportEvent("FTUE23_UsedSkill");	
        // Removes step 22's hint and arrow and restores cell1 to the z saved in tmpInt.
        UnityEngine.Object.DestroyObject(stepArrow);
        UnityEngine.Object.DestroyObject(objStep22);
        GameObject cell1 = GameObject.Find("stretch/cell1");
        Vector3 cellPos = cell1.transform.position;
        cellPos.z = tmpInt;
        cell1.transform.position = cellPos;
        self_.updateTotrialStepForSave();
    }

    public void step24()
    {
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE24_FinishPve1");			
        objStep24.transform.parent = GameObject.Find("MB0_0_0_prefab(Clone)").transform;
        objStep24.transform.localPosition = new Vector3(-120, 50, -5);
        objStep24.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step25()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE25_ClickBarracks");	

        objStep24.SetActiveRecursively(false);
        ZalsarioScroll.instance.setTotrialMode(true);
       	// Starts the dialog's coroutine that brings the FU230 cell into view. The arrow, child 1
       	// of objStep25, is moved under the scroll view's second child.
       	StartCoroutine_Auto(ProducingDlg.instance.focusOnCellByFuId("FU230"));
        objStep25.SetActiveRecursively(true);
        stepArrow = objStep25.transform.GetChild(1).gameObject;
        stepArrow.transform.parent = ProducingDlg.instance.scrollView.transform.GetChild(1).transform;
        stepArrow.transform.localPosition = new Vector3(-180, 0, -10);
        self_.updateTotrialStepForSave();
    }

    public void step26()
    {
        var self_=this;    
		AnalyticsReporter.reportEvent("FTUE26_BarracksOrder");	
        // Destroys the arrow that step25 moved out of objStep25.
        if (stepArrow != null)UnityEngine.Object.DestroyObject(stepArrow);
        objStep25.SetActiveRecursively(false);
        mask.SetActiveRecursively(false);
        objStep26.transform.parent = GameObject.Find("MB0_0_0_prefab(Clone)").transform;
        objStep26.transform.localPosition = new Vector3(0, 150, -2);
        objStep26.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step27()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE27_BarracksInfor");	
        objStep26.SetActiveRecursively(false);
        objStep27.SetActiveRecursively(true);
        // The mask child is detached to the scene root before objStep27 is reparented, so it stays
        // where it was. step28 destroys it.
        stepMask = GameObject.Find("step27/mask");
        stepMask.transform.parent = null;
        GameObject finishNowBtn = GameObject.Find("btnFinishNowWith");
        objStep27.transform.parent = finishNowBtn.transform;
        objStep27.transform.localPosition = new Vector3(-150, -100, -2);
        Global.InitZLayer(GameObject.Find("SpeedUpDlg(Clone)"), Global.ZLayerType.SecondaryChrome);
        // Same depth shift as step6: the finish-now button moves 50 further along local z.
        float num2 = finishNowBtn.transform.localPosition.z-50;
        Vector3 vector = finishNowBtn.transform.localPosition;
        vector.z = num2;
        finishNowBtn.transform.localPosition = vector;
        self_.updateTotrialStepForSave();
    }

    public void step28()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE28_OrderAcc");	
        // Null checks cover arrival from 26, from 27 or through goBackStep28. Like step7, a BUSY
        // production is switched to REAP.
        if (objStep26!=null) objStep26.SetActiveRecursively(false);
        if (objStep27!=null) objStep27.SetActiveRecursively(false);
        if (stepMask!=null) UnityEngine.Object.DestroyObject(stepMask);
        mask.SetActiveRecursively(false);
        objStep28.transform.parent = GameObject.Find("MB0_0_0_prefab(Clone)").transform;
        objStep28.transform.localPosition = new Vector3(0, 300, 0);
        objStep28.SetActiveRecursively(true);
        MapDecor mapDecor = (MapDecor)(objStep28.transform.parent.GetComponent("MapDecor") as MapDecor);
        Building building = (Building)mapDecor.model;
        if (ProductionState.STATE.BUSY == building.s_productionState.state)
            building.s_productionState.state = ProductionState.STATE.REAP;
        self_.updateTotrialStepForSave();
    }

    public void step29()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE29_OrderFinish");	
        objStep28.SetActiveRecursively(false);
        // Turned 270 degrees here. goBackStep28 turns it 90 to cancel this before step29 runs
        // again.
        objStep29.transform.Rotate(new Vector3(0, 0, 270));
        objStep29.transform.parent = GameObject.Find("acceptBtn").transform;
        objStep29.transform.localPosition = new Vector3(-100, 0, 0);
        objStep29.SetActiveRecursively(true);
        self_.updateTotrialStepForSave();
    }

    public void step30()
    {
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE30_LocationOk");	
        if (objStep29!=null) objStep29.SetActiveRecursively(false);
        self_.updateTotrialStepForSave();
        // Reshows the toolbar and moves on immediately: goToStep31 accepts the 30 just stored and
        // runs step31.
        NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
        goToStep31();
    }

    public void step31()
    {
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE31_PvpStep");
        objStep31.SetActiveRecursively(true);
        Transform pvpBtnTransform = GameObject.Find("pvpBtn").transform;
        stepArrow = GameObject.Find("step31/TotrialArrow");
        stepArrow.transform.parent = pvpBtnTransform;
        // The arrow sits 120 to the right of pvpBtn. The button's z is saved in tmpInt before it
        // is brought to -5.
        stepArrow.transform.position = new Vector3(pvpBtnTransform.position.x+120, pvpBtnTransform.position.y, pvpBtnTransform.position.z);
        tmpInt = (int)pvpBtnTransform.position.z;
        Vector3 vector = pvpBtnTransform.position;
        vector.z = -5;
        pvpBtnTransform.position = vector;
        self_.updateTotrialStepForSave();        
        tmpText = GameObject.Find("step31/text").transform;
        tmpText.parent = pvpBtnTransform;
        // Text offset is computed from pvpBtn's own local position (+390, -20) even though the
        // text is now its child. Its world z is then forced to -10.
        tmpText.localPosition = new Vector3(pvpBtnTransform.localPosition.x+390, pvpBtnTransform.localPosition.y-20, pvpBtnTransform.localPosition.z);
        Vector3 vector2 = tmpText.position;
        vector2.z = -10f;
        tmpText.position = vector2;

    }

    public void step32()
    {
		Vector3 vector;
		var self_=this;
		AnalyticsReporter.reportEvent("FTUE32_PvpBoardList");	    	

        if(tmpText!=null)UnityEngine.Object.DestroyObject(tmpText.gameObject);
        objStep31.SetActiveRecursively(false);
        UnityEngine.Object.DestroyObject(stepArrow);
        // pvpBtn's z is restored only when tmpInt is non-zero, so a saved z of 0 leaves the button
        // at -5. Clearing tmpInt afterwards prevents a second restore.
        if (tmpInt != 0)
        {
			vector = GameObject.Find("pvpBtn").transform.position;
			vector.z = tmpInt;
			GameObject.Find("pvpBtn").transform.position = vector;
            tmpInt = 0;
        }
        objStep32.SetActiveRecursively(true);
        // Finds the fight button under PvpUI and brings it to world z -5. It fails if PvpUI is not
        // loaded.
        Transform t = GameObject.Find("PvpUI/fightBtn").transform;
		vector = t.position;
		vector.z = -5;
        t.position = vector;
        stepArrow = objStep32.transform.GetChild(1).gameObject;
        stepArrow.transform.parent = t;
        stepArrow.transform.localPosition = new Vector3(t.localPosition.x, t.localPosition.x - 100, t.localPosition.z);
        self_.updateTotrialStepForSave();
    }

    public void step33()
    {
        var self_=this;
		AnalyticsReporter.reportEvent("FTUE33_PvpFight");	
        // Only cleanup and a save; the next hint comes from goToStep34.
        UnityEngine.Object.DestroyObject(stepArrow);
        objStep32.SetActiveRecursively(false);
        self_.updateTotrialStepForSave();
    }

    public void step34()
    {
        var self_=this;
		// Spawns the second welcome dialog and keeps no reference to it.
		GameObject prefWelcome = (GameObject)Resources.Load("gslPrefab/WelcomeDlg2");
		Instantiate(prefWelcome);   
        self_.updateTotrialStepForSave();
    }

    public void step35()
    {
        var self_=this;
        NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
        // Shows objStep34 for this step. upBtn's z is stored in upZ and the button moved to -5,
        // with the arrow 120 to its left.
        objStep34.SetActiveRecursively(true);

        Transform mainToolBarTransform = GameObject.Find("mainToolbar").transform;
        stepArrow = GameObject.Find("step34/TotrialArrow");
        stepArrow.transform.parent=mainToolBarTransform.transform;
        stepArrow.transform.Rotate(new Vector3(0,0, 270));

        Transform upBtnTransform = GameObject.Find("mainToolbar/Anchor_LR_mainToolbar/upBtn").transform;
        upZ = upBtnTransform.position.z;
		Vector3 vector = upBtnTransform.position;
		vector.z = -5;
        upBtnTransform.position = vector;
        stepArrow.transform.position = new Vector3(upBtnTransform.position.x-120, upBtnTransform.position.y, upBtnTransform.position.z);
        self_.updateTotrialStepForSave();
    }

    public void step36()
    {
        Transform upBtn;
        Transform menuItems;
        Transform setting;
        Vector3 vector;
        Vector3 vector2;
        var self_=this;
        // Restores upBtn to upZ. The main menu dialog must already be open, because its menuItems
        // and setting entries are found by path.
        UnityEngine.Object.DestroyObject(stepArrow);
        objStep34.SetActiveRecursively(false);
        upBtn = GameObject.Find("mainToolbar/Anchor_LR_mainToolbar/upBtn").transform;
        vector = upBtn.position;
        vector.z = upZ;
        upBtn.position = vector;
        objStep35.SetActiveRecursively(true);

        menuItems = GameObject.Find("MainMenuDlg(Clone)/dlg/menuItems").transform;
        stepArrow = GameObject.Find("step35/TotrialArrow");
        stepArrow.transform.parent=menuItems.transform;
        stepArrow.transform.Rotate(new Vector3(0,0, 270));

        // The setting entry is moved to z -22 and the arrow placed 140 to its left.
        setting = GameObject.Find("MainMenuDlg(Clone)/dlg/menuItems/setting").transform;
        vector2 = setting.position;
        vector2.z = -22;
        setting.position = vector2;
        stepArrow.transform.position = new Vector3(setting.position.x-140, setting.position.y, setting.position.z);
        self_.updateTotrialStepForSave();
    }

    public void step37()
    {
        var self_=this;
        UnityEngine.Object.DestroyObject(stepArrow);
        objStep35.SetActiveRecursively(false);
        // Ends the sequence with 137 (37+100), so isFinished is true and startTotrial exits early
        // next time.
        totrialStep = finalStep+100;
        self_.updateTotrialStepForSave();
    }

    /// <summary>
    /// Copies the step into the mission group and saves the game. Most step methods call it, so a
    /// restart resumes from the last shown step.
    /// </summary>
    private void updateTotrialStepForSave()
    {
        Game.instance.myNation.s_missionGroup.s_totrial = totrialStep;
        Game.instance.save(true, "BATTLE", false);
    }

    /// <summary>
    /// True from 37 onward. 36 is not finished, while 38 or 137 is.
    /// </summary>
    public bool isFinished(){
        return totrialStep>=finalStep;
    }
    public bool isFinishTotrialFight(){
        return totrialStep>=24;
    }
    /// <summary>
    /// True for steps 12 to 14 or any step of 30 and up. For example 13 and 31 give true and 20
    /// gives false.
    /// </summary>
    public bool isCanShowMainToolBarLeft(){
        bool returnValue = totrialStep>=12 && totrialStep <= 14;
        if (!returnValue){
            returnValue = isFinishFuCreation();
        }
        return returnValue;
    }
    public bool isCanShowMainToolBarRight(){
        bool returnValue=false;
        if (totrialStep>=33){
            returnValue = true;
        }
        return returnValue;
    }

    public bool isFinishFuCreation(){
        bool returnValue=false;
        if (totrialStep>=30){
            returnValue=true;
        }
        return returnValue;
    }

    public bool isCanReady(){
        bool returnValue=false;
        if (totrialStep>=19) {
            returnValue = true;
        }
        return returnValue;
    }
    public bool CanUseSkill(){
        bool returnValue=false;
        if (totrialStep>=22) {
            returnValue = true;
        }
        return returnValue;
    }

    /// <summary>
    /// Destroys the object held in the static instance, which may be a different copy from this
    /// one.
    /// </summary>
    public void OnApplicationQuit(){
        UnityEngine.Object.DestroyObject(instance.gameObject);
    }

    /// <summary>
    /// Marks the sequence done and sets the account state to 3, which startTotrial checks, then
    /// saves both and shows the toolbar. Hint objects already on screen are not hidden here.
    /// </summary>
    public void skip(){
        totrialStep = finalStep+100;
        updateTotrialStepForSave();
        Account.instance.state = 3;
        Account.instance.save();
        NotificationCenter.DefaultCenter.PostNotification (this, "showMainToolbar");
    }

    /// <summary>
    /// Stores 0 without rebuilding any hint. The sequence starts over on the next startTotrial.
    /// </summary>
    public void reset(){
        totrialStep=0;
        updateTotrialStepForSave();
    }

    /// <summary>
    /// Stores any value without a range check. startTotrial's normalization applies to it on the
    /// next run.
    /// </summary>
    public void testResetStepTo(int step){
        totrialStep=step;
        updateTotrialStepForSave();
    }

    /// <summary>
    /// Sets finalStep when Unity creates the component, so it is 37 before Awake or any step runs.
    /// </summary>
    public TotrialCenter()
    {
        finalStep = 37;
    }
}
