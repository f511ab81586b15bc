// Stands in for the Evsarix SDK's sign-in modules (Facebook, GooglePlus, SinaWeibo, Membership, TinyId): nobody can sign in here, so each answers "not logged in".
using System;
using System.Collections;
using System.Collections.Generic;
using Evsarix.NativeUIView;
using Native = evsarix.unity.androidbridge.core.EvsarixCallbackCenterBridge;

namespace Evsarix.Facebook
{
	public enum HttpMethod { HttpMethodGet, HttpMethodPost, HttpMethodDelete }
	public class FacebookSessionException : Exception { public FacebookSessionException(string m) : base(m) { } }
	public class FacebookDialogException : Exception { public FacebookDialogException(string m) : base(m) { } }
	public class FacebookApiException : Exception { public FacebookApiException(string m) : base(m) { } }

	[EvsarixInterface("IFacebookSessionCallback")]
	public interface IFacebookSessionCallback : IEvsarixCallback
	{
		void OnFacebookLogin(FacebookSessionException exception);
		void OnFacebookLogout(FacebookSessionException exception);
	}
	[EvsarixInterface("IFacebookDialogCallback")]
	public interface IFacebookDialogCallback : IEvsarixCallback { void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception); }
	[EvsarixInterface("IFacebookApiCallback")]
	public interface IFacebookApiCallback : IEvsarixCallback { void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception); }

	public static class Facebook
	{
		public static void LoginForRead() { Native.Call("IFacebookSessionCallback", "onFacebookLogin", Native.Err("Facebook: not logged in")); }
		public static void Logout() { Native.Call("IFacebookSessionCallback", "onFacebookLogout", (object)null); }
		public static bool IsLoggedIn() { return false; }
		public static string GetAccessToken() { return null; }
		public static void ShowDialog(string method, Hashtable parameters, Hashtable cargo) { Native.Call("IFacebookDialogCallback", "onFacebookDialogRespond", null, cargo, Native.Err("Facebook: not logged in")); }
		public static void ShowShareDialog(Hashtable parameters, Hashtable cargo) { ShowDialog("share", parameters, cargo); }
		public static void ExecuteApi(string path, Hashtable parameters, List<string> permissions, HttpMethod method, Hashtable cargo) { Native.Call("IFacebookApiCallback", "onFacebookApiRespond", null, cargo, Native.Err("Facebook: not logged in")); }
		public static void ExecuteUploadPhotoApi(string file, Hashtable parameters, Hashtable cargo) { ExecuteApi("/me/photos", parameters, null, HttpMethod.HttpMethodPost, cargo); }
	}
}

namespace Evsarix.GooglePlus
{
	public class GooglePlusSessionException : Exception { public GooglePlusSessionException(string m) : base(m) { } }

	[EvsarixInterface("IGooglePlusSessionCallback")]
	public interface IGooglePlusSessionCallback : IEvsarixCallback
	{
		void OnGooglePlusLogin(GooglePlusSessionException exception);
		void OnGooglePlusLogout(GooglePlusSessionException exception);
	}
	[EvsarixInterface("IGooglePlusOneButtonCallback")]
	public interface IGooglePlusOneButtonCallback : IEvsarixCallback
	{
		void OnGooglePlusOneButtonLoad(PlusOneButton plusOneButton);
		void OnGooglePlusOneButtonClick();
	}

	public class PlusOneButton : NativeView { public PlusOneButton(Hashtable h) { } }

	public static class GooglePlus
	{
		public static void Login() { Native.Call("IGooglePlusSessionCallback", "onGooglePlusLogin", Native.Err("Google+: not logged in")); }
		public static void Logout(bool revoke) { Native.Call("IGooglePlusSessionCallback", "onGooglePlusLogout", (object)null); }
		public static bool IsLoggedIn() { return false; }
		// A +1 button needs a signed-in user, so none loads.
		public static void LoadPlusOneButton(string url) { UnityEngine.Debug.Log("GooglePlus +1 for " + url + ": not logged in"); }
	}
}

namespace Evsarix.SinaWeibo
{
	public class SinaWeiboSessionException : Exception { public SinaWeiboSessionException(string m) : base(m) { } }

	[EvsarixInterface("ISinaWeiboSessionCallback")]
	public interface ISinaWeiboSessionCallback : IEvsarixCallback
	{
		void OnSinaWeiboLogin(SinaWeiboSessionException exception);
		void OnSinaWeiboLogout(SinaWeiboSessionException exception);
	}

	public static class SinaWeibo
	{
		public static void Login() { Native.Call("ISinaWeiboSessionCallback", "onSinaWeiboLogin", Native.Err("Sina Weibo: not logged in")); }
		public static void Logout() { Native.Call("ISinaWeiboSessionCallback", "onSinaWeiboLogout", (object)null); }
		public static bool IsLoggedIn() { return false; }
		public static string GetAccessToken() { return null; }
	}
}

namespace Evsarix.Membership
{
	public enum IdentityProvider { TINYID, FACEBOOK, GOOGLEPLUS, SINAWEIBO, DEVICE }
	public class MembershipException : Exception { public MembershipException(string m) : base(m) { } }

	public class Identity
	{
		public IdentityProvider Provider;
		public string ProviderId;
		public Identity(IdentityProvider provider, string providerId) { Provider = provider; ProviderId = providerId; }
		public override string ToString() { return Provider + ":" + ProviderId; }
	}

	public class Member
	{
		public string MemberId;
		public long Expiry;
		public Member(Hashtable h) { MemberId = h["memberId"] as string; Expiry = Convert.ToInt64(h["expiry"] ?? 0); }
		public bool IsExpired() { return Expiry < DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
	}

	public class Profile
	{
		public string Age, Name, Gender;
		public Dictionary<string, string> Extra = new Dictionary<string, string>();
		public Profile() { }
		public Profile(Hashtable h) { Age = h["age"] as string; Name = h["name"] as string; Gender = h["gender"] as string; }
		public void Set(string key, string value) { Extra[key] = value; }
		public override string ToString() { return string.Format("Profile name={0} age={1} gender={2} extra={3}", Name, Age, Gender, Extra.Count); }
	}

	[EvsarixInterface("IMembershipCallback")]
	public interface IMembershipCallback : IEvsarixCallback
	{
		void OnMemberFind(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnMemberCreate(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnMemberExpire(Member member);
		void OnMemberLink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnMemberUnlink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception);
		void OnProfileFind(Profile profile, Hashtable cargo, MembershipException exception);
		void OnProfileUpdate(Profile profile, Hashtable cargo, MembershipException exception);
	}

	// Members live on the Evsarix server, which is not here: every request answers "not logged in".
	public static class Membership
	{
		static Member current;
		static void Answer(string method) { Native.Call("IMembershipCallback", method, null, null, null, Native.Err("Membership: not logged in")); }
		public static void Find(string memberId) { Answer("onMemberFind"); }
		public static void Find(Identity identity) { Answer("onMemberFind"); }
		public static void FindOrCreate(Identity identity) { Answer("onMemberFind"); }
		public static void Create() { Answer("onMemberCreate"); }
		public static void Link(Member member, Identity identity) { Answer("onMemberLink"); }
		public static void Unlink(Member member, Identity identity) { Answer("onMemberUnlink"); }
		public static void SetCurrentMember(Member member) { current = member; }
		public static void UnsetCurrentMember() { current = null; }
		public static Member GetCurrentMember() { return current; }
		public static void UpdateProfile(string memberId, Profile profile, Hashtable cargo) { Native.Call("IMembershipCallback", "onProfileUpdate", null, cargo, Native.Err("Membership: not logged in")); }
		public static void FindProfile(string memberId, Hashtable cargo) { Native.Call("IMembershipCallback", "onProfileFind", null, cargo, Native.Err("Membership: not logged in")); }
	}
}

namespace Evsarix.TinyId
{
	public class TinyIdException : Exception { public TinyIdException(string m) : base(m) { } }

	[EvsarixInterface("ITinyIdCallback")]
	public interface ITinyIdCallback : IEvsarixCallback
	{
		void OnTinyIdCreate(string tinyId, TinyIdException exception);
		void OnTinyIdFind(string tinyId, TinyIdException exception);
	}

	public static class TinyId
	{
		public static void Find(string tinyId) { Native.Call("ITinyIdCallback", "onTinyIdFind", null, Native.Err("TinyId: not logged in")); }
		public static void Create() { Native.Call("ITinyIdCallback", "onTinyIdCreate", null, Native.Err("TinyId: not logged in")); }
	}
}
