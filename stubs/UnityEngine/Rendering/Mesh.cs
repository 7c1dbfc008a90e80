// Stand-in for UnityEngine.Mesh: keeps its vertex data; bounds, normals and tangents are computed from it.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        /// <summary>
        /// Setting the vertices here does not check them against the triangles already set, though
        /// Unity logs an error when the new array has fewer vertices than the triangles reference;
        /// RecalculateNormals and RecalculateTangents would then index past the end.
        /// </summary>
        Vector3[] verts = new Vector3[0];
        /// <summary>
        /// The computed normals and tangents have no public getter in this stub, unlike Unity's
        /// Mesh, which returns them through normals and tangents.
        /// </summary>
        Vector3[] norms = new Vector3[0];
        Vector4[] tans = new Vector4[0];
        Vector2[] uvs = new Vector2[0];
        int[] tris = new int[0];

        public Bounds bounds { get; set; }
        public int vertexCount => verts.Length;

        static T[] Copy<T>(T[] a) => a == null ? new T[0] : (T[])a.Clone();

        // The getters return copies, as Unity's do.
        public Vector3[] vertices { get => Copy(verts); set => verts = Copy(value); }
        public Vector2[] uv { get => Copy(uvs); set => uvs = Copy(value); }
        /// <summary>Setting the triangles recalculates the bounds, as Unity does.</summary>
        public int[] triangles
        {
            get => Copy(tris);
            set
            {
                foreach (var i in value ?? new int[0])
                    if (i < 0 || i >= verts.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                        return;
                    }
                tris = Copy(value);
                RecalculateBounds();
            }
        }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        /// <summary>Each vertex gets the normalized sum of the (area-weighted) normals of its triangles.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                int a = tris[t], b = tris[t + 1], c = tris[t + 2];
                var face = Vector3.Cross(verts[b] - verts[a], verts[c] - verts[a]);
                n[a] += face; n[b] += face; n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            norms = n;
        }

        /// <summary>Tangents from the normals and the uv; w is the bitangent's sign.</summary>
        public void RecalculateTangents()
        {
            int count = verts.Length;
            var result = new Vector4[count];
            if (uvs.Length == count && norms.Length == count)
            {
                var s = new Vector3[count];
                var u = new Vector3[count];
                for (int t = 0; t + 2 < tris.Length; t += 3)
                {
                    int a = tris[t], b = tris[t + 1], c = tris[t + 2];
                    Vector3 e1 = verts[b] - verts[a], e2 = verts[c] - verts[a];
                    Vector2 d1 = uvs[b] - uvs[a], d2 = uvs[c] - uvs[a];
                    float r = d1.x * d2.y - d2.x * d1.y;
                    if (r == 0f) continue;
                    var sdir = (e1 * d2.y - e2 * d1.y) / r;
                    var tdir = (e2 * d1.x - e1 * d2.x) / r;
                    s[a] += sdir; s[b] += sdir; s[c] += sdir;
                    u[a] += tdir; u[b] += tdir; u[c] += tdir;
                }
                for (int i = 0; i < count; i++)
                {
                    var nrm = norms[i];
                    var tan = (s[i] - nrm * Vector3.Dot(nrm, s[i])).normalized;
                    float w = Vector3.Dot(Vector3.Cross(nrm, s[i]), u[i]) < 0f ? -1f : 1f;
                    result[i] = new Vector4(tan.x, tan.y, tan.z, w);
                }
            }
            tans = result;
        }
    }
}
