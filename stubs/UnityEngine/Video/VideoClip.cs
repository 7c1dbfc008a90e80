// Stand-in for UnityEngine.Video.VideoClip: a clip asset with a name, a length and a frame size.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Stand-in only: Unity imports clips; the start makes them with the length they play for.</summary>
        public VideoClip(string name, double length, uint width = 1280, uint height = 720)
        {
            this.name = name;
            this.length = length;
            this.width = width;
            this.height = height;
        }

        public double length { get; private set; }
        public uint width { get; private set; }
        public uint height { get; private set; }
    }
}
