// Part of the stand-in for the engine (UnityEngine): renderers, materials, shaders, textures, sprites, fonts, animators and particles.
// They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public Material sharedMaterial { get { return m_material; } set { m_material = value; } }
        // As in the engine, reading material gives this renderer its own copy.
        public Material material
        {
            get { if (m_material == null || !m_material.m_instanced) { m_material = m_material == null ? new Material((Shader)null) : new Material(m_material); m_material.m_instanced = true; } return m_material; }
            set { m_material = value; }
        }
        public Material[] materials { get { return new[] { material }; } set { m_material = value != null && value.Length > 0 ? value[0] : null; } }
        public Material[] sharedMaterials { get { return new[] { m_material }; } set { m_material = value != null && value.Length > 0 ? value[0] : null; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { return Animator.StringToHash(name); }
        public int renderQueue { get; set; } = 3000;
        public bool isSupported { get { return true; } }
    }

    public class Material : Object
    {
        internal bool m_instanced;
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : "Default-Material"; }
        public Material(Material source) { shader = source.shader; name = source.name; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; renderQueue = source.renderQueue; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 3000;
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        T Get<T>(string n, T def) { return m_props.TryGetValue(n, out object v) && v is T t ? t : def; }
        public bool HasProperty(string n) { return m_props.ContainsKey(n); }
        public void SetFloat(string n, float v) { m_props[n] = v; }
        public float GetFloat(string n) { return Get(n, 0f); }
        public void SetInt(string n, int v) { m_props[n] = (float)v; }
        public int GetInt(string n) { return (int)Get(n, 0f); }
        public void SetColor(string n, Color v) { m_props[n] = v; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetVector(string n, Vector4 v) { m_props[n] = v; }
        public Vector4 GetVector(string n) { return Get(n, Vector4.zero); }
        public void SetTexture(string n, Texture t) { m_props[n] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(n, null); }
        public void EnableKeyword(string k) { m_props["#" + k] = true; }
        public void DisableKeyword(string k) { m_props.Remove("#" + k); }
        public bool IsKeywordEnabled(string k) { return m_props.ContainsKey("#" + k); }
        internal override Object ShallowCopy() { return new Material(this); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color32[Math.Max(0, width * height)]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public static Texture2D whiteTexture { get { var t = new Texture2D(4, 4); t.SetPixels32(Array.ConvertAll(new Color32[16], c => (Color32)Color.white)); return t; } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        public Color GetPixel(int x, int y) { return m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
        public Color[] GetPixels() { return Array.ConvertAll(m_pixels, c => (Color)c); }
        public void SetPixels(Color[] colors) { m_pixels = Array.ConvertAll(colors, c => (Color32)c); }
        public Color32[] GetPixels32() { return (Color32[])m_pixels.Clone(); }
        public void SetPixels32(Color32[] colors) { m_pixels = (Color32[])colors.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int w, int h) { width = w; height = h; m_pixels = new Color32[w * h]; return true; }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return new byte[0]; }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border { get; private set; }
        public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
        public Material material { get; set; }
        public int fontSize { get { return 16; } }
        public bool dynamic { get { return true; } }
        public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) { }
        public bool HasCharacter(char c) { return true; }
    }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int m_hash, m_shortHash;
        internal float m_time, m_length;
        public int fullPathHash { get { return m_hash; } }
        public int shortNameHash { get { return m_shortHash; } }
        public int nameHash { get { return m_hash; } }
        public float normalizedTime { get { return m_length > 0 ? m_time / m_length : m_time; } }
        public float length { get { return m_length; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_hash || Animator.StringToHash(name) == m_shortHash; }
    }

    // Holds its parameters and the state that Play/CrossFade last named; without a controller it never changes state on its own.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        string m_state = "Entry";
        float m_stateStart;
        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320 & (uint)-(int)(crc & 1));
            }
            return (int)~crc;
        }
        public void SetTrigger(string n) { m_params[n] = true; }
        public void ResetTrigger(string n) { m_params.Remove(n); }
        public void SetBool(string n, bool v) { m_params[n] = v; }
        public bool GetBool(string n) { return m_params.TryGetValue(n, out object v) && v is bool b && b; }
        public void SetInteger(string n, int v) { m_params[n] = v; }
        public int GetInteger(string n) { return m_params.TryGetValue(n, out object v) && v is int i ? i : 0; }
        public void SetFloat(string n, float v) { m_params[n] = v; }
        public float GetFloat(string n) { return m_params.TryGetValue(n, out object v) && v is float f ? f : 0f; }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { m_state = stateName; m_stateStart = Time.time; }
        public void CrossFade(string stateName, float duration) { Play(stateName); }
        public void Rebind() { m_params.Clear(); m_state = "Entry"; m_stateStart = Time.time; }
        public void Update(float deltaTime) { }
        public void Stop() { Debug.Log("Animator.Stop on " + name); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string full = m_state.Contains(".") ? m_state : "Base Layer." + m_state;
            return new AnimatorStateInfo { m_hash = StringToHash(full), m_shortHash = StringToHash(full.Substring(full.LastIndexOf('.') + 1)), m_time = (Time.time - m_stateStart) * speed, m_length = 1f };
        }
    }

    public class ParticleSystem : Component
    {
        bool m_playing;
        public bool isPlaying { get { return m_playing; } }
        public bool isStopped { get { return !m_playing; } }
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public int particleCount { get { return 0; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_playing = false; }
        public void Pause() { m_playing = false; }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Simulate(float t) { }
        public bool IsAlive() { return m_playing; }
    }
}
