// Stand-in for the Unity engine's rendering types (Mesh, MeshFilter, MeshRenderer, Material, Shader,
// Texture, RenderTexture, Sprite, Graphics). Nothing is drawn: meshes, materials and
// renderers hold their data (a mesh refuses, with an error, arrays that do not fit its vertices, as
// the engine does); a texture holds its pixels, and Graphics.Blit copies them (a material
// pass copies them as they are, as no shader runs).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private int[] _triangles = new int[0];
        private Color[] _colors = new Color[0];

        // As in the engine, each array is copied in and out: a change to an array read from the
        // mesh shows only once it is assigned back; fewer vertices than the triangles use are
        // refused, and a new vertex count resizes the uv and colours the mesh has.
        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set
            {
                if (Array.Exists(_triangles, i => i >= value.Length))
                {
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                    return;
                }
                _vertices = (Vector3[])value.Clone();
                if (_uv.Length != 0) Array.Resize(ref _uv, value.Length);
                if (_colors.Length != 0) Array.Resize(ref _colors, value.Length);
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])_uv.Clone(); }
            set { if (Fits(value.Length, "uv")) _uv = (Vector2[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                if (Array.Exists(value, i => i < 0 || i >= _vertices.Length))
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + _vertices.Length);
                    return;
                }
                _triangles = (int[])value.Clone();
            }
        }

        public Color[] colors
        {
            get { return (Color[])_colors.Clone(); }
            set { if (Fits(value.Length, "colors")) _colors = (Color[])value.Clone(); }
        }

        /// <summary>A vertex attribute takes one value a vertex, or none.</summary>
        private bool Fits(int length, string name)
        {
            if (length == 0 || length == _vertices.Length)
            {
                return true;
            }
            Debug.LogError("Mesh." + name + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public void Clear()
        {
            _vertices = new Vector3[0];
            _uv = new Vector2[0];
            _triangles = new int[0];
            _colors = new Color[0];
        }
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField]
        private Mesh _mesh;
        private Mesh _own;

        /// <summary>
        /// This filter's own mesh: an empty one when it has none, and a copy of a mesh it shares
        /// with another filter (a clone shares its template's) on first use.
        /// </summary>
        public Mesh mesh
        {
            get
            {
                if (_mesh == null || !ReferenceEquals(_mesh, _own))
                {
                    _own = _mesh == null ? new Mesh() : Instantiate(_mesh);
                    _mesh = _own;
                }
                return _mesh;
            }
            set
            {
                _mesh = value;
                _own = value;
            }
        }
    }

    public sealed class MeshRenderer : Component
    {
        public Material sharedMaterial;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        public bool receiveShadows = true;
        public Rendering.LightProbeUsage lightProbeUsage = Rendering.LightProbeUsage.BlendProbes;
        public Rendering.ReflectionProbeUsage reflectionProbeUsage = Rendering.ReflectionProbeUsage.BlendProbes;
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Shader shader { get; set; }

        /// <summary>The passes of its shader; no shader runs here, so one unless the host sets it.</summary>
        public int passCount { get; set; } = 1;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            _floats.TryGetValue(name, out float value);
            return value;
        }

        public void SetVector(string name, Vector4 value)
        {
            _vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            _vectors.TryGetValue(name, out Vector4 value);
            return value;
        }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
        private static readonly Dictionary<int, Vector4> _globalVectors = new Dictionary<int, Vector4>();

        private Shader()
        {
        }

        /// <summary>There are no shader files: every name is found.</summary>
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }

        public static int PropertyToID(string name)
        {
            if (!_ids.TryGetValue(name, out int id))
            {
                id = _ids.Count + 1;
                _ids[name] = id;
            }
            return id;
        }

        public static void SetGlobalVector(int nameID, Vector4 value)
        {
            _globalVectors[nameID] = value;
        }

        public static Vector4 GetGlobalVector(string name)
        {
            _globalVectors.TryGetValue(PropertyToID(name), out Vector4 value);
            return value;
        }
    }

    public enum FilterMode
    {
        Point = 0,
        Bilinear = 1,
        Trilinear = 2
    }

    public class Texture : Object
    {
        internal Color[] pixels;
        public FilterMode filterMode = FilterMode.Bilinear;

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }

        public int height { get; private set; }

        /// <summary>The pixel at (x, y) from the bottom left; clear while the texture holds none.</summary>
        public Color GetPixel(int x, int y)
        {
            return pixels == null ? new Color(0f, 0f, 0f, 0f) : pixels[y * width + x];
        }

        internal void Fill(Color color)
        {
            pixels = new Color[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
        }
    }

    public sealed class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height, depthBuffer);
        }

        public static void ReleaseTemporary(RenderTexture temp)
        {
            temp.Release();
        }

        public void Release()
        {
            pixels = null;
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }
    }

    public static class Graphics
    {
        /// <summary>Copies source into dest, scaled to dest's size; a null dest is the screen, which keeps nothing.</summary>
        public static void Blit(Texture source, RenderTexture dest, Material mat = null, int pass = -1)
        {
            if (dest == null)
            {
                return;
            }
            Color[] copy = new Color[dest.width * dest.height];
            for (int y = 0; source != null && source.pixels != null && y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    copy[y * dest.width + x] = source.GetPixel(x * source.width / dest.width, y * source.height / dest.height);
                }
            }
            dest.pixels = copy;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }

    public enum LightProbeUsage
    {
        Off = 0,
        BlendProbes = 1
    }

    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1
    }
}
