// Stand-in for the iOS push-notification part of the Unity engine (UnityEngine.NotificationServices and
// RemoteNotificationType, as PushManager in DiscoManager.cs uses them). There is no push service here:
// registering is accepted but never completes, so deviceToken stays null.
using System;

namespace UnityEngine
{
	[Flags]
	public enum RemoteNotificationType
	{
		Sound = 1,
		Alert = 2
	}

	public static class NotificationServices
	{
		public static void RegisterForRemoteNotificationTypes(RemoteNotificationType notificationTypes)
		{
		}

		public static byte[] deviceToken
		{
			get { return null; }
		}
	}
}
