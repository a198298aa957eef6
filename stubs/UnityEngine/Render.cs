// Part of the stand-in for the engine (UnityEngine): renderers, materials, shaders, textures, sprites, fonts, animators and particles.
// They hold their values; nothing is drawn.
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
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader with that name; Unity returns null when no shader of that
        /// name is found.
        /// </summary>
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
        public void SetFloat(string n, float v) { m_props[n] = v; }
        public void SetColor(string n, Color v) { m_props[n] = v; }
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
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash;
        public int fullPathHash { get { return m_hash; } }
    }

    // Stays in its entry state (Rebind returns it there); without a controller it never changes state on its own.
    public class Animator : Behaviour
    {
        string m_state = "Entry";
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
        /// <summary>
        /// The trigger is ignored here; in Unity it sets the named trigger parameter of the
        /// controller.
        /// </summary>
        public void SetTrigger(string n) { }
        public void Rebind() { m_state = "Entry"; }
        public void Update(float deltaTime) { }
        public void Stop() { Debug.Log("Animator.Stop on " + name); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string full = m_state.Contains(".") ? m_state : "Base Layer." + m_state;
            return new AnimatorStateInfo { m_hash = StringToHash(full) };
        }
    }

    public class ParticleSystem : Component
    {
        bool m_playing;
        public bool isPlaying { get { return m_playing; } }
        public void Play() { Play(true); }
        /// <summary>
        /// withChildren is ignored and only this system's flag changes; in Unity, passing true also
        /// plays the child particle systems.
        /// </summary>
        public void Play(bool withChildren) { m_playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_playing = false; }
    }
}
