// Stand-in for the iOS push-notification part of the Unity engine (UnityEngine.NotificationServices and
// RemoteNotificationType, as PushManager in PushManager.cs uses them). There is no push service here: once the
// game has registered, the device is given a token of random bytes made on this machine (one per run).
using System;
using System.Security.Cryptography;

namespace UnityEngine
{
	/// <summary>
	/// Unity numbers these Badge 1, Sound 2 and Alert 4; here Sound is 1 and Alert 2.
	/// </summary>
	[Flags]
	public enum RemoteNotificationType
	{
		Sound = 1,
		Alert = 2
	}

	public static class NotificationServices
	{
		static byte[] token;

		public static void RegisterForRemoteNotificationTypes(RemoteNotificationType notificationTypes)
		{
			if (token == null)
				token = RandomNumberGenerator.GetBytes(32);
		}

		public static byte[] deviceToken
		{
			get { return token; }
		}
	}
}
