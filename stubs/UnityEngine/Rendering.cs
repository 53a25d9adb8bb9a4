// Stand-in for the Unity engine: cameras, renderers, sprites, materials, textures and text assets as plain holders of values.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    // Orthographic 2D maths: the camera looks down -z from its position, without rotation.
    public class Camera : Behaviour
    {
        float _aspect = -1f;
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public TransparencySortMode transparencySortMode { get; set; }
        public int pixelWidth => Math.Max(1, (int)(Screen.width * rect.width));
        public int pixelHeight => Math.Max(1, (int)(Screen.height * rect.height));
        public float aspect { get => _aspect > 0f ? _aspect : pixelWidth / (float)pixelHeight; set => _aspect = value; }
        public void ResetAspect() { _aspect = -1f; }

        static Camera s_main;
        // The camera found last is kept while it is still an enabled main camera, as the search is costly.
        public static Camera main
        {
            get
            {
                if (s_main && s_main.isActiveAndEnabled && s_main.CompareTag("MainCamera")) return s_main;
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.isActiveAndEnabled && c.CompareTag("MainCamera")) return s_main = c;
                return null;
            }
        }
        public static Camera[] allCameras => Array.FindAll(FindObjectsOfType<Camera>(), c => c.isActiveAndEnabled);

        float HalfH(float z) => orthographic ? orthographicSize : Math.Max(Math.Abs(z), 1e-5f) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position; float dz = p.z - c.z, hh = HalfH(dz), hw = hh * aspect;
            return new Vector3((p.x - c.x) / (2f * hw) + 0.5f, (p.y - c.y) / (2f * hh) + 0.5f, dz);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 c = transform.position; float hh = HalfH(v.z), hw = hh * aspect;
            return new Vector3(c.x + (v.x - 0.5f) * 2f * hw, c.y + (v.y - 0.5f) * 2f * hh, c.z + v.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - rect.x * Screen.width) / pixelWidth, (s.y - rect.y * Screen.height) / pixelHeight, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z);
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
    }

    public class Renderer : Component
    {
        Material _material;
        public bool enabled { get; set; } = true;
        /// <summary>
        /// This is true whenever the renderer is enabled and its object is active, with no camera
        /// check, while Unity's isVisible is true only while some camera sees the renderer.
        /// </summary>
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Both properties share one instance here, created on first read with a Sprites/Default
        /// shader. In Unity, reading material clones a shared material so that edits stay on this
        /// renderer, while edits through sharedMaterial reach every renderer using it.
        /// </summary>
        public Material material { get => _material ??= new Material(Shader.Find("Sprites/Default")); set => _material = value; }
        public Material sharedMaterial { get => material; set => _material = value; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                Bounds b = sprite.bounds; Vector3 s = transform.lossyScale;
                // Rotation is not applied here, while Unity's bounds enclose the sprite as it is
                // rotated in the world.
                return new Bounds(transform.position + Vector3.Scale(b.center, s), Vector3.Scale(b.size, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z))));
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);

        // pivot is normalized (0..1) as in Unity; the pivot property is in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public class Shader : Object
    {
        /// <summary>
        /// Every call gives a new Shader with the given name, even for a name that matches no
        /// shader, whereas Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; } = 3000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            name = source.name; shader = source.shader; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale; renderQueue = source.renderQueue;
            foreach (var kv in source._colors) _colors[kv.Key] = kv.Value;
            foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
        }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public Color GetColor(string name) => _colors.TryGetValue(name, out var c) ? c : Color.white;
        public void SetFloat(string name, float value) { _floats[name] = value; }
        public float GetFloat(string name) => _floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    // A blank movie that plays for its duration in unscaled time.
    public class MovieTexture : Texture
    {
        float _start = -1f;
        public MovieTexture(float duration = 1f) { this.duration = duration; }
        public float duration { get; set; }
        public bool loop { get; set; }
        public bool isReadyToPlay => true;
        public AudioClip audioClip { get; set; }
        public bool isPlaying => _start >= 0f && (loop || Time.unscaledTime - _start < duration);
        public void Play() { if (!isPlaying) _start = Time.unscaledTime; }
        public void Stop() { _start = -1f; }
    }

    public class TextAsset : Object
    {
        readonly byte[] _bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text ?? ""; }
        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
            using var r = new System.IO.StreamReader(new System.IO.MemoryStream(bytes), Encoding.UTF8, true);
            text = r.ReadToEnd();
        }
        public string text { get; }
        public byte[] bytes => _bytes != null ? (byte[])_bytes.Clone() : Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }
}
