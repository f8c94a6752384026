// Stand-in of Unity's rendering-side classes as plain data holders: textures know their size
// (read from the PNG/JPEG header they are given), renderers their material, cameras their
// settings; Graphics draws nothing. Animator keeps its parameters, Animation its playing clip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing here reaches a GPU: GetNativeTexturePtr wraps the instance id rather
    /// than a native handle, and the four-argument Texture2D constructor drops its format and
    /// mipmap arguments.
    /// </summary>
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
        public IntPtr GetNativeTexturePtr() => new IntPtr(instanceId);
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        /// <summary>Takes the size from a PNG or JPEG header; false (and an 8x8 texture, as Unity's
        /// red "?" image) when the bytes are no image.</summary>
        public bool LoadImage(byte[] data)
        {
            if (TryReadImageSize(data, out int w, out int h)) { width = w; height = h; return true; }
            width = 8; height = 8;
            return false;
        }

        public static bool TryReadImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = d[i + 5] << 8 | d[i + 6];
                        w = d[i + 7] << 8 | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
    }

    public class Shader : Object
    {
        public static int globalMaximumLOD { get; set; } = int.MaxValue;
        /// <summary>
        /// Unity gives null for a shader name it does not know; this stub always returns a new
        /// Shader carrying the name.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_ST", Vector2.one); } set { props["_MainTex_ST"] = value; } }
        public Vector2 mainTextureOffset { get { return Get("_MainTex_Offset", Vector2.zero); } set { props["_MainTex_Offset"] = value; } }
        T Get<T>(string key, T fallback) => props.TryGetValue(key, out object v) && v is T t ? t : fallback;
        public void SetFloat(string key, float v) { props[key] = v; }
        public float GetFloat(string key) => Get(key, 0f);
        public void SetColor(string key, Color v) { props[key] = v; }
        public Color GetColor(string key) => Get(key, Color.white);
        public void SetTexture(string key, Texture v) { props[key] = v; }
        public Texture GetTexture(string key) => Get<Texture>(key, null);
        public void SetVector(string key, Vector4 v) { props[key] = v; }
        internal override Object CloneAsset() => new Material(this);
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
    }

    /// <summary>
    /// In Unity, reading mesh copies the shared mesh on first use; here mesh and sharedMesh are one
    /// and the same object.
    /// </summary>
    public class MeshFilter : Component { public Mesh mesh = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;
        /// <summary>
        /// Unity's material getter gives a per-renderer copy of the shared material; this stub
        /// hands back the stored Material itself, and creates an empty one only when none was set.
        /// </summary>
        public Material material { get { return mat ?? (mat = new Material((Shader)null) { name = "Default-Material" }); } set { mat = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public Rect rect = new Rect(0, 0, 1, 1);
        /// <summary>
        /// Unity works the aspect out from the camera's pixel rect; this stub uses the whole screen
        /// and ignores rect, as ScreenToWorldPoint and WorldToScreenPoint also do.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
        public static Camera main => Host.AllSceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfH = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z, halfW = halfH * aspect;
            var local = new Vector3((p.x / Screen.width * 2 - 1) * halfW, (p.y / Screen.height * 2 - 1) * halfH, p.z);
            return transform.TransformPoint(local);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 l = transform.InverseTransformPoint(w);
            if (Math.Abs(l.z) < 1e-6f) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            float halfH = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * l.z, halfW = halfH * aspect;
            return new Vector3((l.x / halfW + 1) / 2 * Screen.width, (l.y / halfH + 1) / 2 * Screen.height, l.z);
        }
        public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void DrawMeshNow(Mesh mesh, Vector3 position, Quaternion rotation) { }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void StopPlayback() { playingState = null; }
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string playingState { get; private set; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void Play(string stateName) { playingState = stateName; }
        /// <summary>For the host's dump: "name=value" of each parameter set.</summary>
        public string parametersText => string.Join(" ", parameters.Select(kv => kv.Key + "=" + kv.Value));
    }

    public class Animation : Behaviour
    {
        public string playing { get; private set; }
        /// <summary>
        /// Unity returns false when no clip has the given name; this stub always returns true.
        /// </summary>
        public bool Play(string name) { playing = name; return true; }
    }

    public class Collider : Component { public bool enabled = true; public bool isTrigger; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; public Vector3 center; }
    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public class GUIText : Behaviour { public string text = ""; public Color color = Color.white; public Vector2 pixelOffset; }

    /// <summary>The IMGUI event; the host sends no OnGUI, so there is no current event.</summary>
    public class Event
    {
        public static Event current { get; internal set; }
        public bool isMouse { get; set; }
        public int clickCount { get; set; }
    }
}
