// Part of the stand-in for the engine (UnityEngine): renderers, materials, shaders, textures, sprites, fonts, animators and particles.
// They hold their values; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_material;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        // As in the engine, reading material gives this renderer its own copy.
        public Material material
        {
            get { if (m_material == null || !m_material.m_instanced) { m_material = m_material == null ? new Material((Shader)null) : new Material(m_material); m_material.m_instanced = true; } return m_material; }
            set { m_material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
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
        T Get<T>(string n, T def) { return m_props.TryGetValue(n, out object v) && v is T t ? t : def; }
        public void SetFloat(string n, float v) { m_props[n] = v; }
        public void SetColor(string n, Color v) { m_props[n] = v; }
        public Color GetColor(string n) { return Get(n, Color.white); }
        public void SetVector(string n, Vector4 v) { m_props[n] = v; }
        internal override Object ShallowCopy() { return new Material(this); }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
    }

    public class Texture2D : Texture
    {
        Color32[] m_pixels;
        public Texture2D(int width, int height) { this.width = width; this.height = height; m_pixels = new Color32[Math.Max(0, width * height)]; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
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
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash, m_shortHash;
        internal float m_time, m_length;
        public int fullPathHash { get { return m_hash; } }
        public float length { get { return m_length; } }
    }

    // Holds its parameters and the state that Play/CrossFade last named; without a controller it never changes state on its own.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        string m_state = "Entry";
        float m_stateStart;
        public float speed { get; set; } = 1f;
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
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { m_state = stateName; m_stateStart = Time.time; }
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
        public bool loop { get; set; } = true;
        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_playing = false; }
    }
}
