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
            // Unlike Unity, where Shader.Find gives null for a name it does not know, this stub
            // makes and keeps a shader for any name.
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

        public void SetColor(string name, Color value) => Get(name).color = value;
        public Color GetColor(string name) => Find(name)?.color ?? Color.clear;
        public void SetTexture(string name, Texture value) => Get(name).texture = value;
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetTexture(string name, Texture value) => values[name] = value;

        internal void CopyTo(MaterialPropertyBlock other)
        {
            other.values.Clear();
            foreach (var pair in values) other.values[pair.Key] = pair.Value;
        }
    }

    public class Texture : Object
    {
        protected Texture() { }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// The width and height are dropped, unlike Unity's Texture2D, which keeps them as its
        /// size.
        /// </summary>
        public Texture2D(int width, int height)
        {
        }
        Texture2D() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        /// <summary>
        /// Only the texture is kept; Unity's Sprite also keeps the rect, pivot and pixels per unit
        /// passed here.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { texture = texture };
    }
}
