/*
 * Runs the map screen's toolbar: it slides the main toolbar and left group in and out, moves an
 * edit group (group_Level_2) beside the active decor, and shows a done button while an edit is in
 * progress. Start registers notification names that match this class's public show/hide methods.
 * Most button handlers share clickBtn_dirty, which blocks repeat clicks until a delay of
 * Config.NOT_REPART_CLICK_TIME clears it. FixedUpdate polls Game and MapController each physics
 * step, switching between the home and visiting layouts and enabling the OK, sell and flip buttons
 * according to the map state.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainToolBar : MonoBehaviour
{
	public GameObject mainToolbar;
	public GameObject group_Level_2;
	public GameObject group_Left;
	public tk2dButton upBtn;
	public tk2dButton doneBtn;
	public tk2dButton btnOK;
	public tk2dButton btnFlip;
	public tk2dButton btnCancel;
	public tk2dButton btnSell;
	public tk2dButton btnBattle;
	public bool clickBtn_dirty;
	public bool is_done_showing;
	
	/// <summary>
	/// Awake assigns this, so the component that ran Awake most recently is the one reached through
	/// instance.
	/// </summary>
	public static MainToolBar instance = null;
	
	/// <summary>
	/// is_level_2_showing lets Update place the group next to the decor; is_level_2_zshowing sets
	/// its z to 0 when true and 1000 when false, and it starts true.
	/// </summary>
	public bool is_level_2_showing;
	public bool is_level_2_zshowing = true;
	
	/// <summary>
	/// Set while the main toolbar is hidden; of the click handlers, only clickUpBtn checks it.
	/// </summary>
	bool isLocked = false;
	/// <summary>
	/// Holds the last value seen from Game.atHome(), so the layout switches only when that value
	/// changes; because it starts false, the first ready step at home calls showAtHome.
	/// </summary>
	bool atHome = false;
	
	//fake singleton
	public void Awake()
	{
		instance = this;
	}
	
	public void Start()
	{
		Global.InitZLayer(gameObject, Global.ZLayerType.MAP_TOOLBAR);
		// Each name registered here is also the name of a public method in this class.
		NotificationCenter.DefaultCenter.AddObserver(this,"showMainToolbar");
		NotificationCenter.DefaultCenter.AddObserver(this,"hideMainToolbar");
		NotificationCenter.DefaultCenter.AddObserver(this,"show_group_Level_2");
		NotificationCenter.DefaultCenter.AddObserver(this,"hide_group_Level_2");
		NotificationCenter.DefaultCenter.AddObserver(this,"zshow_group_Level_2");
		NotificationCenter.DefaultCenter.AddObserver(this,"zhide_group_Level_2");
		NotificationCenter.DefaultCenter.AddObserver(this,"hideDoneButton");
		NotificationCenter.DefaultCenter.AddObserver(this,"showDoneButton");
	}
	
	public void show_group_Level_2()
	{
		// This only sets the flag, and Update moves the group on later frames; hide_group_Level_2
		// also tweens the group to x 1300, because Update stops placing it once the flag is false.
		is_level_2_showing = true;
	}
	
	public void hide_group_Level_2()
	{
		is_level_2_showing = false;
		iTween.MoveTo(group_Level_2, new Hashtable { {"x", 1300}, {"time", 0.5f} });
	}
	
	public void zshow_group_Level_2()
	{
		is_level_2_zshowing = true;
	}
	
	public void zhide_group_Level_2()
	{
		is_level_2_zshowing = false;
	}
	
	public void Update()
	{
		// z is written every frame, even while the group is hidden; when the group is showing next
		// to a decor, the lines below replace this whole position.
		Vector3 pos = group_Level_2.transform.position;
		if (is_level_2_zshowing)
		{
			pos.z = 0;
			group_Level_2.transform.position = pos;
		}
		else
		{
			pos.z = 1000;
			group_Level_2.transform.position = pos;
		}
		
		if(is_level_2_showing && is_level_2_zshowing)
		{
			if(MapController.instance.activeDecor)
			{
				// The decor position plus an offset: a decor at (400,300,0) puts the group at
				// (370,150,-1) in state 5 and at (270,50,-1) in other states.
				if( 5 == MapController.instance.state )
					group_Level_2.transform.position = MapController.instance.activeDecor.transform.position+new Vector3(-30,-150,-1);
				else
					group_Level_2.transform.position = MapController.instance.activeDecor.transform.position+new Vector3(-130,-250,-1);

			}
			else
			{
				// With no active decor, only x changes to 880; y and the z just set are kept.
				pos.x = 880;
				group_Level_2.transform.position = pos;
			}
		}
	}
	
	public void clickUpBtn()
	{
		// This handler clears its dirty flag with a coroutine instead of a tween, and it is also
		// blocked while the toolbar is locked.
		if(!clickBtn_dirty && false == isLocked)
		{
			AnalyticsReporter.reportEvent("Ui_Button_Tools");
			clickBtn_dirty = true;
			StartCoroutine("resetDirtyState");
			MainMenuDlg.getInstance() ;
			TotrialCenter.instance.goToStep36();
		}
	}
	
	IEnumerator resetDirtyState()
	{
		yield return new WaitForSeconds(Config.NOT_REPART_CLICK_TIME);
		clickBtn_dirty=false ;
	}
	
	public void clickDownBtn()
	{
		
	}
	
	public void clickCancelBtn()
	{
		if(true == clickBtn_dirty)
			return ;
		
		clickBtn_dirty = true ;
		
		// A tween from 0 to 0 changes nothing; it is there so that oncomplete calls
		// updateClickBtnDirty once the delay has passed.
		iTween.ValueTo(this.gameObject,
			new Hashtable
			{
   				{"from", 0},
   				{"to", 0},
   				{"delay", Config.NOT_REPART_CLICK_TIME},
   				{"onupdate", "OnNothing"},
   				{"oncomplete", "updateClickBtnDirty"}
			}
		);
		
		print("you click the cancel button");
		hide_group_Level_2();
		// showDoneButton also calls hideMainToolbar, which locks the toolbar until showMainToolbar
		// runs again.
		showDoneButton();
		
		// While a decor is being created, or in state 5, cancel also ends the edit: the tutorial
		// steps go back, then onCancel runs, then onClickDoneButton.
		if(true == MapController.instance.isActiveDecorCreating() || 5 == MapController.instance.state )
		{
			TotrialCenter.instance.goBackStep7 ();
			TotrialCenter.instance.goBackStep28 ();
			MapController.instance.onCancel();
			onClickDoneButton();
		}else
		{
			MapController.instance.onCancel();
		}
	}
	
	public void clickOkBtn()
	{
		if(true == clickBtn_dirty)
			return ;
		
		clickBtn_dirty = true;

		iTween.ValueTo(this.gameObject,
			new Hashtable
			{
   				{"from", 0},
				{"to", 0},
   				{"delay", Config.NOT_REPART_CLICK_TIME},
   				{"onupdate", "OnNothing"},
   				{"oncomplete", "updateClickBtnDirty"}
			}
		);
		
		print("you click the ok button");
		hide_group_Level_2();
		showDoneButton();
		
		// onOK runs before onClickDoneButton, so the map handles the confirmation before onDone is
		// called.
		if(true == MapController.instance.isActiveDecorCreating() || 5 == MapController.instance.state )
		{
			MapController.instance.onOK();
			onClickDoneButton();
		}else
		{
			MapController.instance.onOK();
		}
		
	}
	
	public void OnNothing() { }
	/// <summary>
	/// iTween calls this by its string name from every delay tween here, so renaming it stops the
	/// click flag from clearing.
	/// </summary>
	public void updateClickBtnDirty()
	{
		clickBtn_dirty = false;
	}
	
	public void clickRotateBtn()
	{
		// This handler has no dirty-flag guard. The decor is removed from the map first so that
		// its own footprint does not block the placement check below.
		if(MapController.instance.activeDecor != null)
		{
			MapDecor decor = MapController.instance.activeDecor;
			MapTile tile = MapManager.instance.getTileAt(decor.anchorTileCord);
			MapManager.instance.removeFromMap(decor);
			
			// s_flip switches between 0 and 1, and the footprint is swapped, so a 2x3 placeHolding
			// becomes 3x2.
			decor.model.s_flip = 1-decor.model.s_flip;
			float t = decor.placeHolding.x;
			decor.placeHolding.x = decor.placeHolding.y;
			decor.placeHolding.y = t;
			bool flag = false;
			// Placement is valid only if the tile check passes and the new footprint lies inside
			// the expanded area.
			if( MapManager.instance.canAddDecorTo(decor,decor.anchorTileCord) &&
				( true == MapController.instance.isInExpands(decor.anchorTileCord,decor.placeHolding) ) )
			{
				flag = true;
			}
			
			// The decor is put back whether or not the check passed; a failed check shows up only
			// through the conflict indicator and effect.
			MapController.instance.addToMap(decor.anchorTileCord,decor);
			if(true == flag)
			{
				MapController.instance.indicator.setState(MapIndicator.IndicatorState.STATE_OK);
				MapController.instance.activeDecor.startEffect( MapDecor.DECOR_EFFECT.SELECTED);
				MapController.instance.updateAndShowCrossAffect(decor.anchorTileCord);
			}
			else
			{
				MapController.instance.updateAndShowCrossAffect(decor.anchorTileCord);
				MapController.instance.indicator.setState(MapIndicator.IndicatorState.STATE_CONFLICT);
				MapController.instance.activeDecor.startEffect( MapDecor.DECOR_EFFECT.SELECTED_CONFLICT );
			}
		}
		print("you click the rotate button");
	}
	
	public void clickSellBtn()
	{
		
		if(true == clickBtn_dirty)
			return ;
		
		clickBtn_dirty = true;
		
		iTween.ValueTo(this.gameObject,
			new Hashtable
			{
   				{"from", 0},
				{"to", 0},
   				{"delay", Config.NOT_REPART_CLICK_TIME},
   				{"onupdate", "OnNothing"},
   				{"oncomplete", "updateClickBtnDirty"}
			}
		);
		
		MapController.instance.onSell();
		print("you click the sell button");
	}
	
	public void Lock()
	{
		isLocked = true ;
	}
	
	public void Unlock()
	{
		isLocked = false ;
	}
	
	public void hideMainToolbar()
	{
		// Locks first, then slides the right toolbar off to x 1300 and the left group to x -400.
		Lock();
		iTween.MoveTo(mainToolbar, new Hashtable { {"x", 1300}, {"time", 0.5f} });
		iTween.MoveTo(group_Left, new Hashtable { {"x", -400}, {"time", 0.5f} });
		
		NewbieBonusManager.getInstance().hideButton() ;
	}
	
	public void showMainToolbar()
	{
		if(TotrialCenter.instanceFirstCall().isCanShowMainToolBarRight())
		{
			// Stopping the running tween keeps an unfinished hide from fighting this move.
			iTween.Stop(mainToolbar);
			iTween.MoveTo(mainToolbar, new Hashtable { {"x", 1120}, {"time", 0.5f} });
		}
		
		if(TotrialCenter.instanceFirstCall().isCanShowMainToolBarLeft())
		{
			iTween.Stop(group_Left);
			iTween.MoveTo(group_Left, new Hashtable { {"x", 10}, {"time", 0.5f} });
		}
		NewbieBonusManager.getInstance().showButton() ;
		
		if(null != ActivityManager._instance)
			ActivityManager._instance.show() ;
		
		// The toolbar is unlocked even when the tutorial lets neither side move.
		Unlock();
	}

	public void showDoneButton()
	{
		hideMainToolbar();
		is_done_showing = true;
		iTween.MoveTo(doneBtn.gameObject, new Hashtable { {"y", 550}, {"time", 0.5f} });
	}

	public void hideDoneButton()
	{
		is_done_showing = false;
		iTween.MoveTo(doneBtn.gameObject, new Hashtable { {"y", 950}, {"time", 0.5f} });
	}	

	public void onClickDoneButton()
	{
		// This starts the delay tween but does not set clickBtn_dirty itself, so it only clears a
		// flag that its caller set.
		iTween.ValueTo(gameObject, new Hashtable { {"from", 0}, {"to", 0}, {"delay", Config.NOT_REPART_CLICK_TIME}, {"onupdate", "OnNothing"}, {"oncomplete", "updateClickBtnDirty"} });
		
		print("you has complete the edit");
		hideDoneButton();
		
		// When isCreateOB is true, only the done button is hidden: the main toolbar stays hidden
		// and locked, and onDone is not called.
		if( MapController.instance.isCreateOB)
			return ;
		
		showMainToolbar();
		MapController.instance.onDone();
		
	}
	
	void showAtHome()
	{
		showMainToolbar();
	}
	
	void showVisiting()
	{
		hideMainToolbar();
	}

	public void onSocialBtn()
	{
		if(true == clickBtn_dirty)
			return ;
		
		clickBtn_dirty = true ;
		
		iTween.ValueTo(this.gameObject,
			new Hashtable
			{
				{"from", 0},
				{"to", 0},
				{"delay", Config.NOT_REPART_CLICK_TIME},
				{"onupdate", "OnNothing"},
				{"oncomplete", "updateClickBtnDirty"}
			}
		);
		
		hideMainToolbar();

		GameObject loaded = Resources.Load("SocialDlg") as GameObject;
		// The social dialog prefab is loaded and instantiated on every click; onPvpBtn uses the
		// same prefab but opens it with showPvpUI.
		SocialDlg dlg = (SocialDlg)Instantiate<GameObject>(loaded).GetComponent("SocialDlg");
		dlg.show();
		dlg.showFriendsUI() ;
	}
	
	public void onCampaigns()
	{
		if(true == clickBtn_dirty)
			return ;
		
		clickBtn_dirty = true ;
		
		AnalyticsReporter.reportEvent("Ui_Button_Campaigns");
		
		iTween.ValueTo(this.gameObject,
			new Hashtable
			{
				{"from", 0},
				{"to", 0},
				{"delay", Config.NOT_REPART_CLICK_TIME},
				{"onupdate", "OnNothing"},
				{"oncomplete", "updateClickBtnDirty"}
			}
		);
		
		hideMainToolbar();
		
		GameObject loaded = Resources.Load("pelrotoPrefab/PveMapDlg") as GameObject;
		PveMapDlg pvpDlg = (PveMapDlg)Instantiate<GameObject>(loaded).GetComponent("PveMapDlg");
		// Only z changes, to -3.5; x and y keep the prefab's values.
		pvpDlg.gameObject.transform.localPosition = new Vector3(pvpDlg.gameObject.transform.localPosition.x,
                                                            pvpDlg.gameObject.transform.localPosition.y,                           		
		                                                    -3.5f);
		pvpDlg.show();
		
		TotrialCenter.instance.goToStep13();
	}
	
	public void onPvpBtn()
	{
		
		if(true == clickBtn_dirty)
			return ;
		
		clickBtn_dirty = true ;
		
		iTween.ValueTo(this.gameObject,
			new Hashtable
			{
				{"from", 0},
				{"to", 0},
				{"delay", Config.NOT_REPART_CLICK_TIME},
				{"onupdate", "OnNothing"},
				{"oncomplete", "updateClickBtnDirty"}
			}
		);
		
		hideMainToolbar();
		
		
		GameObject loaded = Resources.Load("SocialDlg") as GameObject;
		SocialDlg dlg = (SocialDlg)Instantiate<GameObject>(loaded).GetComponent("SocialDlg");
		dlg.show();
		dlg.showPvpUI();
		
		TotrialCenter.instance.goToStep32();
	}
	
	public void FixedUpdate()
	{
		bool T = true;
		// Nothing below runs until a current nation exists and reports isReady.
		if (null == Game.instance.currentNation || false == Game.instance.currentNation.isReady)
		{
			return;
		}
		
		if (true == Game.instance.atHome() && false == atHome)
		{
			atHome = T;
			showAtHome();
		}
		else if (false == Game.instance.atHome() && true == atHome)
		{
			atHome = false;
			showVisiting();
		}
		
		// The flip button is turned back on every step, and case 5 turns it off again.
		btnFlip.gameObject.active = true ;
		int state = MapController.instance.state;
		switch(state)
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			
			// In state 2, OK is enabled only when the active decor is settled and lies inside the
			// expanded area; sell is hidden while a decor is being created.
			if(MapController.instance.activeDecor  && true == MapController.instance.activeDecor.isSettled
			   && true == MapController.instance.isInExpands(MapController.instance.activeDecor.anchorTileCord,MapController.instance.activeDecor.placeHolding) )
			{
				btnOK.setDisabled(false,true ) ;
			}
			else
			{
				btnOK.setDisabled(true,true ) ;
			}
			
			if(true == MapController.instance.isActiveDecorCreating() )
			{
				btnSell.gameObject.active = false ;
			}
			else
			{
				btnSell.gameObject.active = true ;
			}
			break;
		case 5:
			btnSell.gameObject.active = false ;
			btnFlip.gameObject.active = false;
			// In state 5, OK follows the indicator; any state other than OK or CONFLICT is logged,
			// and the button keeps its last setting.
			if(MapController.instance.indicator.state== MapIndicator.IndicatorState.STATE_OK)
			{
				btnOK.setDisabled(false,true ) ;
			}
			else if (MapController.instance.indicator.state== MapIndicator.IndicatorState.STATE_CONFLICT)
			{
				btnOK.setDisabled(true,true ) ;
			}else
			{
				Log.DebugError("invalid indicator state");
			}
			break;
		}
		
		if(null != MapController.instance.activeDecor  && (MapController.instance.activeDecor.model is Building))
		{
			Building instance = (Building)MapController.instance.activeDecor.model;
			// For a building with typeID "GB6", sell is disabled and pushed to z 1000; other
			// buildings enable it and bring it back to z 0.
			if(instance.def.typeID == "GB6")
			{
				btnSell.setDisabled(true,true) ;
				btnSell.transform.localPosition = new Vector3(btnSell.transform.localPosition.x,btnSell.transform.localPosition.y,1000);
			}else
			{
				btnSell.setDisabled(false,true) ;
				btnSell.transform.localPosition = new Vector3(btnSell.transform.localPosition.x,btnSell.transform.localPosition.y,0);
			}
		}else
		{
			// With no active building, sell is enabled, but its z is left as it was.
			btnSell.setDisabled(false,true) ;
		}
		
		// Roads cannot be flipped, so flip is disabled while isRoad is true.
		if(true == MapController.instance.isRoad())
		{
			btnFlip.setDisabled(true,true);
		}else
		{
			btnFlip.setDisabled(false,true);
		}
		
	}
	
}
