// Stands in for the Java class com.unity3d.player.UnityPlayer: the current activity and UnitySendMessage.
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		// The app only hands the activity on to the plug-ins.
		public static readonly object currentActivity = new object();

		// Delivered on the next frame, as on a device.
		public static void UnitySendMessage(string obj, string method, string msg) { Host.QueueMessage(obj, method, msg); }
	}
}
