// Stands in for the Java share plug-in com.kakao.template.loginfree.AndroidPlugin: installed apps from INSTALLED_APPS, shares and media scans logged.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.kakao.template.loginfree
{
	public class AndroidPlugin
	{
		// The share apps in the order of the share buttons after the gallery one.
		public static readonly string[] Apps = { "kakaotalk", "line", "facebook", "wechat", "twitter", "qq", "qqi", "weibo", "bbm", "instagram", "other" };

		public static readonly List<(string App, string File)> Shares = new List<(string, string)>();
		public static readonly List<string> Scans = new List<string>();

		static AndroidPlugin() { Host.Resetting += () => { Shares.Clear(); Scans.Clear(); }; }

		// Answers with "1"/"0" per app joined by "&", and the storage root (four folders above persistentDataPath).
		public static void CallAndroid_U(object activity)
		{
			var installed = new HashSet<string>((Environment.GetEnvironmentVariable("INSTALLED_APPS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
			string[] flags = Array.ConvertAll(Apps, a => installed.Contains(a) ? "1" : "0");
			var root = Directory.GetParent(Application.persistentDataPath)?.Parent?.Parent?.Parent;
			com.unity3d.player.UnityPlayer.UnitySendMessage("PluginManager", "SetShare", string.Join("&", flags));
			com.unity3d.player.UnityPlayer.UnitySendMessage("PluginManager", "SetRoot", root?.FullName ?? "");
		}

		public static void CallAndroid_U(object activity, string app, string file)
		{
			Shares.Add((app, file));
			Debug.Log("share to " + app + ": " + file);
		}

		public static void VideoUpdate(object activity, string path)
		{
			Scans.Add(path);
			Debug.Log("media scan: " + path);
		}
	}
}
