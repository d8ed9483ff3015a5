// Stands in for WebMediator, the web view plug-in: remembers the page, the margins and whether it shows.
using UnityEngine;

public class WebMediator
{
	public static string Url { get; private set; }
	public static bool Visible { get; private set; }
	public static int[] Margins { get; private set; } = new int[4];

	static WebMediator() { Host.Resetting += () => { Url = null; Visible = false; Margins = new int[4]; }; }

	public static void LoadUrl(string url) { Url = url; }
	public static void Show() { Visible = true; }
	public static void Hide() { Visible = false; }
	public static void SetMargin(int left, int top, int right, int bottom) { Margins = new[] { left, top, right, bottom }; }
}
