// Stand-in for the Muneris SDK (store, ads, Facebook, push): push types (Muneris.PushNotification); this stand-in registers no push. Not the real SDK.
using System;

namespace Muneris.PushNotification
{
	public interface IPushMessageCallback
	{
		void OnPushMessageReceive(PushMessage pushMessage);
	}

	public interface IPushNotificationCallback
	{
		void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e);
		void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e);
		void OnApplePushRegister(string registrationId, ApplePushRegistrationException e);
	}

	public class PushMessage
	{
	}

	public class GooglePushRegistrationException : Exception
	{
	}

	public class ApplePushRegistrationException : Exception
	{
	}
}
