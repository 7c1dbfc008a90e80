// Stand-in for UnityEngine.Renderer, MeshRenderer, SpriteRenderer, TrailRenderer and MeshFilter: they keep what is set on them; nothing is drawn.
using System;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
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
        public bool receiveShadows { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool isVisible => enabled && gameObject.activeInHierarchy;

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

        public Material[] materials
        {
            get { for (int i = 0; i < materialSlots.Length; i++) Own(i); return sharedMaterials; }
            set { sharedMaterials = value; for (int i = 0; i < instanced.Length; i++) instanced[i] = true; }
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

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) { block = null; return; }
            block = new MaterialPropertyBlock();
            properties.CopyTo(block);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest)
        {
            if (block != null) block.CopyTo(dest);
            else dest.Clear();
        }
        public bool HasPropertyBlock() => block != null;

        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

        /// <summary>The world axis-aligned box around the local bounds.</summary>
        public Bounds bounds
        {
            get
            {
                var local = LocalBounds;
                var m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(local.center), Vector3.zero);
                var e = local.extents;
                for (int i = 0; i < 8; i++)
                    b.Encapsulate(m.MultiplyPoint3x4(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return b;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh != null ? mesh.bounds : base.LocalBounds;
            }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }

        internal override Bounds LocalBounds => sprite != null ? sprite.bounds : new Bounds(Vector3.zero, Vector3.zero);
    }

    public sealed class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public bool emitting { get; set; } = true;
        public float minVertexDistance { get; set; } = 0.1f;
        public bool autodestruct { get; set; }
        /// <summary>No trail points are kept: nothing is drawn.</summary>
        public int positionCount => 0;
        public void Clear() { }
    }

    public sealed class MeshFilter : Component
    {
        [NonSerialized] bool ownsMesh;
        Mesh meshRef;

        public Mesh sharedMesh { get => meshRef; set { meshRef = value; ownsMesh = false; } }

        /// <summary>The first read copies the shared mesh for this filter alone (or makes an empty one).</summary>
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh || meshRef == null)
                {
                    meshRef = meshRef == null ? new Mesh() : Mesh.Copy(meshRef);
                    ownsMesh = true;
                }
                return meshRef;
            }
            set { meshRef = value; ownsMesh = true; }
        }
    }
}
