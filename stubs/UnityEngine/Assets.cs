// Stand-in for UnityEngine (engine): assets (Texture2D, Sprite, Material, Shader, Font, AudioClip), Resources, AssetBundle, Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    internal static class Assets
    {
        internal static Object CreateBlank(Type t, string name)
        {
            Object o;
            if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
            else if (t == typeof(Texture) || t == typeof(Texture2D)) o = new Texture2D(64, 64);
            else if (t == typeof(Object) || t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return null;
            else if (t.GetConstructor(Type.EmptyTypes) == null && t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            else o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }

        // What Resources.Load / AssetBundle.LoadAsset give: a template (prefab) placeholder, a component on one, or a blank asset.
        internal static Object Load(string key, Type t, Dictionary<(string, Type), Object> cache)
        {
            string name = LastSegment(key);
            if (t == null || t == typeof(Object)) t = typeof(GameObject);
            if (cache.TryGetValue((key, t), out var hit) && !Object.IsNull(hit)) return hit;
            Object o;
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (!cache.TryGetValue((key, typeof(GameObject)), out var tg) || Object.IsNull(tg))
                {
                    cache[(key, typeof(GameObject))] = tg = Placeholders.NewTemplate(name);
                    if (EngineHost.s_Prefabs.TryGetValue(key, out var build)) build((GameObject)tg);
                }
                o = t == typeof(GameObject) ? tg : ((GameObject)tg).GetComponent(t);
            }
            else
            {
                o = CreateBlank(t, name);
            }
            if (o != null) cache[(key, t)] = o;
            return o;
        }

        internal static string LastSegment(string path)
        {
            string p = (path ?? "").Replace('\\', '/').TrimEnd('/');
            int i = p.LastIndexOf('/');
            return i >= 0 ? p.Substring(i + 1) : p;
        }
    }

    public class Texture : Object
    {
        internal int m_Width = 64, m_Height = 64;
        public virtual int width { get => m_Width; set => m_Width = value; }
        public virtual int height { get => m_Height; set => m_Height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
    }

    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, ETC2_RGBA8 = 47 }

    // A blank texture: only its size is kept; encoders write a plain image of that size.
    public sealed class Texture2D : Texture
    {
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public bool isReadable => true;

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
        internal Texture2D() { }

        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        public bool Resize(int width, int height) { m_Width = width; m_Height = height; return true; }
        /// <summary>
        /// SetPixel discards the color, GetPixel always gives Color.clear, Apply does nothing and
        /// isReadable is fixed to true. Unity keeps pixel data and uploads it.
        /// </summary>
        public void SetPixel(int x, int y, Color color) { }
        public Color GetPixel(int x, int y) => Color.clear;

        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            if (data == null || data.Length == 0) return false;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                m_Width = BigEndian(data, 16);
                m_Height = BigEndian(data, 20);
                return true;
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                for (int i = 2; i + 8 < data.Length;)
                {
                    if (data[i] != 0xFF) { i++; continue; }
                    byte marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        m_Height = data[i + 5] << 8 | data[i + 6];
                        m_Width = data[i + 7] << 8 | data[i + 8];
                        return true;
                    }
                    i += 2 + (data[i + 2] << 8 | data[i + 3]);
                }
            }
            // Non-empty data that is neither PNG nor JPEG still returns true and keeps the old
            // size, as does a JPEG with no frame header found. Unity returns false for data it
            // cannot decode. No pixels are ever read here.
            return true;
        }

        static int BigEndian(byte[] d, int o) => d[o] << 24 | d[o + 1] << 16 | d[o + 2] << 8 | d[o + 3];

        // A valid PNG of width x height transparent pixels.
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            PutBE(ihdr, 0, m_Width);
            PutBE(ihdr, 4, m_Height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                var row = new byte[1 + m_Width * 4];
                for (int y = 0; y < m_Height; y++) z.Write(row);
            }
            Chunk(ms, "IDAT", raw.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        // A valid baseline JPEG of width x height mid-grey pixels (every DCT coefficient is zero).
        public byte[] EncodeToJPG(int quality = 75)
        {
            var ms = new MemoryStream();
            void W(params byte[] b) => ms.Write(b);
            W(0xFF, 0xD8);
            W(0xFF, 0xDB, 0, 67, 0);
            for (int i = 0; i < 64; i++) W(1);
            W(0xFF, 0xC0, 0, 11, 8, (byte)(m_Height >> 8), (byte)m_Height, (byte)(m_Width >> 8), (byte)m_Width, 1, 1, 0x11, 0);
            foreach (byte cls in new byte[] { 0x00, 0x10 })
            {
                W(0xFF, 0xC4, 0, 20, cls, 1);
                for (int i = 1; i < 16; i++) W(0);
                W(0);
            }
            W(0xFF, 0xDA, 0, 8, 1, 1, 0x00, 0, 63, 0);
            int blocks = ((m_Width + 7) / 8) * ((m_Height + 7) / 8);
            long bits = blocks * 2L;
            for (long i = 0; i < bits / 8; i++) W(0);
            if (bits % 8 != 0) W((byte)(0xFF >> (int)(bits % 8)));
            W(0xFF, 0xD9);
            return ms.ToArray();
        }

        static void PutBE(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            PutBE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            PutBE(c, 0, (int)~crc);
            s.Write(c);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect => rect;
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Vector4 border => Vector4.zero;
        public bool packed => false;
        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit, m_Name = texture.name };
        }

        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);

        Vector2[] m_Corners;
        ushort[] m_Triangles;

        // A mesh of its own instead of the rect's quad; positions in pixels from the rect's bottom-left corner.
        public void OverrideGeometry(Vector2[] vertices, ushort[] triangles)
        {
            m_Corners = vertices;
            m_Triangles = triangles;
        }

        Vector2[] Corners => m_Corners ?? new[] { new Vector2(0, rect.height), rect.size, new Vector2(rect.width, 0), Vector2.zero };

        public Vector2[] vertices => Corners.Select(v => (v - pivot) / pixelsPerUnit).ToArray();

        public Vector2[] uv
        {
            get
            {
                var size = new Vector2(Math.Max(1, texture.width), Math.Max(1, texture.height));
                return Corners.Select(v => (rect.position + v) / size).ToArray();
            }
        }

        public ushort[] triangles => m_Triangles ?? new ushort[] { 0, 1, 2, 2, 3, 0 };
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        /// <summary>
        /// A new shader is made for any name, so this never gives null. Unity returns null when no
        /// shader of that name exists.
        /// </summary>
        public static Shader Find(string name) => new Shader { m_Name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; foreach (var p in source.m_Props) m_Props[p.Key] = p.Value; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color value) => m_Props[name] = value;
        public Color GetColor(string name) => m_Props.TryGetValue(name, out var v) ? (Color)v : Color.clear;
        public void SetFloat(string name, float value) => m_Props[name] = value;
        public float GetFloat(string name) => m_Props.TryGetValue(name, out var v) ? (float)v : 0f;
        public void SetTexture(string name, Texture value) => m_Props[name] = value;
        /// <summary>
        /// True only for properties set on this material or copied from its source material. Unity
        /// asks the shader whether it declares the property.
        /// </summary>
        public bool HasProperty(string name) => m_Props.ContainsKey(name);
    }

    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { m_Name = name; }
        public bool dynamic => true;
        public int fontSize => 14;
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>
        /// Length, samples, channels and frequency are fixed values here, not read from any audio
        /// data as in Unity.
        /// </summary>
        public float length => 0f;
        public int samples => 0;
        public int channels => 1;
        public int frequency => 44100;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public sealed class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<(string, Type), Object[]> s_AllCache = new Dictionary<(string, Type), Object[]>();
        static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".gif", ".bmp", ".tif", ".tiff" };

        internal static void ClearCache() { s_Cache.Clear(); s_AllCache.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            // No file is checked, so a GameObject path with nothing behind it still yields a
            // placeholder template. Unity returns null when no asset exists at the path.
            return Assets.Load(path, systemTypeInstance, s_Cache);
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // The load runs at once and the request is completed before it is returned. Unity
            // loads in the background over later frames.
            var r = new ResourceRequest { asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));

        // Lists the image files shipped in ResourcesRoot/<path>: one blank sprite (or texture) per file, named after it.
        public static Object[] LoadAll(string path, Type type)
        {
            if (s_AllCache.TryGetValue((path, type), out var hit)) return hit;
            var list = new List<Object>();
            string dir = Path.Combine(EngineHost.ResourcesRoot, (path ?? "").Replace('/', Path.DirectorySeparatorChar));
            if ((type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object)) && Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir).Where(f => s_ImageExt.Contains(Path.GetExtension(f).ToLowerInvariant()))
                    .OrderBy(f => Path.GetFileNameWithoutExtension(f), StringComparer.Ordinal);
                foreach (var f in files)
                {
                    string n = Path.GetFileNameWithoutExtension(f);
                    var tex = new Texture2D(64, 64) { name = n };
                    try { tex.LoadImage(File.ReadAllBytes(f)); } catch (IOException) { }
                    list.Add(type == typeof(Sprite) || type == typeof(Object)
                        ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f))
                        : (Object)tex);
                }
            }
            return s_AllCache[(path, type)] = list.ToArray();
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => allAssets.Length > 0 ? allAssets[0] : null;
        public Object[] allAssets { get; internal set; } = new Object[0];
    }

    // A bundle's assets are placeholders named after what is asked for (the bundle's name for LoadAllAssets).
    public sealed class AssetBundle : Object
    {
        readonly Dictionary<(string, Type), Object> m_Cache = new Dictionary<(string, Type), Object>();
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

        internal AssetBundle(string name) { m_Name = name; s_Loaded.Add(this); }

        public bool isStreamedSceneAssetBundle => false;
        /// <summary>
        /// Contains is true for any name and both name lists are empty, whatever the bundle holds.
        /// Unity answers from the bundle's real contents.
        /// </summary>
        public bool Contains(string name) => true;
        public string[] GetAllAssetNames() => new string[0];
        public string[] GetAllScenePaths() => new string[0];

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));
        /// <summary>
        /// A missing asset is never reported here, since a GameObject request always gets a
        /// placeholder template. Unity returns null for a name the bundle lacks.
        /// </summary>
        public Object LoadAsset(string name, Type type) => Assets.Load(name, type, m_Cache);

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));
        public AssetBundleRequest LoadAssetAsync<T>(string name) => LoadAssetAsync(name, typeof(T));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var r = new AssetBundleRequest { allAssets = new[] { LoadAsset(name, type) } };
            r.Complete();
            return r;
        }

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public T[] LoadAllAssets<T>() where T : Object => LoadAllAssets(typeof(T)).Cast<T>().ToArray();

        public Object[] LoadAllAssets(Type type)
        {
            var o = Assets.Load(m_Name, type, m_Cache);
            return o == null ? (Object[])Array.CreateInstance(type, 0) : ToTyped(type, o);
        }

        static Object[] ToTyped(Type type, Object o)
        {
            var arr = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), 1);
            arr[0] = o;
            return arr;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            s_Loaded.Remove(this);
            m_Destroyed = true;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (var b in s_Loaded.ToArray()) b.Unload(unloadAllObjects);
        }

        public static IEnumerable<AssetBundle> GetAllLoadedAssetBundles() => s_Loaded.ToArray();
        /// <summary>
        /// Any existing file becomes a bundle named after the file, with no check of its contents.
        /// Any non-null byte array becomes one named "bundle". Unity returns null for data that is
        /// not a valid bundle.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle(Path.GetFileNameWithoutExtension(path)) : null;
        public static AssetBundle LoadFromMemory(byte[] binary) => binary == null ? null : new AssetBundle("bundle");

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => Done(LoadFromFile(path));
        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => Done(LoadFromMemory(binary));

        static AssetBundleCreateRequest Done(AssetBundle b)
        {
            var r = new AssetBundleCreateRequest { assetBundle = b };
            r.Complete();
            return r;
        }
    }

    public static class Caching
    {
        static readonly HashSet<string> s_Cached = new HashSet<string>();
        public static bool ready => true;
        public static bool compressionEnabled { get; set; } = true;
        public static bool IsVersionCached(string url, int version) { lock (s_Cached) return s_Cached.Contains(url + "#" + version); }
        public static bool ClearCache() { lock (s_Cached) s_Cached.Clear(); return true; }
        internal static void MarkCached(string url, int version) { lock (s_Cached) s_Cached.Add(url + "#" + version); }
    }
}
