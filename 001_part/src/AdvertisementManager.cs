/*
 * Keeps a scene-persistent singleton that tracks whether ads may be shown. Update polls until the
 * ad key becomes non-empty, and only then does adShow or adEnable do anything. adShow forces the
 * request to false in the Battle scene, while an overlay is open, below level 10, or on screens
 * narrower than a 1.6 aspect ratio. A true request is kept only after the tutorial fight is
 * finished.
 */
using UnityEngine;
using System;

public class AdvertisementManager : MonoBehaviour {
	
	[System.NonSerialized]
	private static AdvertisementManager _instance ;
	private bool isAdEnabled = false;
	private bool isAdShow = true;
	private bool inited = false;
	
	public static AdvertisementManager getInstance(){
		if (!_instance){
	    	GameObject container = new GameObject();
	        // The container is marked DontDestroyOnLoad so the same instance survives scene
	        // changes.
	        _instance = (AdvertisementManager)container.AddComponent(typeof(AdvertisementManager));
	    	DontDestroyOnLoad(container);
    	}
 		return _instance;
	}
	
	public void OnGUI(){
	}
	
	
	
	public void adEnable(bool b)
	{		
		if(!inited) return;
		if(isAdEnabled == b)return;
		isAdEnabled = b;
	}
	
	public void adShow(bool b){
		
		if(!inited) return;
		if(Application.loadedLevelName == "Battle") b=false;
		if(OverlayManager.instance().length()>0) b=false;
		// The null check comes first so the level lookup never runs without a nation.
		if(null==Game.instance.myNation || Game.instance.myNation.s_basicInfo.lv < 10 ) b = false;
		
		int h = Mathf.Max(Screen.width,Screen.height);
		int w = Mathf.Min(Screen.width,Screen.height);
		
		// Uses the long side over the short side, so orientation does not matter: 1280x800 gives
		// 1.6 and passes, while 1024x768 gives about 1.33 and turns the request into false.
		float ratio = (float)h *1.0f/ (float)w* 1.0f;
		if(!(ratio >= 1.6f)) b = false;
		if(isAdShow == b) return;
		if(b && TotrialCenter.instance && TotrialCenter.instance.isFinishTotrialFight() ) {
			isAdShow = true;
			adEnable(true);
		} else {
			isAdShow = false;
		}
	}
	
	// Update is called once per frame
	public void Update () {
		if( inited ) return;
		if(Definations.instance.adKey!=string.Empty){
			Log.Debug( "admob key="+Definations.instance.adKey );
   			inited = true;
		}

	}
}
