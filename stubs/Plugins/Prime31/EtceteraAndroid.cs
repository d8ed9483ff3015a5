// Stands in for Prime31 Etcetera (Android): album picker (the photo named by ALBUM_PHOTO), image sizes and scaling, local notifications (kept in the data folder).
using System;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using UnityEngine;

namespace Prime31
{
	public class EtceteraAndroid
	{
		public record Notification(int Id, long Seconds, string Title, string Text);

		class Pending { public int LastId { get; set; } public List<Notification> List { get; set; } = new List<Notification>(); }

		static readonly DeviceFile<Pending> pending = new DeviceFile<Pending>(() => Application.persistentDataPath, "notifications.json");
		public static List<Notification> Notifications { get { return pending.Value.List; } }

		// The picked photo is copied to the app's data folder under the given name; no photo is a cancel.
		public static void promptForPictureFromAlbum(string name)
		{
			string photo = Environment.GetEnvironmentVariable("ALBUM_PHOTO");
			if (string.IsNullOrEmpty(photo) || !File.Exists(photo))
			{
				Host.Post(EtceteraAndroidManager.RaiseAlbumCancelled);
				return;
			}
			string path = Path.Combine(Application.persistentDataPath, name);
			File.Copy(photo, path, true);
			Host.Post(() => EtceteraAndroidManager.RaiseAlbumSucceeded(path));
		}

		public static Vector2 getImageSizeAtPath(string path)
		{
			using (var codec = SKCodec.Create(path))
				return codec == null ? Vector2.zero : new Vector2(codec.Info.Width, codec.Info.Height);
		}

		public static void scaleImageAtPath(string path, float scale)
		{
			if (scale == 1f) return;
			using (var src = SKBitmap.Decode(path))
			{
				if (src == null) return;
				var info = new SKImageInfo(Math.Max(1, (int)(src.Width * scale)), Math.Max(1, (int)(src.Height * scale)));
				using (var dst = src.Resize(info, new SKSamplingOptions(SKFilterMode.Linear)))
				using (var data = dst.Encode(path.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 90))
					File.WriteAllBytes(path, data.ToArray());
			}
		}

		public static Texture2D textureFromFileAtPath(string path)
		{
			Vector2 size = getImageSizeAtPath(path);
			var tex = new Texture2D((int)size.x, (int)size.y);
			tex.LoadImage(File.ReadAllBytes(path));
			return tex;
		}

		/// <summary>
		/// No notification ever shows here. It is only stored in notifications.json and logged,
		/// where Etcetera posts a real Android local notification.
		/// </summary>
		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode)
		{
			int id = requestCode >= 0 ? requestCode : ++pending.Value.LastId;
			Notifications.Add(new Notification(id, secondsFromNow, title, subtitle));
			pending.Save();
			Debug.Log("notification " + id + " in " + secondsFromNow + " s: " + title + " / " + subtitle);
			return id;
		}

		public static void cancelNotification(int id)
		{
			Notifications.RemoveAll(n => n.Id == id);
			pending.Save();
			Debug.Log("notification " + id + " cancelled");
		}

		public static void cancelAllNotifications()
		{
			Notifications.Clear();
			pending.Save();
			Debug.Log("all notifications cancelled");
		}
	}

	public class EtceteraAndroidManager
	{
		public static event Action<string> albumChooserSucceededEvent;
		public static event Action albumChooserCancelledEvent;

		static EtceteraAndroidManager() { Host.Resetting += () => { albumChooserSucceededEvent = null; albumChooserCancelledEvent = null; }; }

		internal static void RaiseAlbumSucceeded(string path) { albumChooserSucceededEvent?.Invoke(path); }
		internal static void RaiseAlbumCancelled() { albumChooserCancelledEvent?.Invoke(); }
	}
}
