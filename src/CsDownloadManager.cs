/*
 * Runs one asset bundle download at a time through the cache-or-download call and keeps each
 * loaded bundle in a dictionary keyed by version plus path. Callers call DownloadAssetBundle, poll
 * IsDownloadDone, check error, then take GetBundleObject or call Unload, and those last two act on
 * the key of the latest request. progress and error are public fields that callers read while
 * polling. StopDownload abandons a running download and clears the busy flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CsDownloadManager : MonoBehaviour
{
	class AssetBundleData
	{
		public AssetBundle assetBundle;
		public int version;
		public string url;

		public AssetBundleData(string _url, int _version)
		{
			url = _url;
			version = _version;
		}
	}

	/// <summary>
	/// Key of the latest request; GetBundleObject and the no-argument Unload act only on it.
	/// </summary>
	private string keyName;

	private string bundlePath;
	private int version;

	private GameObject bundleObj;
	private bool isDownloadDone;

	public string error;

	public float progress;

	private WWW www;
	private string device;
	private Dictionary<string, AssetBundleData> assetBundleDict = new Dictionary<string, AssetBundleData>();
	
	private	string serverPath = "http://assets.example/test";

	void Awake ()
	{
		// Starting idle lets the first request through.
		isDownloadDone = true;
		device = "android";
	}

	public void DownloadAssetBundle (string _bundleName, int _version)
	{
		// A call made while busy is dropped without notice, so callers must wait for
		// IsDownloadDone first.
		if (!isDownloadDone) return;
		if (bundleObj != null) bundleObj = null;
		
		isDownloadDone = false;
		// Cleared at each start so callers can compare it with string.Empty afterwards.
		error = string.Empty;

		SetBundleInfo(_bundleName, _version);
		// Started by name so StopDownload can stop it by name.
		StartCoroutine("DownlaodAssetBundle");
	}
	
	public void StopDownload()
	{
		StopCoroutine("DownlaodAssetBundle");
		
		isDownloadDone = true;
		error = string.Empty;
		
		UnloadWWW();
	}
	
	void UnloadWWW()
	{
		if (www == null) return;
		
		www.Dispose();
		www = null;
	}

	IEnumerator DownlaodAssetBundle ()
	{
		while (!Caching.ready)
			yield return null;

		// A bundle already in the dictionary finishes at once with an empty error, and
		// GetBundleObject then returns the loaded one.
		if (assetBundleDict.ContainsKey(keyName))
		{
			isDownloadDone = true;
			yield break;
		}
		using(www = WWW.LoadFromCacheOrDownload(bundlePath, version)) 
		{
			while(!www.isDone) 
			{
				progress = www.progress;
				// An error seen mid-request asks the error manager for the network error unless
				// isNetworkPopup is set.
				if( !string.IsNullOrEmpty( www.error ) && !GetComponent<CsAppManager>().isNetworkPopup) {
	                print ("CsDownloadManager :: www fail");
	                GetComponent<CsAppManager>().errorManager.DownLoadNetWorkError();
	            }
				yield return null;
			}			
						
			// On error nothing is stored, so GetBundleObject prints a message and returns null.
			if (www.error != null)
			{
				error = www.error;
				isDownloadDone = true;
				yield break;
			}
		
			AssetBundleData bundle = new AssetBundleData(bundlePath, version);
			bundle.assetBundle = www.assetBundle;
		
			assetBundleDict.Add(keyName, bundle);
			
			UnloadWWW();
		}	
		
		
		isDownloadDone = true;
	}

	public GameObject GetBundleObject ()
	{
		AssetBundleData bundle;

		if (assetBundleDict.TryGetValue(keyName, out bundle))
		{
			// The main asset is cast to GameObject; a bundle whose main asset is another type
			// throws InvalidCastException.
			return (GameObject)bundle.assetBundle.mainAsset;
		}
		else
		{
			print ("get bundle fail");
		}

		return null;
	}
	
	public void Unload ()
	{
		AssetBundleData bundle;
		
		if (assetBundleDict.TryGetValue(keyName, out bundle))
		{
			// Unload(true) also destroys objects loaded from the bundle.
			bundle.assetBundle.Unload(true);
			bundle.assetBundle = null;
			
			assetBundleDict.Remove(keyName);
		}
		else
		{			
			print ("unload fail");
		}
	}
	
	/// <summary>
	/// Unloads by name and version without changing the current key.
	/// </summary>
	public void Unload (string _bundleName, int _version)
	{
		AssetBundleData bundle;
		
		string _keyName = GetKeyName(_bundleName, _version);
		
		if (assetBundleDict.TryGetValue(_keyName, out bundle))
		{
			bundle.assetBundle.Unload(true);
			bundle.assetBundle = null;
			
			assetBundleDict.Remove(_keyName);
		}
		else
		{			
			print ("unload fail");
		}
	}

	public bool IsDownloadDone ()
	{
		return isDownloadDone;
	}

	public void SetBundleInfo (string _bundleName, int _version)
	{
		bundlePath = GetBundlePath(_bundleName);
		version = _version;
		keyName = GetKeyName(_bundleName, _version);
	}
	
	public bool IsExsistBundle (string _bundleName, int _version)
	{				
		string bundleKeyName = GetKeyName(_bundleName, _version);
		AssetBundleData bundle;		
		
		assetBundleDict.TryGetValue(bundleKeyName, out bundle);
		
		if (bundle == null) return false;

		return true;
	}
	
	public string GetKeyName (string _bundleName, int _version)
	{
		string bundlePath = GetBundlePath(_bundleName);
		
		// For example, name "abc" with version 1 gives the key "1abc".
		return _version + bundlePath.ToString();
	}
	
	public string GetBundlePath (string _bundleName)
	{
		// The name is returned unchanged, so callers pass full URLs as bundle names.
		return _bundleName;
	}
}
