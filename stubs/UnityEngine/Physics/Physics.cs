// PLACEHOLDER, replaced by the physics stand-in.
namespace UnityEngine
{
    public class Collider : Component { public bool enabled { get; set; } = true; }
    public static class Physics
    {
        internal static void Simulate(float dt) { }
        internal static void OnDeactivated(GameObject go) { }
        internal static void Reset() { }
    }
}
