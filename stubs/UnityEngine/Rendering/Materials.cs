// Stand-in for UnityEngine.Material, Shader, MaterialPropertyBlock, Texture, Texture2D and Sprite: they keep what is set on them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>Every name is found: the same shader object for the same name.</summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out var s) || s == null) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        [Serializable]
        internal class Property
        {
            public string name;
            public Color color;
            public float value;
            public Texture texture;
        }

        List<Property> properties = new List<Property> { new Property { name = "_Color", color = Color.white } };
        public Shader shader { get; set; }

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            name = source.name;
            shader = source.shader;
            properties = source.properties.Select(p => new Property { name = p.name, color = p.color, value = p.value, texture = p.texture }).ToList();
        }
        Material() { }

        Property Find(string name) => properties.FirstOrDefault(p => p.name == name);
        Property Get(string name)
        {
            var p = Find(name);
            if (p == null) properties.Add(p = new Property { name = name });
            return p;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public bool HasProperty(string name) => Find(name) != null || name == "_MainTex";
        public void SetColor(string name, Color value) => Get(name).color = value;
        public Color GetColor(string name) => Find(name)?.color ?? Color.clear;
        public void SetFloat(string name, float value) => Get(name).value = value;
        public float GetFloat(string name) => Find(name)?.value ?? 0f;
        public void SetTexture(string name, Texture value) => Get(name).texture = value;
        public Texture GetTexture(string name) => Find(name)?.texture;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool isEmpty => values.Count == 0;
        public void Clear() => values.Clear();
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetFloat(string name, float value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
        public Color GetColor(string name) => values.TryGetValue(name, out var v) && v is Color c ? c : Color.clear;
        public float GetFloat(string name) => values.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Texture GetTexture(string name) => values.TryGetValue(name, out var v) ? v as Texture : null;

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.values.Clear();
            foreach (var pair in values) other.values[pair.Key] = pair.Value;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        Texture2D() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>The pivot in pixels from the rect's corner.</summary>
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds => new Bounds((rect.size * 0.5f - pivot) / pixelsPerUnit, rect.size / pixelsPerUnit);

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture, rect = rect, pivot = Vector2.Scale(pivot, rect.size), pixelsPerUnit = pixelsPerUnit };
    }
}
