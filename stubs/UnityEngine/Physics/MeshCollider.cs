// Stand-in for UnityEngine.MeshCollider: collides as the box of its mesh's bounds (none for an empty mesh).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override bool GetShape(out PhysicsShape s)
        {
            var mesh = sharedMesh;
            if (mesh == null || mesh.vertexCount == 0)
            {
                s = default;
                return false;
            }
            var b = mesh.bounds;
            s = PhysicsShape.Box(transform.localToWorldMatrix, b.center, b.size);
            return true;
        }
    }
}
