/*
 * Mission dialog that pairs the mission list with a detail panel. MissionBar instantiates it and
 * calls SelectDefault straight away; Unity runs Start later, so defaultMission is set before the
 * list's Init can read it. Start wires the list and detail callbacks, pushes the dialog onto the
 * overlay stack and hides adverts. Closing reverses this: it restores adverts, rebuilds every
 * registered container, pops the overlay, destroys the dialog and unblocks ads.
 */
using UnityEngine;
using System;

[Serializable]
public class MissionUI : MonoBehaviour {
	public MissionBar_UIEx category;
	public MisUI_Ditailed ditailed;
	[NonSerialized]
	public static MissionUI instance;
	
	/// <summary>
	/// Wraps an Action&lt;Mission&gt; as a Boo ICallable; a missing or non-Mission first argument
	/// is passed on as null.
	/// </summary>
	private class MissionCallable : Boo.Lang.ICallable {
		private readonly Action<Mission> handler;
		
		public MissionCallable(Action<Mission> handler) {
			this.handler = handler;
		}
		
		public object Call(object[] args) {
			handler(null != args && args.Length > 0 ? args[0] as Mission : null);
			return null;
		}
	}
	
	// Use this for initialization
	public virtual void Start () {
		Global.InitZLayer(this.gameObject, Global.ZLayerType.Level3) ;
		category.onSelectEvent = new MissionCallable(onMissionChange);
		ditailed.onMissionFinshEvent = new MissionCallable(onMissionFinish);
		
		OverlayManager.instance().push (this.gameObject);
		AdvertisementManager.getInstance().adShow (false);
	}
	
	public virtual void onMissionChange(Mission mis){
		// Null comes from the list once its missions run down, and it closes the dialog.
		if(null==mis)onBackBtnClick();
		else { ditailed.Load(mis); }
	}
	
	public virtual void onMissionFinish(Mission mis){
		category.MarkFinish(mis);
	}
	
	public virtual void SelectDefault(Mission mis){
		category.defaultMission = mis;
		ditailed.Load(mis);
	}
	
	public virtual void onBackBtnClick () {
		AdvertisementManager.getInstance().adShow (true);
		// Rebuilds every registered container so each reflects the missions changed in this
		// dialog.
		MissionContainerManager.getInstance().InitContainer();
		TotrialCenter.instance.goToStep3();
		TotrialCenter.instance.goToStep12();
		TotrialCenter.instance.goBackStep9();
		
		OverlayManager.instance().pop (this.gameObject);
		
		DestroyObject(this.gameObject);
		EvsarixManager.getInstance().blockAds = false;
	}
	
	public virtual void onAndroidHome() {
		onBackBtnClick();
	}
	
	public virtual void Awake () {
		instance = this;
	}
}
