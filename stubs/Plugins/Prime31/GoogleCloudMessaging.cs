// Stands in for Prime31 Google Cloud Messaging: register hands out a registration id on the next frame.
using System;
using UnityEngine;

namespace Prime31
{
	public class GoogleCloudMessaging
	{
		static int count;

		static GoogleCloudMessaging() { Host.Resetting += () => count = 0; }

		public static void register(string senderId)
		{
			string id = senderId + "-" + ++count;
			Host.Post(() => GoogleCloudMessagingManager.RaiseRegistrationSucceeded(id));
		}
	}

	public class GoogleCloudMessagingManager
	{
		public static event Action<string> registrationSucceededEvent;

		static GoogleCloudMessagingManager() { Host.Resetting += () => registrationSucceededEvent = null; }

		internal static void RaiseRegistrationSucceeded(string id) { registrationSucceededEvent?.Invoke(id); }
	}
}
