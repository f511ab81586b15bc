/*
 * Runs the boot scene. Start applies the saved mute settings. When the network is down or the
 * platform is Android, it sets the logo's _Cutoff to 1 and calls progressComplete at once.
 * Otherwise it tweens _Cutoff from 0.025 to 1 over one second and names progressComplete as the
 * onComplete callback. progressComplete runs startLogic, which shows the retry group or branches
 * on Account.instance.state to show buttons, load a scene, or swap to the alternate groups with a
 * pulsing tap prompt. The start, privacy, more-games, support and Facebook handlers ignore taps
 * until startLogic clears buttonLocked.
 */
using UnityEngine;
using Boo.Lang.Runtime;


[System.Serializable]
public class BootScripts : MonoBehaviour
{
	public tk2dSprite logo;
	
	public GameObject startNowGroup;
	public GameObject LoginGroup;
	public GameObject retryGroup;
	public GameObject csGroup;
	public GameObject moreappsGroup;
	public GameObject csGroup2;
	public GameObject moreappsGroup2;
	
	public GameObject privacypolicyGroup;
	public GameObject facebookGroup;
	public GameObject privacypolicyGroup2;
	public GameObject facebookGroup2;
	public GameObject dummyGroup;
	
	public GameObject TTSGroup;
	public GameObject TTSButton;
	
	private float passtime;
	
	/// <summary>
	/// Starts true in the constructor and turns false only at the end of startLogic, or just before
	/// startLogic calls onStartNowButtonClick in state 1.
	/// </summary>
	public bool buttonLocked;
	
	public BootScripts() : base()
	{
		buttonLocked = true;
	}
	
	public virtual void  Start (){
		App _app = App.getInstance();
		AnalyticsReporter.initFlurry();
		initSetting();
		
		// Either branch ends in startLogic. The tween branch gets there a second later, through
		// progressComplete.
		if( App.getInstance().isNetworkDown || Application.platform == RuntimePlatform.Android )
		{
			setCutoff(1);
			progressComplete();
		}
		else
			progressStart();
		
		AdvertisementManager.getInstance().adShow(false);
		GameObject rootNode_1 = GameObject.Find("appRootNode");	// App root GameObject
		
		// Only the first matching check shows a dialog. A required update shows every time, but
		// the recommended prompt shows only while checkNewVersionCount is 0, because the count is
		// raised after the prompt.
		if (EvsarixManager.getInstance().isCracked()) {
			Debug.Log("Please don\'t use MOD Version!!!");
			Application.Quit();
		}else if (EvsarixManager.getInstance().checkMaintenence()) {
			CommonDlg.Show(Localization.instance.Get("OOPS"),Localization.instance.Get("MAINTEN_TEXT"), null, ButtonType.OK, rootNode_1.transform, "DirectQuit");
		}else if (EvsarixManager.getInstance().checkUpdate() == EvsarixManager.latestUpdateType.UpdateRecommended && EvsarixManager.getInstance().checkNewVersionCount ==0) {
			CommonDlg.Show(Localization.instance.Get("NewVersion_title"), Localization.instance.Get("NewVersion_text"), null, ButtonType.OK | ButtonType.CANCEL, rootNode_1.transform, "newVersionLink");
			EvsarixManager.getInstance().checkNewVersionCount++ ;
		}else if (EvsarixManager.getInstance().checkUpdate() == EvsarixManager.latestUpdateType.UpdateRequired) {
			CommonDlg.Show(Localization.instance.Get("NewVersion_title"), Localization.instance.Get("NewVersion_text"), null, ButtonType.OK, rootNode_1.transform, "newVersionLink");
		}
	}

	public virtual void  TTSFadeOut (){
		// TTSFadeOut and TTSFadeIn name each other as the completion target, so the alpha loops
		// 1→0→1 without end, 0.8 s per half and 1.6 s per cycle.
		iTween.ValueTo(TTSButton, iTween.Hash("from", 1, "to", 0, "time", 0.8f, "onupdate", "OnUpdateTween", "onupdatetarget", gameObject, "oncomplete", "TTSFadeIn", "oncompletetarget", gameObject));
	}

	public virtual void  TTSFadeIn (){
		iTween.ValueTo(TTSButton, iTween.Hash("from", 0, "to", 1, "time", 0.8f, "onupdate", "OnUpdateTween", "onupdatetarget", gameObject, "oncomplete", "TTSFadeOut", "oncompletetarget", gameObject));
	}

	/// <summary>
	/// Receives the tweened value and replaces only the alpha, keeping the sprite's current RGB.
	/// </summary>
	public virtual void  OnUpdateTween (float alpha){
		tk2dBaseSprite _sprite = (tk2dBaseSprite)TTSButton.GetComponent(typeof(tk2dBaseSprite));
		_sprite.color = new Color(_sprite.color.r, _sprite.color.g, _sprite.color.b, alpha);
	}
	
	/// <summary>
	/// Destroys at most 10 objects with this name. DestroyImmediate is needed because a deferred
	/// Destroy would leave the object findable, and the next Find would return the same object
	/// again.
	/// </summary>
	public virtual void ClearContents (string name)
	{
		GameObject _delObj = GameObject.Find(name);
		int i;
		for (i=0; _delObj!=null && i<10; i++)
		{
			Log.DebugError("clean " + _delObj.name);
			DestroyImmediate(_delObj);
			_delObj = GameObject.Find(name);
		}
	}
	public virtual void  Update (){
		
	}
	
	/// <summary>
	/// Marks the account state as 4 with an empty name and password, then sends the create-player
	/// request. It loads OpenAnim right away, without waiting for WebCreatePlayer2Delegate to
	/// handle the reply.
	/// </summary>
	public virtual void  onStartNowButtonClick (){
		if(!buttonLocked)
		{
			Account.instance.state = 4;
			Account.instance.player_name = string.Empty;
			Account.instance.player_passwd = string.Empty;
			Account.instance.player_loginCode = "dayumi";
			HTTPHelper.instance.webCreatePlayer2( Account.instance, new WebRequest.WebRequestFinishedDelegate(WebCreatePlayer2Delegate) );
			EvsarixManager.getInstance().CompletePPA(EvsarixManager.PPA.IntroPage);
			Application.LoadLevel( "OpenAnim" );
		}
	}
	
	public virtual void  onPrivacyPolicyButtonClick (){
		if(!buttonLocked)
		{
			EvsarixManager.getInstance().AppEventCall("privacypolicy");
		}
	}
	public virtual void  onMoreGamesButtonClick (){
		if(!buttonLocked)
			EvsarixManager.getInstance().AppEventCall("moreapps");
	}
	public virtual void  onCustomerSupportButtonClick (){
		if(!buttonLocked)
			EvsarixManager.getInstance().AppEventCall("customersupport");
	}
	
	private void taskComplete(Task task)
	{
		Log.Debug("AfterRegisterTasks Completed");
		
		// The chained assignment clears both currentNation and myNation before Home loads.
		Game.instance.currentNation = Game.instance.myNation = null;
		LoadingManager.LoadLevel("Home");
	}

	private void taskError(Task task)
	{
		Log.DebugError("AfterRegisterTasks failed");
	}
	public virtual void  initSetting (){
		SoundManager.getInstance().muteMusic(SettingData.instance.isMusicMuted);
		SoundManager.getInstance().muteEffect(SettingData.instance.isEffectMuted);
	}
	
	public virtual void  progressStart (){
		iTween.ValueTo(gameObject, iTween.Hash("from", 0.025f, "to", 1.0f, "time", 1.0f, "onupdate", "setCutoff", "onupdatetarget", gameObject, "onComplete", "progressComplete"));
	}
	
	/// <summary>
	/// Does nothing when no logo is assigned. renderer.material gives this renderer its own
	/// material instance, so the change does not touch the shared material.
	/// </summary>
	public virtual void  setCutoff ( float a  ){
		if(logo == null)
			return;
		Renderer renderer = logo.GetComponent<Renderer>();
		Material material = renderer.material;
		material.SetFloat("_Cutoff", a);
	}
	
	public virtual void  progressComplete (){
		startLogic();
	}
	
	public virtual void  startLogic (){
		// intro loading complete, check login status
		if( App.getInstance().isNetworkDown == true )
		{
			retryGroup.SetActiveRecursively(true);
		}else
		{
			// Each branch sets what the scene shows. State 0 shows the start and login buttons, 2
			// loads CreateAccountScene, 1 goes on or goes Home, and 3 to 5 swap the groups. Any
			// other value shows nothing but still unlocks the buttons below.
			switch( Account.instance.state )
			{
				case 0:
					startNowGroup.SetActiveRecursively(true);
					LoginGroup.SetActiveRecursively(true);
					break;
				
				case 2:
					Application.LoadLevel( "CreateAccountScene" );
					break;
				
				case 1:		// already login, press any key to continue
					// buttonLocked is cleared before the call because onStartNowButtonClick
					// returns without action while it is locked.
					if( string.IsNullOrEmpty( Account.instance.player_id ) )
					{
						buttonLocked = false;
						onStartNowButtonClick();
					}
					else	// to home
					LoadingManager.LoadLevel( "Home" );
					break;
				
				case 4:
				case 5:
				case 3:
					facebookGroup.SetActiveRecursively(false);
					privacypolicyGroup.SetActiveRecursively(false);
					facebookGroup2.SetActiveRecursively(true);
					privacypolicyGroup2.SetActiveRecursively(true);
					csGroup.SetActiveRecursively(false);
					moreappsGroup.SetActiveRecursively(false);
					csGroup2.SetActiveRecursively(true);
					moreappsGroup2.SetActiveRecursively(true);
	
					startNowGroup.SetActiveRecursively(false);
					LoginGroup.SetActiveRecursively(false);

					TTSGroup.SetActiveRecursively(true);
					TTSFadeOut();
					break;
			}
		}
		// Also runs on the retry path, so the click handlers are unlocked even while only the
		// retry group is shown.
		buttonLocked = false;
	}
	
	/// <summary>
	/// Unlike onRetry, this leaves retryGroup visible while startLogic runs again.
	/// </summary>
	public virtual void  onRetryButtonClick (){
		App.getInstance().isNetworkDown = false;
		startLogic();
	}

	public virtual void  onRetry (){
		Log.Debug("onRetry");
		App.getInstance().isNetworkDown = false;
		retryGroup.SetActiveRecursively(false);
		startLogic();
	}

	public virtual void  GoToLoginScene (){
		Application.LoadLevel( "LoginScene" );
	}
	
	public virtual void  OnTapToStart (){
		LoadingManager.LoadLevel( "Home" );
	}

	/*
	臉書按鈕的跳轉
	*/
	public virtual void  OnFacebookButton (){
		if(!buttonLocked)
			Application.OpenURL("fb://page/YOUR_FACEBOOK_PAGE_ID");
	}
	
	#region WebService
	public virtual void WebCreatePlayer2Delegate (WebRequest req)
	{
		string status;
		// Every field is read from the same response text. player_id, name and key are stored in
		// Account whatever the code is, but Account.save runs only when the code is "0".
		status = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "code");
		Log.Debug("REQ #" + req.seq + " createplayer Finished");
		Log.Debug("code : " + status);
		Account.instance.player_id = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_id");
		Log.Debug("player_id : " + Account.instance.player_id);
		Account.instance.player_name = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_name");
		Log.Debug("player_name : " + Account.instance.player_name);
		Account.instance.player_key = WebUtils.getFieldFromXML(req.www.Response.DataAsText, "player_key");
		// Unlike the other fields, the key's value is not written to the log.
		Log.Debug("player_key : ***");
		if (status == "0")
		{
			Account.instance.save();
		}else
		{
			Log.DebugError("Failed to get name.");
		}
	}
	#endregion
}
