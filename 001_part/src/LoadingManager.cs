/*
 * Shows a loading overlay that survives scene changes while the game moves to another scene. The
 * static LoadLevel records the target name, spawns the overlay prefab and loads an empty scene,
 * and the overlay's Awake then loads the target 0.1 s later. When a LoadingComplete notification
 * arrives, the cover fades in, and DelayedLoadComplete clears the shared state and destroys the
 * overlay.
 */
using System;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class LoadingManager : MonoBehaviour
{	
	public tk2dAnimatedSprite 	flyAnim;
	public SpriteText    		promptText;
	public tk2dSprite    		coverAll;
		
	private Boolean 			awakeCalled = false;
	
	/// <summary>
	/// Blocks a second overlay while one is up, and only DelayedLoadComplete clears it.
	/// </summary>
	[System.NonSerialized]
	static Boolean           	showing     = false;
  
    [System.NonSerialized]
	public static string      	levelName;
	
	
	public virtual void Awake ()
	{
		// Keeps the registration and setup from running twice.
		if ( !this.awakeCalled )
		{
			UnityEngine.Object.DontDestroyOnLoad( this.gameObject );
			NotificationCenter.DefaultCenter.AddObserver( this , "LoadingComplete" ); 
			NotificationCenter.DefaultCenter.AddObserver( this , "LoadingCompleteFast" ); 
			NotificationCenter.DefaultCenter.AddObserver( this , "HideLoadingWithoutSceneChanging" );
			
			this.flyAnim.Play("walk");
			
			if ( LoadingManager.levelName != null && LoadingManager.levelName != "" )
				iTween.delayCall( this.gameObject , 0.1f , "DelayedBeginLoadLevel" );
			  
			this.awakeCalled = true;			
			
			int rand= UnityEngine.Random.Range(0,100);
			// rand%12 picks one of the prompts loading_sentence0 to loading_sentence11.
			this.promptText.Text = Localization.instance.Get("loading_sentence"+(int)(rand%12));
			if(Localization.instance.isChinese)
			{
				SpriteText[] tex=GetComponentsInChildren<SpriteText>();
				foreach(SpriteText text in tex)
				{
					text.color = Color.black;
				}
			}
		}
	}
	
	/// <summary>
	/// Fades the black cover from transparent to opaque over 1 s after a 0.2 s delay, then finishes
	/// through DelayedLoadComplete; LoadingCompleteFast skips the fade.
	/// </summary>
	public virtual void LoadingComplete() {
		Hashtable hash = new Hashtable();
		hash.Add("from", 0);
		hash.Add("to", 1);
		hash.Add("delay", 0.2f);
		hash.Add("time", 1f);
		hash.Add("onupdate", "fade1");
		hash.Add("oncomplete", "DelayedLoadComplete");
		iTween.ValueTo( this.gameObject , hash );
	}
	
	public virtual void LoadingCompleteFast() {
		this.DelayedLoadComplete();
	}
	
	public virtual void fade1( float f ) {
		this.coverAll.color = new Color( 0 ,0 ,0 , f ) ;
	}
	
	public virtual void DelayedBeginLoadLevel() {
		Log.Debug("levelName = " + LoadingManager.levelName);
		
		if ( LoadingManager.levelName != null && LoadingManager.levelName != "" )
			Application.LoadLevel( LoadingManager.levelName );
	}
	
	public virtual void DelayedLoadComplete() {
		string sceneName = LoadingManager.levelName;
		// Both statics are reset before the overlay is destroyed, so the next LoadLevel is
		// accepted.
		LoadingManager.levelName = null ;
		showing = false;

		AdvertisementManager.getInstance().adShow(false);
		UnityEngine.Object.Destroy( this.gameObject );
		Log.Debug("sceneName"+sceneName);
		
		if(sceneName=="Home")
		{
			EvsarixManager.getInstance().updateAttributes();
			TotrialCenter.instance.goToStep34();
			
			// FeaturedCount goes from 0 to 1 here only when the account state is 3 and no overlay
			// is on top.
			if(EvsarixManager.getInstance().FeaturedCount == 0 && Account.instance.state==3  &&OverlayManager.instance().getTopGameObject()==null)
			{
				EvsarixManager.getInstance().FeaturedCount+=1;
			}

			Log.Debug ("entered game scene");
			EvsarixCallback.acknowledgeVirtualItemList();

		}
	}
	
	public static void LoadLevel( string name ) {
		Log.Debug ("------LoadLevel:"+name);
		if ( showing )
			return ;
		
		LoadingManager.levelName = name;
		 
		GameObject  prefab   = (GameObject)UnityEngine.Resources.Load( "LoadingBattleDlg" ); 

		GameObject  gameObj  = (GameObject)UnityEngine.Object.Instantiate( prefab ); 

		gameObj.transform.position = new Vector3( 0 , 0 , -50 );
		
		showing		= true ;
		
		Application.LoadLevel( "EmptyScene" );
		AdvertisementManager.getInstance().adShow(false);
	}
	
	/// <summary>
	/// Leaves levelName unset, so the overlay's Awake loads no scene;
	/// HideLoadingWithoutSceneChanging ends it with the same fade.
	/// </summary>
	public static void ShowLoadingWithoutSceneChanging() {
		if ( showing )
			return ;
		
		GameObject prefab   = (GameObject)UnityEngine.Resources.Load( "LoadingBattleDlg" ); 

		GameObject gameObj  = (GameObject)UnityEngine.Object.Instantiate( prefab ); 
		
		gameObj.transform.position = new Vector3( 0 , 0 , -50 );
		
		showing		= true ;
		AdvertisementManager.getInstance().adShow(false);
	}
	
	public virtual void HideLoadingWithoutSceneChanging()
	{
		LoadingComplete();
	}

	public virtual void Main () {}
}
