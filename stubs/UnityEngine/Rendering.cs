// Stand-in for Unity's rendering side: renderers, meshes, materials, shaders, textures, sprites,
// cameras, canvases, TextMesh, TextAsset, AssetBundleManifest, SplashScreen, RectTransformUtility.
// Nothing is drawn: they hold what was set. Cameras map screen and world points orthographically
// (screen height = 2 * orthographicSize world units). Textures have a size but no pixels; a JPEG
// made by EncodeToJPG is a valid blank grey image of the texture's size, which LoadImage reads back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Game")]
[assembly: InternalsVisibleTo("Tests")]

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [NonSerialized] Material m_Instance;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
        /// <summary>
        /// Unity's materials getter gives this renderer its own copy of each material, but here the
        /// returned array is new while its Material objects are the shared ones, so changing one of
        /// them changes it for every renderer using it.
        /// </summary>
        public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value ?? new Material[0]; } }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }

        // As in Unity, reading gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                var m = sharedMaterial;
                if (m == null || m != m_Instance) sharedMaterial = m_Instance = m == null ? new Material() : new Material(m);
                return m_Instance;
            }
            set { sharedMaterial = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = new Vector3[0];
        [SerializeField] bool m_UseWorldSpace = true;

        public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }
        public int positionCount
        {
            get { return m_Positions.Length; }
            set { Array.Resize(ref m_Positions, Math.Max(0, value)); }
        }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, m_Positions, Math.Min(positions.Length, m_Positions.Length));
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = value ?? new Vector3[0]; } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = value ?? new int[0]; } }
    }

    public class Shader : Object
    {
        // Every shader is available: a Shader of that name.
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        internal Material() { shader = Shader.Find("Standard"); name = "Default-Material"; }

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException("shader");
            this.shader = shader;
            name = shader.name;
        }

        internal Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            name = source.name;
            foreach (var kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
    }

    public class Texture : Object
    {
        internal int m_Width, m_Height;
        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5,
    }

    public class Texture2D : Texture
    {
        static Texture2D s_Black;

        internal Texture2D() { }

        public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
        /// <summary>
        /// textureFormat and mipChain are ignored here, while Unity keeps them as the texture's
        /// format and mip levels.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        public static Texture2D blackTexture { get { return s_Black ?? (s_Black = new Texture2D(4, 4) { name = "BlackTexture" }); } }

        /// <summary>
        /// Does nothing in this stub, since a texture holds no pixels, while Unity's Apply uploads
        /// changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which copies screen pixels into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
    }

    public static class ImageConversion
    {
        // Reads the size of PNG or JPEG data; false (texture unchanged) for anything else.
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                tex.m_Width = Big(data, 16) << 16 | Big(data, 18);
                tex.m_Height = Big(data, 20) << 16 | Big(data, 22);
                return true;
            }
            if (data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int i = 2; i + 8 < data.Length && data[i] == 0xFF; i += 2 + Big(data, i + 2))
            {
                int m = data[i + 1];
                if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                {
                    tex.m_Height = Big(data, i + 5);
                    tex.m_Width = Big(data, i + 7);
                    return true;
                }
            }
            return false;
        }

        static int Big(byte[] d, int i) { return d[i] << 8 | d[i + 1]; }

        // A baseline greyscale JPEG of the texture's size, every 8x8 block mid grey: each block is
        // one 1-bit DC code (no change) and one 1-bit AC code (end of block).
        public static byte[] EncodeToJPG(this Texture2D tex)
        {
            int w = Math.Max(1, tex.width), h = Math.Max(1, tex.height);
            var s = new MemoryStream();
            Action<int[]> put = bytes => { foreach (var b in bytes) s.WriteByte((byte)b); };
            put(new[] { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 });
            for (int i = 0; i < 64; i++) s.WriteByte(1);
            put(new[] { 0xFF, 0xC0, 0, 11, 8, h >> 8, h & 255, w >> 8, w & 255, 1, 1, 0x11, 0 });
            foreach (var table in new[] { 0x00, 0x10 })
            {
                put(new[] { 0xFF, 0xC4, 0, 20, table, 1 });
                for (int i = 0; i < 16; i++) s.WriteByte(0);   // 15 more code-length counts, then the one symbol: 0
            }
            put(new[] { 0xFF, 0xDA, 0, 8, 1, 1, 0, 0, 63, 0 });
            long bits = 2L * ((w + 7) / 8) * ((h + 7) / 8);
            for (long i = 0; i < bits / 8; i++) s.WriteByte(0);
            if (bits % 8 != 0) s.WriteByte((byte)(0xFF >> (int)(bits % 8)));
            put(new[] { 0xFF, 0xD9 });
            return s.ToArray();
        }
    }

    // Unity's FullRect and Tight; no caller names one.
    public enum SpriteMeshType { }

    public sealed class Sprite : Object
    {
        Rect m_Rect;
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        float m_PixelsPerUnit = 100f;

        public Rect rect { get { return m_Rect; } }

        // Its size in world units, centred as the pivot puts it.
        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                return new Bounds(new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f), size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, default(SpriteMeshType), default(Vector4), false);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude,
            SpriteMeshType meshType, Vector4 border, bool generateFallbackPhysicsShape)
        {
            // The texture gives only the sprite's name here, while Unity's sprite keeps it as
            // sprite.texture. extrude, meshType, border and generateFallbackPhysicsShape are
            // ignored.
            return new Sprite { m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
        }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }

        // The first active, enabled camera tagged "MainCamera", else the first active, enabled one.
        public static Camera main
        {
            // The fallback to an untagged camera differs from Unity, which returns null when no
            // enabled camera is tagged MainCamera.
            get
            {
                Camera first = null;
                foreach (var c in FindObjectsOfType<Camera>())
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                return first;
            }
        }

        float UnitsPerPixel { get { return 2f * m_OrthographicSize / Math.Max(1, Screen.height); } }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var r = transform.rotation;
            float k = UnitsPerPixel;
            return transform.position + r * Vector3.right * ((position.x - Screen.width / 2f) * k)
                + r * Vector3.up * ((position.y - Screen.height / 2f) * k) + r * Vector3.forward * position.z;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var r = transform.rotation;
            var d = position - transform.position;
            float k = UnitsPerPixel;
            return new Vector3(Physics.Dot(d, r * Vector3.right) / k + Screen.width / 2f,
                Physics.Dot(d, r * Vector3.up) / k + Screen.height / 2f, Physics.Dot(d, r * Vector3.forward));
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return ScreenToWorldPoint(new Vector3(position.x * Screen.width, position.y * Screen.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f)), transform.forward);
        }
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] float m_ScaleFactor = 1f;

        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp(value, 0f, 1f); } }
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        public string text { get { return m_Text; } set { m_Text = value; } }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        internal TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text ?? ""; }

        public string text { get { return m_Text; } }
        public override string ToString() { return m_Text; }
    }

    // The asset-bundle stand-in (assembly Game) fills it through the internal constructor.
    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, Hash128> m_Bundles;

        internal AssetBundleManifest() : this(new Dictionary<string, Hash128>()) { }
        internal AssetBundleManifest(IDictionary<string, Hash128> bundles) { m_Bundles = new Dictionary<string, Hash128>(bundles); }

        public string[] GetAllAssetBundles() { return new List<string>(m_Bundles.Keys).ToArray(); }

        public Hash128 GetAssetBundleHash(string assetBundleName)
        {
            Hash128 h;
            return m_Bundles.TryGetValue(assetBundleName, out h) ? h : default(Hash128);
        }
    }

    public static class RectTransformUtility
    {
        // The box, in trans's space, around its rect and those of its active descendants.
        public static Bounds CalculateRelativeRectTransformBounds(Transform trans)
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = new Vector3(-float.MaxValue, -float.MaxValue, -float.MaxValue);
            foreach (var rt in trans.GetComponentsInChildren<RectTransform>())
            {
                var r = rt.rect;
                foreach (var corner in new[] { new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMax, r.yMax, 0f),
                                              new Vector3(r.xMin, r.yMax, 0f), new Vector3(r.xMax, r.yMin, 0f) })
                {
                    var p = corner;
                    for (Transform t = rt; t != null && t != trans; t = t.parent)
                        p = t.localRotation * Vector3.Scale(p, t.localScale) + t.localPosition;
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
            }
            if (min.x > max.x) return new Bounds(Vector3.zero, Vector3.zero);
            return new Bounds((min + max) * 0.5f, max - min);
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class SplashScreen
    {
        // No splash screen is shown.
        public static bool isFinished { get { return true; } }
    }
}
