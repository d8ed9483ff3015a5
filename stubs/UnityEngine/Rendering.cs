// Stands in for Unity's renderers, materials, shaders, textures (real image sizes), cameras (real projection maths), lights and GUI.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] mats = new Material[0];

        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value ?? new Material[0]; } }

        public Material sharedMaterial
        {
            get { return mats.Length > 0 ? mats[0] : null; }
            set { mats = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1]; mats[0] = value; }
        }

        /// This renderer's own copy of its first material, made on first use as in Unity.
        public Material material
        {
            get
            {
                Material m = sharedMaterial;
                if (m == null || m.owner != this) sharedMaterial = m = m == null ? new Material((Shader)null) { owner = this } : new Material(m) { owner = this };
                return m;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] m = sharedMaterials;
                for (int i = 0; i < m.Length; i++) if (m[i] != null && m[i].owner != this) m[i] = new Material(m[i]) { owner = this };
                return (Material[])(mats = m).Clone();
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        internal Renderer owner;
        readonly Dictionary<string, object> props = new Dictionary<string, object>();

        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = "Material"; }
        public Material(Material source) { name = source.name + " (Instance)"; shader = source.shader; props = new Dictionary<string, object>(source.props); }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
        public Texture GetTexture(string propertyName) { object v; return props.TryGetValue(propertyName, out v) ? (Texture)v : null; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { props[propertyName + "_Offset"] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { object v; return props.TryGetValue(propertyName + "_Offset", out v) ? (Vector2)v : Vector2.zero; }
        public void SetTextureScale(string propertyName, Vector2 scale) { props[propertyName + "_Scale"] = scale; }
        public void SetColor(string propertyName, Color c) { props[propertyName] = c; }
        public Color GetColor(string propertyName) { object v; return props.TryGetValue(propertyName, out v) ? (Color)v : Color.white; }
        public void SetFloat(string propertyName, float f) { props[propertyName] = f; }
        public float GetFloat(string propertyName) { object v; return props.TryGetValue(propertyName, out v) ? (float)v : 0f; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (string.IsNullOrEmpty(name)) return null;
            // Any non-empty name gives a shader here, made and cached on the first call; Unity
            // returns null when no shader of that name exists.
            if (!found.TryGetValue(name, out s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public Vector2 texelSize { get { return new Vector2(1f / width, 1f / height); } }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
        /// <summary>
        /// The mipmap flag is ignored here and only one pixel level exists; Unity builds a mip
        /// chain when the flag is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; }

        public TextureFormat format { get; private set; }

        /// Takes the size of PNG or JPEG data from its header (IHDR / SOF); pixels are left blank.
        public bool LoadImage(byte[] data)
        {
            int w = 0, h = 0;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = Big(data, 16, 4);
                h = Big(data, 20, 4);
                format = TextureFormat.ARGB32;
            }
            else if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int p = 2; p + 9 <= data.Length && data[p] == 0xFF;)
                {
                    int m = data[p + 1];
                    if (m == 0xFF) { p++; continue; }
                    if (m == 0x01 || m >= 0xD0 && m <= 0xD8) { p += 2; continue; }
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = Big(data, p + 5, 2); w = Big(data, p + 7, 2); break; }
                    p += 2 + Big(data, p + 2, 2);
                }
                format = TextureFormat.RGB24;
            }
            if (w <= 0 || h <= 0) return false;
            width = w;
            height = h;
            pixels = null;
            return true;
        }

        static int Big(byte[] b, int at, int n) { int v = 0; for (int i = 0; i < n; i++) v = v << 8 | b[at + i]; return v; }

        Color[] Pixels { get { return pixels ?? (pixels = new Color[width * height]); } }

        /// <summary>
        /// Empty here; in Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// The mip level is ignored here and the full-size pixels are always returned; Unity
        /// returns the pixels of the level asked for.
        /// </summary>
        public Color[] GetPixels(int miplevel = 0) { return (Color[])Pixels.Clone(); }
        public void SetPixels(Color[] colors, int miplevel = 0) { Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }

        public Color GetPixelBilinear(float u, float v)
        {
            float x = u * width - 0.5f, y = v * height - 0.5f;
            int x0 = (int)Mathf.Floor(x), y0 = (int)Mathf.Floor(y);
            Color a = Color.Lerp(Px(x0, y0), Px(x0 + 1, y0), x - x0), b = Color.Lerp(Px(x0, y0 + 1), Px(x0 + 1, y0 + 1), x - x0);
            return Color.Lerp(a, b, y - y0);
        }

        Color Px(int x, int y) { return Pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public int cullingMask = -1;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType<Camera>()) if (c.enabled && c.gameObject.tag == "MainCamera") return c;
                return null;
            }
        }

        public float pixelWidth { get { return Screen.width * rect.width; } }
        public float pixelHeight { get { return Screen.height * rect.height; } }
        public float aspect { get { return pixelWidth / pixelHeight; } }

        // Half the view's height and width at distance z before the camera, which looks down its local +z.
        float HalfHeight(float z) { return orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight(l.z);
            return new Vector3(l.x / (2f * h * aspect) + 0.5f, l.y / (2f * h) + 0.5f, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeight(position.z);
            Vector3 l = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(rect.x * Screen.width + v.x * pixelWidth, rect.y * Screen.height + v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3((position.x - rect.x * Screen.width) / pixelWidth, (position.y - rect.y * Screen.height) / pixelHeight, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, orthographic ? transform.rotation * Vector3.forward : origin - transform.position);
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public float range = 10f;
        public Color color = Color.white;
    }

    public static class GUI
    {
        // Pressed when a touch ends inside it this frame; GUI rects count y down from the top of the screen.
        public static bool Button(Rect position, string text)
        {
            // Only touches count here and nothing is drawn; Unity draws the button and also reacts
            // to the mouse.
            foreach (Touch t in Input.current)
                if (t.phase == TouchPhase.Ended && t.position.x >= position.x && t.position.x < position.x + position.width
                    && Screen.height - t.position.y >= position.y && Screen.height - t.position.y < position.yMax) return true;
            return false;
        }
    }
}
