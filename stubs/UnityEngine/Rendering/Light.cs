// Stand-in for UnityEngine.Light and RenderSettings: they keep what is set on them; nothing is lit.
namespace UnityEngine
{
    public enum LightType { Spot = 0, Directional = 1, Point = 2 }

    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public float intensity { get; set; } = 1f;
        public float spotAngle { get; set; } = 30f;
    }

    public sealed class RenderSettings : Object
    {
        public static Color fogColor { get; set; } = Color.gray;
    }
}
