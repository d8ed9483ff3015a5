/*
 * Wraps calls into an Android Java plugin and stores strings passed back to it, such as share
 * targets and a root path. Awake caches the current activity, and CallAndroid with no arguments
 * must run first because it creates the plugin class that VideoUpdate and the two-argument
 * CallAndroid use.
 */
using UnityEngine;

public class PluginManager : MonoBehaviour {


	static PluginManager _instance;
	AndroidJavaObject curActivity;
	AndroidJavaClass firstPluginJc = null;

	AndroidJavaObject jo;

	public static string[] label;
	
	int i = 0;

	string[] snsNames;
	string androidRootPath; 

	/// <summary>
	/// On first use, creates a new GameObject that holds the manager.
	/// </summary>
	public static PluginManager GetInstance()
	{
		if(_instance == null)
			_instance = new GameObject("PluginManager").AddComponent<PluginManager>();
	
		return _instance;
	}

	void Awake()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		jo = jc.GetStatic<AndroidJavaObject>("currentActivity");


	}


    public void VideoUpdate(string path)
    {
        firstPluginJc.CallStatic("VideoUpdate", jo,path);
    }



    public void CallAndroid()
	{
	    firstPluginJc = new AndroidJavaClass("com.kakao.template.loginfree.AndroidPlugin");
		firstPluginJc.CallStatic("CallAndroid_U", jo);
	}

	public void CallAndroid(string strMsg, string fileName)
	{
		firstPluginJc.CallStatic("CallAndroid_U", jo, strMsg, fileName);
	}

	public void SetShare(string temp)
	{
		// "&"[0] is the char '&', so "a&b" gives two names.
		snsNames = temp.Split("&"[0]);
	}

	public string[] SnsList()
	{
		return snsNames;
	}

	public void SetRoot(string temp)
	{
		androidRootPath = temp;
	}

	public string GetAndroidRoot()
	{
		return androidRootPath;
	}
}
