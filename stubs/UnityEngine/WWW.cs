// Stands in for Unity's WWW, AssetBundle, Caching (kept in the cache folder), Resources and TextAsset: files, host-registered URLs and bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable, IEngineWait
    {
        const int Frames = 3;
        static readonly Dictionary<string, string> urls = new Dictionary<string, string>();
        readonly int start;
        readonly int version = -1;
        bool loaded;
        byte[] data;
        string err;
        AssetBundle bundle;

        public string url { get; private set; }

        /// The content server's URL maps to a local file.
        public static void Register(string url, string path) { urls[url] = path; }

        public WWW(string url) { this.url = url; start = Time.frameCount; }

        WWW(string url, int version) : this(url) { this.version = version; }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, version); }

        /// <summary>
        /// In this stub the download counts as done three frames after it was made, whatever the
        /// URL or content, unlike Unity, where isDone turns true only when the download has
        /// finished.
        /// </summary>
        public bool isDone { get { return Time.frameCount - start >= Frames; } }
        public float progress { get { return Mathf.Clamp01((Time.frameCount - start) / (float)Frames); } }
        bool IEngineWait.KeepWaiting { get { return !isDone; } }

        void Load()
        {
            if (loaded || !isDone) return;
            loaded = true;
            if (string.IsNullOrEmpty(url)) { err = "URL is empty"; return; }
            if (version >= 0)
            {
                bundle = AssetBundle.Open(url);
                if (bundle == null) err = "Cannot load AssetBundle " + url;
                else Caching.Remember(url, version);
                return;
            }
            string path;
            if (url.StartsWith("file://")) path = Uri.UnescapeDataString(url.Substring(7));
            else if (!urls.TryGetValue(url, out path) && url.Contains("://")) { err = "Could not resolve host: " + url; return; }
            else if (path == null) path = url;
            if (File.Exists(path)) data = File.ReadAllBytes(path);
            else err = "Couldn't open file " + path;
        }

        public string error { get { Load(); return err; } }
        public byte[] bytes { get { Load(); return data ?? new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
        /// <summary>
        /// Both flags are ignored in this stub and the bytes are always read as WAV, unlike Unity,
        /// which uses threeD to make a 3D clip and stream to stream it.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromWav(bytes, Path.GetFileNameWithoutExtension(url)); }
        public AssetBundle assetBundle { get { Load(); return bundle; } }
        public void Dispose() { data = null; }
    }

    public class AssetBundle : Object
    {
        static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
        Object asset;

        /// The host's placeholder bundle: build makes its main GameObject.
        public static void Register(string url, Func<GameObject> build) { builders[url] = build; }

        internal static AssetBundle Open(string url)
        {
            Func<GameObject> build;
            if (!builders.TryGetValue(url, out build)) return null;
            GameObject go = build();
            if (!go.isAsset) Host.Prefab(go);
            return new AssetBundle { name = url, asset = go };
        }

        public Object mainAsset { get { return asset; } }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects && asset != null) DestroyImmediate(asset);
            asset = null;
        }
    }

    public static class Caching
    {
        static readonly DeviceFile<HashSet<string>> cached = new DeviceFile<HashSet<string>>(() => Application.temporaryCachePath, "caching.json");
        internal static void Remember(string url, int version) { cached.Value.Add(version + " " + url); cached.Save(); }
        public static bool ready { get { return true; } }
        public static bool IsVersionCached(string url, int version) { return cached.Value.Contains(version + " " + url); }
        public static bool CleanCache() { cached.Value.Clear(); cached.Save(); return true; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) { assets[path] = asset; }
        public static Object Load(string path) { Object a; return assets.TryGetValue(path, out a) ? a : null; }
        public static Object Load(string path, Type type) { Object a = Load(path); return type.IsInstanceOfType(a) ? a : null; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which unloads assets nothing references and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }
}
