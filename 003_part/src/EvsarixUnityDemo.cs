using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Evsarix;
using Evsarix.Facebook;
using Evsarix.Membership;
using Evsarix.TinyId;
using Evsarix.NativeUIView;
using Evsarix.PushNotification;
using Evsarix.Takeover;
using Evsarix.BannerAd;
using Evsarix.VirtualStore;
using Evsarix.SinaWeibo;
using Evsarix.GooglePlus;

public class EvsarixUnityDemo : MonoBehaviour, MyCallback.IColorizedOutput {
	#region Constants
	const int buttonHeight = 60;
	const float ratio = 0.6f;
	#endregion

	#region Member fields
	MyCallback callback;
	MyApiHandler apiHandler;
	Vector2 buttonAreaScrollPosition = Vector2.zero;
	Vector2 textAreaScrollPosition = Vector2.zero;

	// UI states
	string owner = "owner";
	string key = "name";
	string value = "value";
	string tinyId = "tinyId";
	string message = "message";
	string receiver = "(RoomId/recepientId)";
	string roomName = "(RoomName)";
	string memberId = "memberId";
	string pName = "Profile_name";
	string pGender = "Profile_gender";
	string pAge = "Profile_age";
	string pKey = "extra key";
	string pValue = "extra value";
	Dictionary<String, String> pData = new Dictionary<String, String>();
	string provider = "tinyid";
	string providerId = "providerId";
	string text = "Callback Debug Information\n";
	#endregion

	#region MonoBehaviour overrides
	void Start()
	{
		Takeovers.ShowBuiltinUI = true;

		BannerAds.RegisterBannerAd(Evsarix.BannerAd.BannerSize.Leaderboard);
		BannerAds.RegisterBannerAd("adZone", Evsarix.BannerAd.BannerSize.Rectangle);

		callback = new MyCallback(this);
		apiHandler = new MyApiHandler(this);
	}

	void Update()
	{
		foreach (Touch touch in Input.touches) {
			if(touch.phase == TouchPhase.Moved) {
				int scrollscale = 1;
#if UNITY_IPHONE
				scrollscale = 8;
#endif
				// button area scrolling
				Vector2 pos = touch.position;
				if( pos.y > Screen.height * (1 - ratio) ) {
					buttonAreaScrollPosition.y += (int)touch.deltaPosition.y * scrollscale;
					buttonAreaScrollPosition.x -= (int)touch.deltaPosition.x * scrollscale;
				} else {
					textAreaScrollPosition.y += (int)touch.deltaPosition.y * scrollscale;
					textAreaScrollPosition.x -= (int)touch.deltaPosition.x * scrollscale;
				}
			}
		}
	}
	#endregion
	
	#region Helpers
	Evsarix.Membership.IdentityProvider ToIdentityProvider(string provider) {
		return (Evsarix.Membership.IdentityProvider) Enum.Parse(typeof(Evsarix.Membership.IdentityProvider), provider.ToUpper(), true);
	}

	IEnumerator UploadScreenshot() {
		// The screenshot is written at the end of the frame
		yield return new WaitForEndOfFrame();
		yield return null;
		var parameter = new Hashtable();
		parameter.Add("message", "Evsarix Demo Upload Photo Message");
		Evsarix.Facebook.Facebook.ExecuteUploadPhotoApi(Application.persistentDataPath + "/Screenshot.png", 
		                                                parameter,
		                                                new Hashtable() { { "id", System.Guid.NewGuid().ToString() } });
	}
	#endregion
	
	#region GUI
	void OnGUI() {
		// GUI setup
		GUI.skin.button.fontSize = 20;
		GUI.skin.label.fontSize = 20;
		GUI.skin.textField.fontSize = 20;
		
		GUILayout.BeginVertical();

		// Button area
		buttonAreaScrollPosition = GUILayout.BeginScrollView(
			buttonAreaScrollPosition,
			GUILayout.Width(Screen.width),
			GUILayout.Height(Screen.height * ratio)
		);
		GUILayout.BeginVertical();
		GUILayout.Space(20);

		// Core
		GUILayout.Label("Evsarix Core");

		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Add \nCallback", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Evsarix.AddCallback(callback);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Get \nDeviceId", GUILayout.MinHeight(buttonHeight))) {
			print("DeviceId = " + Evsarix.Evsarix.GetDeviceId(), "yellow");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Get \nGeoIP", GUILayout.MinHeight(buttonHeight))) {
			print("GeoIP = " + Evsarix.Evsarix.GetGeoIPLocation(), "yellow");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("NewAppVersion\nGo to\nAppStore", GUILayout.MinHeight(buttonHeight))) {
			if(callback.NewAppVersion != null) {
				callback.NewAppVersion.GoToAppStore();
				print("Goto AppStore", "olive");
			} else {
				print("No new app available", "olive");
			}
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Get \nCargo", GUILayout.MinHeight(buttonHeight))) {
			print("Cargo = " +  MiniJSON.jsonEncode(Evsarix.Evsarix.GetCargo()), "yellow");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("IsReady?", GUILayout.MinHeight(buttonHeight))) {
			print("IsReady = " + Evsarix.Evsarix.IsReady, "yellow");
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();		
		GUILayout.Space(20);
		if(GUILayout.Button("Register\nApiHandler", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Evsarix.RegisterApiHandler(apiHandler);
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Execute Api", GUILayout.MinHeight(buttonHeight))) {
			Hashtable parameter = new Hashtable();
			parameter.Add("someId", "123456");
			Evsarix.Evsarix.ExecuteApi("myApi", parameter);
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20);

		// VirtualStore
		GUILayout.Label("VirtualStore");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Purchase \nconsumable", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.Purchase("consumable");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Purchase \nnonconsumable", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.Purchase("nonConsumable");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Purchase \nsubscription", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.Purchase("subscription");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Restore", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.Restore();
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Query \nProductPackages", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.QueryProductPackages(new ProductPackageQuery());
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Query Consumable\nProductPackages", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.QueryProductPackages(new ProductPackageQuery().PackageIds(new string[]{"consumable"}));
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Query Sections\nProductPackages", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.QueryProductPackages(new ProductPackageQuery().Sections(new string[]{"section1"}));
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Query \nProducts", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.QueryProducts();
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Check \nSubscriptions", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.CheckSubscriptons();
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Login", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.Login();
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Logout", GUILayout.MinHeight(buttonHeight))) {
			VirtualStore.Logout();
		}

		GUILayout.EndHorizontal();
		GUILayout.Space(20);

		// Google Plus
		GUILayout.Label("GooglePlus");

		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Login", GUILayout.MinHeight(buttonHeight))) {
			GooglePlus.Login();
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Logout", GUILayout.MinHeight(buttonHeight))) {
			GooglePlus.Logout (false);
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Logout\n& Revoke", GUILayout.MinHeight(buttonHeight))) {
			GooglePlus.Logout (true);
		}

		GUILayout.Space(20);
		if(GUILayout.Button("isLoggedIn", GUILayout.MinHeight(buttonHeight))) {
			print("Google Plus isLoggedIn = " + GooglePlus.IsLoggedIn(), "yellow");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("+1", GUILayout.MinHeight(buttonHeight))) {
			GooglePlus.LoadPlusOneButton("http://www.google.com");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Show +1", GUILayout.MinHeight(buttonHeight))) {
			if(callback.PlusOneButton != null) {
				System.Random random = new System.Random();
				callback.PlusOneButton.Show (random.Next(Screen.width), random.Next(Screen.height));
			}
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Remove +1", GUILayout.MinHeight(buttonHeight))) {
			if(callback.PlusOneButton != null) {
				callback.PlusOneButton.Remove ();
			}
		}
		
		GUILayout.EndHorizontal();
		GUILayout.Space(20);

		// Membership
		GUILayout.Label ("MembershipInput");

		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		GUILayout.Label ("MemberId", GUILayout.MaxWidth (50));
		memberId = GUILayout.TextField (memberId);
		GUILayout.Space (20);
		GUILayout.Label ("Provider", GUILayout.MaxWidth (50));	
		provider = GUILayout.TextField (provider);
		GUILayout.Space (20);
		GUILayout.Label ("ProviderId", GUILayout.MaxWidth (50));
		providerId = GUILayout.TextField (providerId);
		GUILayout.EndHorizontal ();
		GUILayout.Space (20);

		GUILayout.Label("Membership");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Find(mid)", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.Find(memberId);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Find(identity)", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.Find(new Identity(ToIdentityProvider(provider), providerId));
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Find/Create", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.FindOrCreate(new Identity(ToIdentityProvider(provider), providerId));
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Create", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.Create();
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Link", GUILayout.MinHeight(buttonHeight))) {
			Identity identity = new Identity(ToIdentityProvider(provider), providerId);
			Evsarix.Membership.Membership.Link(callback.member, identity);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Unlink", GUILayout.MinHeight(buttonHeight))) {
			Identity identity = new Identity(ToIdentityProvider(provider), providerId);
			Evsarix.Membership.Membership.Unlink(callback.member, identity);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("SetCurrent", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.SetCurrentMember(callback.member);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("UnsetCurrent", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.UnsetCurrentMember();
		}
		GUILayout.EndHorizontal();
		
		GUILayout.Space(20);
		
		GUILayout.Label("Membership");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("CurrentMember\nMemberId", GUILayout.MinHeight(buttonHeight))) {
			Member member = Evsarix.Membership.Membership.GetCurrentMember();
			
			if(member == null) {
				print("Current Member is null", "red");
			} else {
				memberId = (member.MemberId != null) ? member.MemberId : memberId;
				print("MemberId = " + ((member.MemberId != null) ? member.MemberId : "null"), "red");
			}
		}

		GUILayout.Space(20);
		if(GUILayout.Button("CurrentMember\nExpiryTimeStamp", GUILayout.MinHeight(buttonHeight))) {
			Member member = Evsarix.Membership.Membership.GetCurrentMember();

			if(member == null) {
				print("Current Member is null", "red");
			} else {
				print("Expiry = " + member.Expiry, "red");
			}
		}

		GUILayout.Space(20);
		if(GUILayout.Button("CurrentMember\nIsExpired", GUILayout.MinHeight(buttonHeight))) {
			Member member = Evsarix.Membership.Membership.GetCurrentMember();

			if(member == null) {
				print("Current Member is null", "red");
			} else {
				print("IsExpired = " + (member.IsExpired() ? "YES" : "NO"), "red");
			}
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(20);

		// Member Profile
		GUILayout.Label ("MemberProfile");

		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		GUILayout.Label ("Profile Name", GUILayout.MinWidth (50));
		pName = GUILayout.TextField (pName);
		GUILayout.Space (20);
		GUILayout.Label ("Profile Age", GUILayout.MinWidth (50));
		pAge = GUILayout.TextField (pAge);
		GUILayout.Space (20);
		GUILayout.Label ("Profile Gender", GUILayout.MinWidth (50));
		pGender = GUILayout.TextField (pGender);
		GUILayout.Space (20);
		GUILayout.Label ("Extra Key", GUILayout.MinWidth (50));
		pKey = GUILayout.TextField (pKey);
		GUILayout.Space (20);
		GUILayout.Label ("Extra Vale", GUILayout.MinWidth (50));
		pValue = GUILayout.TextField (pValue);
		GUILayout.EndHorizontal ();

		GUILayout.BeginHorizontal ();
		GUILayout.Space (20);
		if(GUILayout.Button("Set Profile", GUILayout.MinHeight(buttonHeight))) {
			Profile profile = new Profile();
			profile.Age = pAge;
			profile.Name = pName;
			profile.Gender = pGender;
			profile.Set(pKey, pValue);
			Evsarix.Membership.Membership.UpdateProfile(memberId, profile, new Hashtable());
		}

		GUILayout.Space (20);
		if(GUILayout.Button("Get Profile", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Membership.Membership.FindProfile(memberId, new Hashtable());
		}

		GUILayout.EndHorizontal();

		GUILayout.Space(20);

		// TinyId
		GUILayout.Label("TinyId");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		GUILayout.Label("TinyId", GUILayout.MaxWidth(50));
		tinyId = GUILayout.TextField(tinyId);
		
		GUILayout.Space(20);
		if(GUILayout.Button("FindTiny", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.TinyId.TinyId.Find(tinyId);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("CreateTiny", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.TinyId.TinyId.Create();
		}
		
		GUILayout.EndHorizontal();

		GUILayout.Space(20);

		// Facebook
		GUILayout.Label("Facebook");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Log in", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Facebook.Facebook.LoginForRead();
		}

		GUILayout.Space (20);
		if(GUILayout.Button("Log out", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Facebook.Facebook.Logout();
		}

		GUILayout.Space(20);
		if(GUILayout.Button("isLoggedIn", GUILayout.MinHeight(buttonHeight))) {
			print("Facebook isLoggedIn = " + Evsarix.Facebook.Facebook.IsLoggedIn(), "yellow");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("AccessToekn", GUILayout.MinHeight(buttonHeight))) {
			print("Facebook AccessToekn = " + Evsarix.Facebook.Facebook.GetAccessToken(), "yellow");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Show \nDialog", GUILayout.MinHeight(buttonHeight))) {
			string method ="feed";
			Hashtable parameters = new Hashtable ();
			Hashtable userObject = new Hashtable();
			userObject.Add("id", System.Guid.NewGuid().ToString());
			Evsarix.Facebook.Facebook.ShowDialog(method, parameters, userObject);
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Show \nShare Dialog", GUILayout.MinHeight(buttonHeight))) {
			Hashtable parameters = new Hashtable ();
			Hashtable userObject = new Hashtable();
			userObject.Add("id", System.Guid.NewGuid().ToString());
			Evsarix.Facebook.Facebook.ShowShareDialog(parameters, userObject);
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Execute \nApi", GUILayout.MinHeight(buttonHeight))) {
			string query = "SELECT uid, name, pic_square FROM user WHERE uid IN (SELECT uid2 FROM friend WHERE uid1 = me() LIMIT 1)";
			var parameter = new Hashtable();
			parameter.Add("q", query);
			List<String> Permissions = new List<String>();
			Permissions.Add("publish_actions");
			Evsarix.Facebook.Facebook.ExecuteApi("/fql", 
			                                     parameter,
			                                     Permissions,
												  HttpMethod.HttpMethodGet,
                                                  new Hashtable() { { "id", System.Guid.NewGuid().ToString() } });
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Snapshot and\nUpload Photo", GUILayout.MinHeight(buttonHeight))) {
			// Take screenshot
			Application.CaptureScreenshot("Screenshot.png");
			// Upload
			StartCoroutine(UploadScreenshot());
		}

		GUILayout.EndHorizontal();

		GUILayout.Space(20);

		// SinaWeibo
		GUILayout.Label("SinaWeibo");

		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Weibo login", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.SinaWeibo.SinaWeibo.Login();
		}

		if(GUILayout.Button("Weibo logout", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.SinaWeibo.SinaWeibo.Logout();
		}

		if(GUILayout.Button("Weibo islogged in", GUILayout.MinHeight(buttonHeight))) {
			print("Weibo isLoggedIn = " + Evsarix.SinaWeibo.SinaWeibo.IsLoggedIn(), "yellow");
		}

		if(GUILayout.Button("Weibo access token", GUILayout.MinHeight(buttonHeight))) {
			print("Weibo token = " + Evsarix.SinaWeibo.SinaWeibo.GetAccessToken(), "yellow");
		}

		GUILayout.EndHorizontal();

		GUILayout.Space(20);

		// AppEvent
		GUILayout.Label("AppEvent");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("featured", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.AppEvent.AppEvents.Report("featured");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("offers", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.AppEvent.AppEvents.Report("offers");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("moreapps", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.AppEvent.AppEvents.Report("moreapps");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("bannerad", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.AppEvent.AppEvents.Report("adZone");
		}

		GUILayout.Space(20);
		if(GUILayout.Button("video", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.AppEvent.AppEvents.Report("video");
		}

		GUILayout.EndHorizontal();

		// App State
		GUILayout.Label("AppState");
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("owner", GUILayout.MaxWidth(50));
		owner = GUILayout.TextField(owner);
		GUILayout.Space(20);
		GUILayout.Label("name", GUILayout.MaxWidth(50));
		key = GUILayout.TextField(key);
		GUILayout.Space(20);
		GUILayout.Label("value", GUILayout.MaxWidth(50));
		value = GUILayout.TextField(value);
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Get", GUILayout.MinHeight(buttonHeight))) {
			try {
				print(String.Format("AppState, owner={0},name={1},value={2}", owner, key, Evsarix.AppState.AppState.Get(owner, key)), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Set", GUILayout.MinHeight(buttonHeight))) {
			try {
				Evsarix.AppState.AppState.Set(owner, key, value);
				print(String.Format("AppState, owner={0}, name={1}, value={2} set", owner, key, value), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("ContainsName", GUILayout.MinHeight(buttonHeight))) {
			try {
				bool contains = Evsarix.AppState.AppState.ContainsName(owner, key);
				print(String.Format("AppState, owner={0},name={1},contains={2}", owner, key, contains), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("GetNames", GUILayout.MinHeight(buttonHeight))) {
			try {
				print(String.Format("AppState, owner={0},names={1}", owner, String.Join(",",Evsarix.AppState.AppState.GetNames(owner).ToArray())), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Resolve Conflict by Replace", GUILayout.MinHeight(buttonHeight))) {
			callback.ConflictResolution = global::MyCallback.AppStateConflictResolution.Replace;
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Resolve Conflict by Restore", GUILayout.MinHeight(buttonHeight))) {
			callback.ConflictResolution = global::MyCallback.AppStateConflictResolution.Restore;
		}

		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Save", GUILayout.MinHeight(buttonHeight))) {
			try {
				Evsarix.AppState.AppState.Save(owner);
				print(String.Format("AppState, owner={0} saved", owner), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Backup", GUILayout.MinHeight(buttonHeight))) {
			try {
				Evsarix.AppState.AppState.Backup(owner);
				print(String.Format("AppState, owner={0} backuped", owner), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Restore", GUILayout.MinHeight(buttonHeight))) {
			try {
				Evsarix.AppState.AppState.Restore(owner);
				print(String.Format("AppState, owner={0} restored", owner), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Unset", GUILayout.MinHeight(buttonHeight))) {
			try {
				Evsarix.AppState.AppState.Unset(owner, key);
				print(String.Format("AppState, owner={0},name = {1} unset", owner, key), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);

		// Takeover
		GUILayout.Label("Takeover");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Load Takeover", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Takeover.Takeovers.LoadTakeover("tapjoy", "offerwall", new Hashtable());
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Should Show", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Takeover.Takeovers.ShowBuiltinUI = true;
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Should not Show", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.Takeover.Takeovers.ShowBuiltinUI = false;
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Availability", GUILayout.MinHeight(buttonHeight))) {
			try {
				TakeoverAvailability availability = Evsarix.Takeover.Takeovers.CheckAvailability("video");
				print(String.Format("Takeovers, Available count for {0}: {1} ({2})", availability.EventName, availability.AvailableCount, availability.IsPrecise), "white");
			} catch(Evsarix.AppState.AppStateException exception) {
				print(exception.ToString(), "red");
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);

		// BannerAd
		GUILayout.Label("BannerAd");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("LoadBannerAd", GUILayout.MinHeight(buttonHeight))) {
			Evsarix.BannerAd.BannerAds.LoadBannerAd("tapjoy", new Hashtable());
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Hide", GUILayout.MinHeight(buttonHeight))) {
			if(callback.BannerAdView != null) {
				callback.BannerAdView.Hide();
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Show (UIPosition)", GUILayout.MinHeight(buttonHeight))) {
			if(callback.BannerAdView != null) {
				var values = Enum.GetValues(typeof(UIPosition));
				UIPosition randomPosition = (UIPosition)values.GetValue(new System.Random().Next(values.Length));
				callback.BannerAdView.Show(randomPosition);
			}
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Show (x,y)", GUILayout.MinHeight(buttonHeight))) {
			if(callback.BannerAdView != null) {
				System.Random random = new System.Random();
				callback.BannerAdView.Show(random.Next(Screen.width), random.Next(Screen.height));
			}
		}

		GUILayout.Space(20);
		if(GUILayout.Button("Remove", GUILayout.MinHeight(buttonHeight))) {
			if(callback.BannerAdView != null) {
				callback.BannerAdView.Remove();
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		
		// OptOut
		GUILayout.Label("OptOut");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("GetOptOut", GUILayout.MinHeight(buttonHeight))) {
			print(Evsarix.Evsarix.GetOptOut().ToString(), "white");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Toggle\nUsage", GUILayout.MinHeight(buttonHeight))) {
			bool setting = Evsarix.Evsarix.GetOptOut().UsageTracking;
			Evsarix.Evsarix.GetOptOut().SetUsageTracking(!setting);
			print(Evsarix.Evsarix.GetOptOut().ToString(), "white");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Toggle\nAd", GUILayout.MinHeight(buttonHeight))) {
			bool setting = Evsarix.Evsarix.GetOptOut().AdTracking;
			Evsarix.Evsarix.GetOptOut().SetAdTracking(!setting);
			print(Evsarix.Evsarix.GetOptOut().ToString(), "white");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Toggle\nLocation", GUILayout.MinHeight(buttonHeight))) {
			bool setting = Evsarix.Evsarix.GetOptOut().LocationTracking;
			Evsarix.Evsarix.GetOptOut().SetLocationTracking(!setting);
			print(Evsarix.Evsarix.GetOptOut().ToString(), "white");
		}
		GUILayout.EndHorizontal();
		GUILayout.Space(20);
		
		// PushNotification
		GUILayout.Label("PushNotification");
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if(GUILayout.Button("Get Google Registration Id", GUILayout.MinHeight(buttonHeight))) {
			print("Google RegistrationId = " + Evsarix.PushNotification.PushNotification.GooglePushNotificationRegistrationId, "yellow");
		}
		
		GUILayout.Space(20);
		if(GUILayout.Button("Get Apple Device Token", GUILayout.MinHeight(buttonHeight))) {
			print("Apple Device Token = " + Evsarix.PushNotification.PushNotification.ApplePushNotificationDeviceToken, "yellow");
		}
		
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		GUILayout.Space(20);

		// Text Area
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Clear\nText", GUILayout.MinHeight(buttonHeight), GUILayout.MaxWidth(100))) {
			text = string.Empty;
		}
		textAreaScrollPosition = GUILayout.BeginScrollView(
				textAreaScrollPosition);
			
		GUI.skin.box.fontSize = 28;
		GUI.skin.box.wordWrap = false;
		GUI.skin.box.alignment = TextAnchor.UpperLeft;
		GUILayout.Box(text);
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
	}
	
	[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
	public void print(string text, string color) {
		this.text += String.Format("<color={0}>{1}</color>\n", color, text);
		
		// scroll to bottom
		textAreaScrollPosition.y = Mathf.Infinity;
	}
	#endregion
}
