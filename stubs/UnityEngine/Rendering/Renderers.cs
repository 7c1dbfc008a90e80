// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer, TrailRenderer and MeshFilter: they keep what is set on them; nothing is drawn.
using System;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] materialSlots = new Material[0];
        [NonSerialized] bool[] instanced = new bool[0];
        [NonSerialized] MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public Material sharedMaterial
        {
            get => materialSlots.Length > 0 ? materialSlots[0] : null;
            set
            {
                if (materialSlots.Length == 0) sharedMaterials = new[] { value };
                else { materialSlots[0] = value; Instanced[0] = false; }
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])materialSlots.Clone();
            set { materialSlots = (Material[])(value ?? new Material[0]).Clone(); instanced = new bool[materialSlots.Length]; }
        }

        bool[] Instanced
        {
            get
            {
                if (instanced == null || instanced.Length != materialSlots.Length) instanced = new bool[materialSlots.Length];
                return instanced;
            }
        }

        /// <summary>The first read copies the shared material for this renderer alone; later reads return that copy.</summary>
        public Material material
        {
            get => materialSlots.Length > 0 ? Own(0) : null;
            set { sharedMaterial = value; Instanced[0] = true; }
        }

        Material Own(int i)
        {
            if (!Instanced[i] && materialSlots[i] != null)
            {
                materialSlots[i] = new Material(materialSlots[i]) { name = materialSlots[i].name + " (Instance)" };
                instanced[i] = true;
            }
            return materialSlots[i];
        }

        /// <summary>
        /// Unity's renderer can give the block back through GetPropertyBlock; this stub has no such
        /// method, so the copy it keeps is never read.
        /// </summary>
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            properties.CopyTo(block);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        /// <summary>
        /// This stub keeps no trail points, so there is nothing to remove; Unity's Clear removes
        /// all points of the trail.
        /// </summary>
        public void Clear() { }
    }

    public sealed class MeshFilter : Component
    {
        Mesh meshRef;

        public Mesh sharedMesh { get => meshRef; set => meshRef = value; }
    }
}
