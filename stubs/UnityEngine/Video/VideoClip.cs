// Stand-in for UnityEngine.Video.VideoClip: a clip asset with a name and a length.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>Stand-in only: Unity imports clips; the start makes them with the length they play for.</summary>
        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }

        public double length { get; private set; }
    }
}
