// Stand-in for the Unity engine (rendering): materials, shaders, textures, meshes and renderers; nothing is drawn, each keeps what is set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum TextureFormat
    {
        RGBA32 = 4,
        RGB565 = 7
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> _ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }

        // One id per property name, given out in order.
        public static int PropertyToID(string name)
        {
            lock (_ids)
            {
                int id;
                if (!_ids.TryGetValue(name, out id))
                {
                    id = _ids.Count + 1;
                    _ids[name] = id;
                }
                return id;
            }
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<int, object> _props = new Dictionary<int, object>();

        public Shader shader;

        // A blank material, as a placeholder asset.
        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            CopyPropertiesFromMaterial(source);
        }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            foreach (KeyValuePair<int, object> p in mat._props)
            {
                _props[p.Key] = p.Value;
            }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        private T Get<T>(int id, T fallback)
        {
            object v;
            return _props.TryGetValue(id, out v) && v is T ? (T)v : fallback;
        }

        // Set properties, plus the colour and main texture every material here has.
        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
        public bool HasProperty(int id) { return _props.ContainsKey(id) || id == Shader.PropertyToID("_Color") || id == Shader.PropertyToID("_MainTex"); }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int id, float value) { _props[id] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }
        public float GetFloat(int id) { return Get(id, 0f); }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int id, Color value) { _props[id] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }
        public Color GetColor(int id) { return Get(id, Color.white); }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int id, Texture value) { _props[id] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }
        public Texture GetTexture(int id) { return Get<Texture>(id, null); }

        public void SetTextureScale(string name, Vector2 value) { _props[Shader.PropertyToID(name + "_ST_scale")] = value; }
        public Vector2 GetTextureScale(string name) { return Get(Shader.PropertyToID(name + "_ST_scale"), Vector2.one); }
        public void SetTextureOffset(string name, Vector2 value) { _props[Shader.PropertyToID(name + "_ST_offset")] = value; }
    }

    public class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> _props = new Dictionary<int, object>();

        public void SetFloat(int id, float value) { _props[id] = value; }
        public void Clear() { _props.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            _props.Clear();
            foreach (KeyValuePair<int, object> p in other._props)
            {
                _props[p.Key] = p.Value;
            }
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public int anisoLevel = 1;
    }

    public class Texture2D : Texture
    {
        [SerializeField] private byte[] _data = new byte[0];
        private TextureFormat _format = TextureFormat.RGBA32;
        private Color[] _pixels;

        // A blank texture, as a placeholder asset.
        private Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            _format = textureFormat;
        }

        // Keeps the bytes; a PNG gives its size from its header.
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return false;
            }
            _data = (byte[])data.Clone();
            _pixels = null;
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }

        public void LoadRawTextureData(byte[] data)
        {
            _data = data == null ? new byte[0] : (byte[])data.Clone();
            _pixels = null;
        }

        public byte[] GetRawTextureData()
        {
            return (byte[])_data.Clone();
        }

        // Keeps the pixels; the raw data holds them in the texture's format (RGB565: 5, 6 and 5 bits; RGBA32: a byte each), with no mip levels.
        public void SetPixels(Color[] colors)
        {
            _pixels = (Color[])colors.Clone();
            bool rgb565 = _format == TextureFormat.RGB565;
            _data = new byte[_pixels.Length * (rgb565 ? 2 : 4)];
            for (int i = 0; i < _pixels.Length; i++)
            {
                Color32 c = _pixels[i];
                if (rgb565)
                {
                    int packed = (c.r >> 3) << 11 | (c.g >> 2) << 5 | c.b >> 3;
                    _data[i * 2] = (byte)packed;
                    _data[i * 2 + 1] = (byte)(packed >> 8);
                }
                else
                {
                    _data[i * 4] = c.r;
                    _data[i * 4 + 1] = c.g;
                    _data[i * 4 + 2] = c.b;
                    _data[i * 4 + 3] = c.a;
                }
            }
        }

        // Blends the four set pixels nearest to (u, v), clamped at the edges; a texture whose pixels were never set is blank.
        public Color GetPixelBilinear(float u, float v)
        {
            if (_pixels == null || _pixels.Length < width * height || width <= 0 || height <= 0)
            {
                return new Color(0, 0, 0, 0);
            }
            float x = Mathf.Clamp(u * width - 0.5f, 0, width - 1);
            float y = Mathf.Clamp(v * height - 0.5f, 0, height - 1);
            int x0 = (int)x, y0 = (int)y;
            int x1 = Mathf.Min(x0 + 1, width - 1), y1 = Mathf.Min(y0 + 1, height - 1);
            Color bottom = Color.LerpUnclamped(_pixels[y0 * width + x0], _pixels[y0 * width + x1], x - x0);
            Color top = Color.LerpUnclamped(_pixels[y1 * width + x0], _pixels[y1 * width + x1], x - x0);
            return Color.LerpUnclamped(bottom, top, y - y0);
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;
    }

    public class Mesh : Object
    {
        public Vector2[] uv = new Vector2[0];
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        private Mesh _mesh;

        public Mesh sharedMesh;

        public Mesh mesh
        {
            get
            {
                if (_mesh == null)
                {
                    _mesh = new Mesh();
                    if (sharedMesh != null)
                    {
                        _mesh.uv = (Vector2[])sharedMesh.uv.Clone();
                        _mesh.bounds = sharedMesh.bounds;
                    }
                }
                return _mesh;
            }
            set { _mesh = value; }
        }
    }

    // Keeps its materials: `material` makes the first one this renderer's own copy, as Unity does.
    // Arrays are replaced, never changed in place, so a cloned renderer never shares a change.
    public class Renderer : Component
    {
        [SerializeField] private Material[] _materials = new Material[0];
        // The copy this renderer made for `material` (typed object so that Instantiate does not carry it over).
        private object _own;
        private MaterialPropertyBlock _block;

        public bool enabled = true;

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { SetFirst(value); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        public Material material
        {
            get
            {
                if (_materials.Length == 0)
                {
                    SetFirst(new Material((Shader)null));
                }
                else if (_materials[0] != null && !ReferenceEquals(_materials[0], _own))
                {
                    SetFirst(new Material(_materials[0]));
                }
                _own = _materials[0];
                return _materials[0];
            }
            set { SetFirst(value); _own = value; }
        }

        public Material[] materials
        {
            get { return (Material[])_materials.Clone(); }
            set { sharedMaterials = value; }
        }

        private void SetFirst(Material m)
        {
            Material[] copy = new Material[System.Math.Max(1, _materials.Length)];
            System.Array.Copy(_materials, copy, _materials.Length);
            copy[0] = m;
            _materials = copy;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (_block == null)
            {
                properties.Clear();
            }
            else
            {
                properties.CopyFrom(_block);
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            _block = new MaterialPropertyBlock();
            _block.CopyFrom(properties);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] _positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            Vector3[] copy = (Vector3[])_positions.Clone();
            copy[index] = position;
            _positions = copy;
        }
    }

    public class Projector : Behaviour
    {
    }

    // No particles are made.
    public class ParticleSystem : Component
    {
        public float duration = 5f;

        public int particleCount
        {
            get { return 0; }
        }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this)
                    {
                        child.Play(false);
                    }
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            if (withChildren)
            {
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                {
                    if (child != this)
                    {
                        child.Stop(false);
                    }
                }
            }
        }

        public void Clear(bool withChildren = true)
        {
        }

        public void Simulate(float t, bool withChildren, bool restart)
        {
        }
    }
}
