// Stand-in for UnityEngine's Renderer, SpriteRenderer, Sprite, Texture, Texture2D, Material and Shader (engine not available outside Unity; nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }

    public class Renderer : Component
    {
        private Material _sharedMaterial;
        private bool _materialInstanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }

        public Material sharedMaterial
        {
            get { return _sharedMaterial; }
            set { _sharedMaterial = value; _materialInstanced = false; }
        }

        public Material material
        {
            get
            {
                if (!_materialInstanced && _sharedMaterial != null)
                {
                    _sharedMaterial = new Material(_sharedMaterial);
                    _materialInstanced = true;
                }
                return _sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Vector2 size { get; set; } = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                if (sprite == null) return base.bounds;
                var b = sprite.bounds;
                var s = transform.lossyScale;
                var size = new Vector3(Mathf.Abs(b.size.x * s.x), Mathf.Abs(b.size.y * s.y), Mathf.Abs(b.size.z * s.z));
                // Unlike Unity, the box comes from scale alone, so a rotated sprite's bounds do
                // not widen.
                return new Bounds(transform.TransformPoint(b.center), size);
            }
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3((rect.width * 0.5f - pivot.x) / pixelsPerUnit, (rect.height * 0.5f - pivot.y) / pixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public sealed class Texture2D : Texture
    {
        private Color[] _pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        public Color[] GetPixels() => (Color[])_pixels.Clone();
        /// <summary>
        /// Any length is taken here; Unity rejects an array shorter than width times height.
        /// </summary>
        public void SetPixels(Color[] colors) { _pixels = (Color[])colors.Clone(); }

        public void SetPixel(int x, int y, Color color)
        {
            // Unlike Unity, which clamps or repeats outside coordinates by the texture's wrap
            // mode, such writes are dropped here.
            if (x >= 0 && y >= 0 && x < width && y < height) _pixels[y * width + x] = color;
        }

        /// <summary>
        /// Does nothing here; Unity uploads the pixels to the GPU.
        /// </summary>
        public void Apply(bool updateMipmaps = true) { }
    }

    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                if (!s_Ids.TryGetValue(name, out var id)) s_Ids[name] = id = s_Ids.Count + 1;
                return id;
            }
        }
    }

    public class Material : Object
    {
        // Property ids and values side by side, so that Instantiate copies them.
        private List<int> _ids = new List<int>();
        private List<object> _values = new List<object>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            _ids = new List<int>(source._ids);
            _values = new List<object>(source._values);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        private T Get<T>(int id, T fallback)
        {
            int i = _ids.IndexOf(id);
            return i >= 0 && _values[i] is T t ? t : fallback;
        }

        private void Set(int id, object value)
        {
            int i = _ids.IndexOf(id);
            if (i >= 0) _values[i] = value;
            else
            {
                _ids.Add(id);
                _values.Add(value);
            }
        }

        /// <summary>
        /// Unlike Unity, which asks the shader, this is true only once the property has been set on
        /// this material.
        /// </summary>
        public bool HasProperty(string name) => _ids.Contains(Shader.PropertyToID(name));
        public void SetFloat(int nameID, float value) => Set(nameID, value);
        public float GetFloat(int nameID) => Get(nameID, 0f);
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => Set(nameID, value);
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => Get(nameID, Color.white);
        public void SetTexture(string name, Texture value) => SetTexture(Shader.PropertyToID(name), value);
        public void SetTexture(int nameID, Texture value) => Set(nameID, value);
        public Texture GetTexture(string name) => GetTexture(Shader.PropertyToID(name));
        public Texture GetTexture(int nameID) => Get<Texture>(nameID, null);
    }
}
