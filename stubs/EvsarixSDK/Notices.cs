// Stands in for the Evsarix SDK's server-sent notices (PushNotification, AppVersionCheck, CrashReport, Unauthorized): no push or version service here, so nothing arrives.
using System;
using System.Collections;
using UnityEngine;

namespace Evsarix.PushNotification
{
	public class PushNotificationException : Exception { public PushNotificationException(string m) : base(m) { } }
	public class ApplePushRegistrationException : PushNotificationException { public ApplePushRegistrationException(string m) : base(m) { } }
	public class GooglePushRegistrationException : PushNotificationException { public GooglePushRegistrationException(string m) : base(m) { } }

	public class PushMessage : Message { public PushMessage(Hashtable h) : base(h) { } }
	public class TextMessage : Message { public TextMessage(Hashtable h) : base(h) { } }

	[EvsarixInterface("IPushMessageCallback")]
	public interface IPushMessageCallback : IEvsarixCallback { void OnPushMessageReceive(PushMessage pushMessage); }
	[EvsarixInterface("ITextMessageCallback")]
	public interface ITextMessageCallback : IEvsarixCallback { void OnTextMessageReceive(TextMessage textMessage); }
	[EvsarixInterface("IUntypedMessagecallback")]
	public interface IUntypedMessagecallback : IEvsarixCallback { void OnUntypedMessageReceive(Message message); }
	[EvsarixInterface("IPushNotificationCallback")]
	public interface IPushNotificationCallback : IEvsarixCallback
	{
		void OnApplePushRegister(string registrationId, ApplePushRegistrationException e);
		void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e);
		void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e);
		void OnGooglePushRegistrationFail(PushNotificationException e);
	}

	public static class PushNotification
	{
		// Never registered with a push service.
		public static string GooglePushNotificationRegistrationId { get { return null; } }
		public static string ApplePushNotificationDeviceToken { get { return null; } }
	}
}

namespace Evsarix.AppVersionCheck
{
	public class NewAppVersion
	{
		public string Version, Url;
		public NewAppVersion(Hashtable h) { Version = h["version"] as string; Url = h["url"] as string; }
		public void GoToAppStore() { Application.OpenURL(Url); }
	}

	[EvsarixInterface("IAppVersionCheckCallback")]
	public interface IAppVersionCheckCallback : IEvsarixCallback { void OnNewVersionAvailable(NewAppVersion newAppVersion); }
}

namespace Evsarix.CrashReport
{
	[EvsarixInterface("ICrashReportCallback")]
	public interface ICrashReportCallback : IEvsarixCallback { void OnPreviousSessionCrash(); }
}

namespace Evsarix.Unauthorized
{
	[EvsarixInterface("IUnauthorizedAccessCallback")]
	public interface IUnauthorizedAccessCallback : IEvsarixCallback { void OnAccessDeny(); }
}
