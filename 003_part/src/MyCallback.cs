/*
 * Implements the SDK's callback interfaces for a test harness. Every handler passes its arguments
 * to Log, which prints them in a per-feature color to the IColorizedOutput supplied at
 * construction. A few handlers also keep state that callers can read back: the member from the
 * latest find, create or expire; the shown banner view and +1 button, each replacing and removing
 * the previous one; and the newest app version. App-state conflicts are settled by
 * ConflictResolution, which starts as Restore. Log gets the handler's name from the reflected
 * MethodBase each handler passes in, and renders Hashtables as JSON.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Evsarix;

/// <summary>
/// MyCallback use for unit test.
/// </summary>
using System.Reflection;
using System.Linq;
using Evsarix.PushNotification;
using Evsarix.Membership;
using Evsarix.AppEvent;
using Evsarix.VirtualStore;
using Evsarix.AppState;
using Evsarix.CrashReport;
using Evsarix.AppVersionCheck;
using Evsarix.BannerAd;
using Evsarix.Unauthorized;
using Evsarix.TinyId;
using Evsarix.GooglePlus;
using Evsarix.SinaWeibo;
using Evsarix.Facebook;
using Evsarix.Takeover;

#pragma warning disable 0618
public class MyCallback : IEvsarixCallback, IPurchaseStatusCallback, IFacebookSessionCallback, IFacebookDialogCallback, IFacebookApiCallback, 
ITakeoverCallback, IAppEventCallback, IProductMessageCallback, IAppStateCallback, ITextMessageCallback, IUntypedMessagecallback,
IPushMessageCallback, IPushNotificationCallback, ICrashReportCallback, IAppVersionCheckCallback, IBannerAdCallback, IVirtualStoreCallback,
ISubscriptionStatusCallback, IAppLaunchCallback, IUnauthorizedAccessCallback, IMembershipCallback, ITinyIdCallback,
IGooglePlusSessionCallback, IGooglePlusOneButtonCallback, ISinaWeiboSessionCallback, IOptOutChangeCallback
{
    /// <summary>
    /// Sink for all log text; color is a name string such as "green" or "olive", and its meaning is
    /// left to the implementation.
    /// </summary>
    public interface IColorizedOutput
    {
        void print(string text, string color);
    }

    /// <summary>
    /// Set by the constructor and used by Log on every callback, so it must be non-null before the
    /// SDK starts calling back.
    /// </summary>
    public IColorizedOutput Output { get; set; }
    /// <summary>
    /// Holds the member from the most recent find, create or expire callback; link and unlink leave
    /// it unchanged, and a find or create that delivers a null member clears it.
    /// </summary>
    public Member member { get; set; }

    /// <summary>
    /// Chooses the outcome in OnAppStateConflict: Replace calls appStateConflict.Replace(), and
    /// anything else calls Restore().
    /// </summary>
    public enum AppStateConflictResolution
    {
        Replace, Restore
    }
    public AppStateConflictResolution ConflictResolution { get; set; }

    /// <summary>
    /// Banner currently on screen, kept so OnBannerAdLoad can remove it when a newer banner
    /// arrives.
    /// </summary>
    public BannerAdView BannerAdView { get; set; }
    public PlusOneButton PlusOneButton { get; set; }
    /// <summary>
    /// Last version reported by OnNewVersionAvailable; nothing in this class clears it.
    /// </summary>
    public NewAppVersion NewAppVersion { get; set; }

    public MyCallback(IColorizedOutput output)
    {
        this.Output = output;
        this.ConflictResolution = AppStateConflictResolution.Restore;
    }

    //@override
    public void OnAppLaunch(long lastLaunchTime, int totalLaunches, bool newDay)
    {
        // The current MethodBase is passed so the printed header names this handler without a
        // hard-coded string.
        this.Log("green", MethodInfo.GetCurrentMethod(), string.Format("Last Launch timeStamp {0}, Total Launches {1}, isNewDay {2}", lastLaunchTime, totalLaunches, newDay));
    }

    //@override
    public void OnAccessDeny()
    {
        this.Log("green", MethodInfo.GetCurrentMethod());
    }

    //@override
    public void OnTinyIdCreate(string tinyId, TinyIdException exception)
    {
        // tinyId and exception go to Log as separate parameters, and either one prints as "null"
        // when absent.
        this.Log("white", MethodInfo.GetCurrentMethod(), tinyId, exception);
    }

    //@override
    public void OnTinyIdFind(string tinyId, TinyIdException exception)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), tinyId, exception);
    }

    //@override
    public void OnMemberFind(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception)
    {
        // Stored before logging, even when null or paired with an exception, so member always
        // reflects the latest find result.
        this.member = member;
        // Member and identities are flattened here because a List given to Log would print only
        // its type name; identities become a comma-joined list, for example two identities give
        // "a,b". Cargo uses its own ToString, so it skips Log's JSON path.
        this.Log("olive", MethodInfo.GetCurrentMethod(), string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}", 
            member != null ? member.MemberId : "null",
            identities != null ? string.Join(",", identities.Select((id) => id.ToString()).ToArray()) : "null",
            exception != null ? exception.Message : "null",
            cargo != null ? cargo.ToString() : "null"));
    }

    //@override
    public void OnMemberCreate(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception)
    {
        // Same as OnMemberFind: the member is stored first, then logged with null-guarded fields.
        this.member = member;
        this.Log("olive", MethodInfo.GetCurrentMethod(), string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",
            member != null ? member.MemberId : "null",
            identities != null ? string.Join(",", identities.Select((id) => id.ToString()).ToArray()) : "null",
            exception != null ? exception.Message : "null",
            cargo!=null? cargo.ToString(): "null"));
    }

    //@override
    public void OnMemberExpire(Member member)
    {
        // Stores the expired member; the log line shows only its MemberId.
        this.member = member;
        this.Log("olive", MethodInfo.GetCurrentMethod(), string.Format("Member:{0}", member.MemberId));
    }

    //@override
    public void OnMemberLink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception)
    {
        // Link only logs; the stored member keeps whatever the last find, create or expire set.
        this.Log("olive", MethodInfo.GetCurrentMethod(), 
            string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",
            member != null ? member.MemberId : "null",
            identities != null ? string.Join(",", identities.Select((id) => id.ToString()).ToArray()) : "null",
            exception != null ? exception.Message : "null",
            cargo != null ? cargo.ToString() : "null"));
    }

    //@override
    public void OnMemberUnlink(Member member, List<Identity> identities, Hashtable cargo, MembershipException exception)
    {
        this.Log("olive", MethodInfo.GetCurrentMethod(), string.Format("Member:{0} Identities:{1} Exception:{2} Cargo:{3}",
            member != null ? member.MemberId : "null",
            identities != null ? string.Join(",", identities.Select((id) => id.ToString()).ToArray()) : "null",
            exception != null ? exception.Message : "null",
            cargo != null ? cargo.ToString() : "null"));
    }

    //@override
    public void OnProfileFind(Profile profile, Hashtable cargo, MembershipException exception)
    {
        // Profile, cargo and exception are passed separately, so Log renders cargo as JSON and the
        // other two by ToString.
        this.Log("olive", MethodInfo.GetCurrentMethod(), profile, cargo, exception);
    }

    //@override
    public void OnProfileUpdate(Profile profile, Hashtable cargo, MembershipException exception)
    {
        this.Log("olive", MethodInfo.GetCurrentMethod(), profile, cargo, exception);
    }

    //@override
    public void OnSubscriptionCheck(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        this.Log("yellow", MethodInfo.GetCurrentMethod(), productPackages.ToArray(), exception);
    }

    //@override
    public void OnProductsQuery(List<Product> products, VirtualStoreException exception)
    {
        // Products are joined with commas into one string before logging, for example two products
        // give "p1,p2"; ConvertAll needs products to be non-null.
        string s = string.Join(",", products.ConvertAll<string>(obj => obj.ToString()).ToArray());
        this.Log("yellow", MethodInfo.GetCurrentMethod(), s, exception);
    }

    //@override
    public void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        // Same comma-joined formatting as OnProductsQuery, applied to packages.
        string s = string.Join(",", productPackages.ConvertAll<string>(obj => obj.ToString()).ToArray());
        this.Log("yellow", MethodInfo.GetCurrentMethod(), s, exception);
    }

	//@override
	public void OnBannerAdInit(BannerAdEvent bannerAdEvent)
	{
		this.Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent);
	}
	
	//@override
	public void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse)
	{
		// Logs first, then swaps banners: the previous view is removed before the new one is
		// stored and shown, so only the newest loaded banner is kept.
		this.Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent, bannerAdResponse);
		
		// Showing of a new banner should automatically hide any existing banners.
		if (this.BannerAdView != null)
		{
			this.BannerAdView.Remove();
		}
		
		this.BannerAdView = bannerAdResponse.BannerAdView;
		this.BannerAdView.Show(); // Note: Banner view is hidden by default.
	}

	//@override
	public void OnBannerAdDismiss(BannerAdEvent bannerAdEvent)
	{
		this.Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent);
	}

	//@override
	public void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e)
	{
		this.Log("brown", MethodInfo.GetCurrentMethod(), bannerAdEvent, e);
	}

    //@override
    public void OnNewVersionAvailable(NewAppVersion newAppVersion)
    {
        this.Log("red", MethodInfo.GetCurrentMethod());
        // Kept so callers can act on the update later; the log line itself carries no version
        // details.
        this.NewAppVersion = newAppVersion;
    }

    //@override
    public void OnPushMessageReceive(PushMessage pushMessage)
    {
        this.Log("yellow", MethodInfo.GetCurrentMethod(), pushMessage);
    }

    //@override
    public void OnUntypedMessageReceive(Evsarix.Message message)
    {
        this.Log("green", MethodInfo.GetCurrentMethod(), message);
    }

    //@override
    public void OnTextMessageReceive(TextMessage textMessage)
    {
        this.Log("olive", MethodInfo.GetCurrentMethod(), textMessage);
    }

    //@override
    public void OnApplePushRegister(string registrationId, ApplePushRegistrationException e)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), registrationId, e);
    }

    //@override
    public void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e)
    {
        // Only the registration id is logged here; e is not passed to Log.
        this.Log("white", MethodInfo.GetCurrentMethod(), registrationId); 
    }

    //@override
    public void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), registrationId); 
    }

    //@override
    public void OnGooglePushRegistrationFail(PushNotificationException e)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), e);
    }

    //@override
    public void OnGooglePlusLogin(GooglePlusSessionException exception)
    {
        this.Log("brown", MethodInfo.GetCurrentMethod(), exception);
    }

    //@override
    public void OnGooglePlusLogout(GooglePlusSessionException exception)
    {
        this.Log("brown", MethodInfo.GetCurrentMethod(), exception);
    }

    //@override
    public void OnGooglePlusOneButtonLoad(PlusOneButton plusOneButton)
    {
        // Mirrors the banner handling: any earlier +1 button is removed, then the new one is
        // stored and shown at the top; logging comes last in this handler.
        if (this.PlusOneButton != null)
        {
			this.PlusOneButton.Remove ();
        }
        
        this.PlusOneButton = plusOneButton;
		this.PlusOneButton.Show (Evsarix.NativeUIView.UIPosition.TOP);

        this.Log("brown", MethodInfo.GetCurrentMethod());
    }

    //@override
    public void OnGooglePlusOneButtonClick()
    {
        this.Log("brown", MethodInfo.GetCurrentMethod());
    }

    //@override
    public void OnPreviousSessionCrash()
    {
        this.Log("yellow", MethodInfo.GetCurrentMethod());
    }

    //@override
    public void OnAppStateBackup(string owner, AppStateBackupException exception)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), owner, exception);
    }

    //@override
    public void OnAppStateRestore(string owner, AppStateRestoreException exception)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), owner, exception);
    }

    //@override
    public void OnAppStateConflict(string owner, AppStateConflict appStateConflict)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), owner, appStateConflict);

        // Only Replace takes this branch; the constructor's default Restore and any other value
        // fall to Restore().
        if (this.ConflictResolution == AppStateConflictResolution.Replace)
        {
            appStateConflict.Replace();
        }
        else
        {
            appStateConflict.Restore();
        }
    }

    //@override
    public void OnProductMessageReceive(ProductMessage productMessage)
    {
        this.Log("green", MethodInfo.GetCurrentMethod(), productMessage);
    }

    //@override
    public void OnEvent(string eventName, Hashtable args)
    {
        this.Log("green", MethodInfo.GetCurrentMethod(), eventName, args);
    }

    //@override
    public void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception)
    {
        this.Log("green", MethodInfo.GetCurrentMethod(), productPackage, exception);
    }

    //@override
    public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
    {
        this.Log("green", MethodInfo.GetCurrentMethod(), productPackage, exception);
    }

    //@override
    public void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        // Copies into a new list that ConvertAll can map, then joins with newlines so each package
        // prints on its own line after "ProductPackages = "; productPackages must be non-null.
        List<ProductPackage> l = new List<ProductPackage>();
        foreach (ProductPackage p in productPackages)
        {
            l.Add(p);
        }
        this.Log("green", MethodInfo.GetCurrentMethod(), string.Format("ProductPackages = {0}", string.Join("\n", l.ConvertAll<string>(p => p.ToString()).ToArray())), exception);
    }

    //@override
    public void OnFacebookLogin(FacebookSessionException exception)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), exception);
    }

    //@override
    public void OnFacebookLogout(FacebookSessionException exception)
    {
        this.Log("white", MethodInfo.GetCurrentMethod(), exception);
    }

    //@override
    public void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception)
    {
        this.Log("green", MethodInfo.GetCurrentMethod(), response, cargo, exception);
    }

    //@override
    public void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception)
    {
        this.Log("yellow", MethodInfo.GetCurrentMethod(), graphObject, cargo, exception);
    }

    //@override
    public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception)
    {
        this.Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent, exception);
    }

    //@override
    public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
    {
        this.Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
    }

    //@override
    public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
    {
        this.Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
    }

    //@override
    public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
    {
        this.Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
    }

    //@override
    public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
    {
        this.Log("red", MethodInfo.GetCurrentMethod(), takeoverEvent);
    }

    // @override
    public void OnSinaWeiboLogin(SinaWeiboSessionException exception)
    {
        this.Log("olive", MethodInfo.GetCurrentMethod(), exception);
    }

    public void OnSinaWeiboLogout(SinaWeiboSessionException exception)
    {
        this.Log("olive", MethodInfo.GetCurrentMethod(), exception);
    }

    // @override
    public void OnOptOutChange()
    {
        this.Log("white", MethodInfo.GetCurrentMethod());
    }

    /// <summary>
    /// Turns each parameter into "paramType:&lt;type&gt; value:&lt;text&gt;", one per line, wraps
    /// them in a starred block naming the handler, then prints the block in the given color.
    /// </summary>
    private void Log(string color, MethodBase method, params object[] parameters)
    {
        string[] paramStrings = parameters.Select((p) =>
            {
                // if p's type is Hashtable, use JSON format, else use ToString()
                string paramString;
                // A null parameter yields just "null" with no type prefix, since GetType cannot be
                // called on null.
                if (p == null)
                {
                    return "null";
                }
                if (p is Hashtable)
                {
                    // Hashtables go through toJson so their keys and values are visible; every
                    // other type uses its own ToString.
                    paramString = ((Hashtable)p).toJson();
                } else {
                    paramString = p.ToString();
                }
                
                return string.Format("paramType:{0} value:{1}", p.GetType().Name, paramString);
            }).ToArray();

        // For example, Log("green", m, "x", null) prints the method name followed by
        // "paramType:String value:x" and "null" on separate lines.
        string param = string.Join("\n", paramStrings);
        this.Output.print(string.Format("*************\n [MyCallback] \n method:{0} \n parameters:{1} \n*************", method.Name, param), color);
    }
}
#pragma warning restore 0618
