// Stand-in for UnityEngine.Font and TextMesh: they keep what is set on them; nothing is drawn.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
    }
}
