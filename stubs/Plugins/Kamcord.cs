// Stands in for Kamcord, the screen recorder: a stopped take leaves an .mp4 placeholder in the Kamcord folder.
using System.IO;
using UnityEngine;

public class Kamcord
{
	// The developer key the Kamcord prefab carries.
	public static string DeveloperKey = "YOUR_KAMCORD_DEVELOPER_KEY";

	static bool recording;
	static float startTime;

	static Kamcord() { Host.Resetting += () => recording = false; }

	// The take folder: <storage root>/.kamcord/<key>-<package>/video, where persistentDataPath is <root>/Android/data/<package>/files.
	public static string TakeFolder
	{
		get
		{
			var data = Directory.GetParent(Application.persistentDataPath);
			string root = data.Parent.Parent.Parent.FullName;
			return Path.Combine(root, ".kamcord", DeveloperKey + "-" + data.Name, "video");
		}
	}

	public static void WhitelistAll() {}

	public static bool IsRecording() { return recording; }

	public static void StartRecording()
	{
		recording = true;
		startTime = Time.time;
	}

	public static void StopRecording()
	{
		if (!recording) return;
		recording = false;
		Directory.CreateDirectory(TakeFolder);
		File.WriteAllText(Path.Combine(TakeFolder, "video.mp4"), "placeholder screen recording, " + (Time.time - startTime).ToString("0.00") + " s\n");
		Debug.Log("Kamcord take saved: " + TakeFolder);
	}
}
