// Stand-in of the Unity engine (physics, camera, animator, renderers, assets, audio), written for running the game without Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    // ---- physics ----
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>Axis-aligned box size used for overlaps and raycasts (not scaled).</summary>
        public Vector3 size = Vector3.one;
        public Vector3 center;
    }
    public class BoxCollider : Collider { }
    /// <summary>
    /// This collider is tested as a box whose side is twice the radius (radius reads size.x),
    /// unlike Unity, which tests a true sphere.
    /// </summary>
    public class SphereCollider : Collider { public float radius { get { return size.x * 0.5f; } set { size = Vector3.one * (value * 2f); } } }
    public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        static bool RaycastBox(Collider c, Vector3 origin, Vector3 dir, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            EngineHost.Box(c, out var min, out var max);
            float tmin = 0f, tmax = maxDistance, sign = 0f; int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-9f) { if (origin[i] < min[i] || origin[i] > max[i]) return false; continue; }
                float inv = 1f / dir[i], t1 = (min[i] - origin[i]) * inv, t2 = (max[i] - origin[i]) * inv;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = -Math.Sign(dir[i]); }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0) return false; // the ray starts inside the box: Unity does not report it
            var n = Vector3.zero; n[axis] = sign;
            hit = new RaycastHit { collider = c, distance = tmin, point = origin + dir * tmin, normal = n };
            return true;
        }

        /// <summary>The nearest enabled collider box (on an active object) along the ray.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            var dir = direction.normalized;
            if (dir == Vector3.zero) return false;
            bool found = false;
            foreach (var c in EngineHost.ActiveColliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (RaycastBox(c, origin, dir, maxDistance, out var h) && (!found || h.distance < hitInfo.distance)) { hitInfo = h; found = true; }
            }
            return found;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);
    }

    // ---- camera ----
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        /// <summary>
        /// Aspect and pixel size come from the whole screen and cannot be set here, unlike Unity,
        /// where aspect has a setter and pixel size follows the camera's viewport rect.
        /// </summary>
        public float aspect => (float)Screen.width / Screen.height;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>The first enabled Camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var g in EngineHost.LiveObjects(false))
                    if (g.CompareTag("MainCamera")) foreach (var c in g.GetComponents<Camera>()) if (c.enabled) return c;
                return null;
            }
        }

        Vector2 HalfExtents(float z)
        {
            float h = orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var e = HalfExtents(v.z);
            var local = new Vector3((v.x * 2f - 1f) * e.x, (v.y * 2f - 1f) * e.y, v.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var e = HalfExtents(local.z);
            if (e.x == 0 || e.y == 0) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / e.x + 1f) * 0.5f, (local.y / e.y + 1f) * 0.5f, local.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        public Vector3 WorldToScreenPoint(Vector3 p) { var v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
    }

    // ---- animation ----
    /// <summary>Keeps the parameters it is set to (no state machine).</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_ints = new Dictionary<string, int>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> m_bools = new Dictionary<string, bool>();
        public void SetInteger(string name, int value) => m_ints[name] = value;
        public int GetInteger(string name) => m_ints.TryGetValue(name, out var v) ? v : 0;
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetBool(string name, bool value) => m_bools[name] = value;
        public bool GetBool(string name) => m_bools.TryGetValue(name, out var v) && v;
        /// <summary>A trigger is a bool parameter (GetBool reads it) that stays set until ResetTrigger.</summary>
        public void SetTrigger(string name) => m_bools[name] = true;
        public void ResetTrigger(string name) => m_bools[name] = false;
    }

    // ---- rendering ----
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> m_floats = new Dictionary<string, float>();
        /// <summary>Host-only: a blank material with a name.</summary>
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source.m_colors) m_colors[kv.Key] = kv.Value;
            foreach (var kv in source.m_floats) m_floats[kv.Key] = kv.Value;
        }
        internal override Object CloneAsset() => new Material(this);
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) => m_colors[name] = value;
        public Color GetColor(string name) => m_colors.TryGetValue(name, out var c) ? c : (name == "_Color" ? Color.white : Color.clear);
        public void SetFloat(string name, float value) => m_floats[name] = value;
        public float GetFloat(string name) => m_floats.TryGetValue(name, out var f) ? f : 0f;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material m_material;
        bool m_instanced;
        public Material sharedMaterial { get { return m_material; } set { m_material = value; m_instanced = false; } }
        /// <summary>As in Unity: the first read makes this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_instanced && m_material != null) { m_material = new Material(m_material) { name = m_material.name + " (Instance)" }; m_instanced = true; }
                return m_material;
            }
            set { m_material = value; m_instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer
    {
        public float startWidth = 1f, endWidth = 1f, time = 5f;
        /// <summary>
        /// Clear does nothing here because no trail points are kept; in Unity it removes the
        /// trail's points.
        /// </summary>
        public void Clear() { }
    }
    public class Mesh : Object
    {
        public Mesh() { }
        /// <summary>Host-only: a blank mesh with a name.</summary>
        public Mesh(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }
    public class Texture2D : Texture
    {
        Color[] m_pixels;
        public Texture2D(int width, int height)
        {
            base.width = Math.Max(1, width); base.height = Math.Max(1, height);
            m_pixels = new Color[base.width * base.height];
        }
        internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.m_pixels = (Color[])m_pixels.Clone(); return t; }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) => m_pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        /// <summary>There is no rendered screen here: the pixels read are black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++) for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        /// <summary>
        /// Apply does nothing here because there is no GPU copy; in Unity it uploads the pixel
        /// changes. EncodeToPNG here reads the pixels whether or not Apply was called.
        /// </summary>
        public void Apply() { }

        /// <summary>A real PNG (RGBA, 8 bits) of the texture's pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    var p = m_pixels[y * width + x];
                    foreach (var ch in new[] { p.r, p.g, p.b, p.a }) raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(ch) * 255f));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, (uint)width); BE(ihdr, 4, (uint)height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8]; BE(head, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            void Add(byte b) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
            for (int i = 4; i < 8; i++) Add(head[i]);
            foreach (var b in data) Add(b);
            var c = new byte[4]; BE(c, 0, ~crc); s.Write(c, 0, 4);
        }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>Host-only: a blank sprite with a name.</summary>
        public Sprite(string name) { this.name = name; }
        Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
            => new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
    }

    // ---- audio ----
    public class AudioClip : Object
    {
        public float length { get; private set; }
        /// <summary>Host-only: a blank clip with a name (length in seconds).</summary>
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }
    public class AudioSource : Behaviour
    {
        /// <summary>Stand-in: each clip played on an unmuted source, "music:NAME" (Play on a looping source) or "sound:NAME".</summary>
        public static readonly List<string> History = new List<string>();
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        bool m_playing, m_paused;
        double m_endTime;
        /// <summary>A looping source plays until stopped; another one for its clip's length of game time.</summary>
        public bool isPlaying => m_playing && !m_paused && (loop || Time.s_time < m_endTime);
        public void Play()
        {
            if (clip == null) return;
            m_playing = true; m_paused = false; m_endTime = Time.s_time + clip.length;
            if (!mute) History.Add((loop ? "music:" : "sound:") + clip.name);
        }
        public void Stop() { m_playing = false; m_paused = false; }
        public void Pause() { m_paused = true; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// volumeScale and the source's volume are both ignored here, while Unity plays the clip at
        /// volume times volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null && !mute) History.Add("sound:" + clip.name); }
    }

}
