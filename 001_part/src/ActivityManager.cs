/*
 * Runs a timed in-game activity button that opens a hot-sale dialog and shows a "new" badge until
 * the player has clicked it once for the current activity content. A single instance is reached
 * through getInstance, which reuses a scene object or instantiates the prefab. Init must run
 * before InitActivity or onClick, because it loads the activity and hot-sale definitions they use.
 * The clicked state lives in the nation's s_activityData, so it is saved with the game. It is
 * reset whenever the activity's first content entry changes.
 */
using UnityEngine;
using System.Collections;
using System;


public class ActivityManager : MonoBehaviour {
	
	public tk2dSprite newPic;
	
	private HotSaleItemDef hotSaleItemDef;
	private ActivityDef activityDef;
	
	[System.NonSerialized]
	public static ActivityManager _instance = null;
	
	/// <summary>
	/// Looks up an existing clone by its instantiated name before loading the prefab, so repeated
	/// calls after a scene reload reuse the live object instead of creating a second one.
	/// </summary>
	public static ActivityManager getInstance(){
		if(null==_instance)
		{
			GameObject gameObj = GameObject.Find("ActivityManager(Clone)");
			if(null==gameObj)
			{
				gameObj=(GameObject)Resources.Load("ActivityManager");
				gameObj=(GameObject)GameObject.Instantiate(gameObj);
			}
			_instance = (ActivityManager)gameObj.GetComponent("ActivityManager");
		}
		return _instance;
	}
	
	public void Init() {
		activityDef = Definations.instance.getActivityingDef();
		// Only the first content entry is used, so contents must hold at least one element.
		hotSaleItemDef = Definations.instance.getHotSaleItemDef(activityDef.contents[0]);
		
		if( null == Game.instance.myNation.s_activityData ) {
			Game.instance.myNation.s_activityData = new ActivityData();
		}
		
		// A different content key means a new activity, so the badge stays visible and the cleared
		// click flag is saved at once.
		if( Game.instance.myNation.s_activityData.content != activityDef.contents[0]){
			Game.instance.myNation.s_activityData.isClick = false;
			Game.instance.myNation.s_activityData.content = activityDef.contents[0];
			Game.instance.save(true, "BATTLE", false);
		} else {
			if( Game.instance.myNation.s_activityData.isClick == true ) {
				newPic.gameObject.active = false;
			}
		}
		
	}
	
	public void InitActivity() {
		GameObject hotSaleDlg = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("HotSaleDlg"));
		HotSaleDlg hsd = (HotSaleDlg)hotSaleDlg.GetComponent("HotSaleDlg");
		hsd.init(hotSaleItemDef, activityDef);
	}
		
		
	
	/// <summary>
	/// The click is recorded and saved only the first time; later clicks just reopen the dialog.
	/// </summary>
	public void onClick() {
		newPic.gameObject.active = false;
		InitActivity();
		
		if( Game.instance.myNation.s_activityData.isClick != true ) {
			Game.instance.myNation.s_activityData.isClick = true;
			Game.instance.myNation.s_activityData.content = activityDef.contents[0];
			Game.instance.save(true, "BATTLE", false);
		}
	}
	
	public void destroy(){
		GameObject.Destroy(gameObject);
	}
    /// <summary>
    /// Slides the button 200 units up out of view; show moves it back to y 0, each stopping any
    /// running tween first so the two do not fight.
    /// </summary>
    public void hide() {
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, new Hashtable { { "delay", 0 }, { "y", 200 }, { "time", 0.5f } });
    }
    public void show() {
        iTween.Stop(gameObject);
        iTween.MoveTo(gameObject, new Hashtable { { "delay", 0 }, { "y", 0 }, { "time", 0.5f } });
    }
}
