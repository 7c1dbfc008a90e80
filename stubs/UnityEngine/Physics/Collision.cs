// Stand-in for UnityEngine.Collision and RaycastHit: what contacts and queries report.
namespace UnityEngine
{
    /// <summary>A contact as seen from one side: everything here describes the other side.</summary>
    public class Collision
    {
        internal Collision(Collider other)
        {
            collider = other;
            rigidbody = other.body;
        }

        public Collider collider { get; }
        public Rigidbody rigidbody { get; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;

        public Collider collider => m_Collider;
        public Vector3 point { get => m_Point; set => m_Point = value; }
    }
}
