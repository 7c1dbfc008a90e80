// Stand-in for UnityEngine.Video.VideoPlayer: it prepares at once and plays for the clip's length
// of game time; nothing is decoded or drawn.
using System;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        VideoClip clipAsset;
        [NonSerialized] bool prepared, playing;
        [NonSerialized] double playedBefore;
        [NonSerialized] float resumedAt;
        [NonSerialized] Texture frame;

        public VideoClip clip
        {
            get => clipAsset;
            set
            {
                if (ReferenceEquals(clipAsset, value)) return;
                Stop();
                clipAsset = value;
            }
        }

        public bool isPrepared => prepared;
        public bool isPlaying => playing && clipAsset != null && Played < clipAsset.length;
        public Texture texture => prepared ? frame : null;

        double Played => playedBefore + (playing ? Time.time - resumedAt : 0.0);

        public void Prepare()
        {
            // No prepareCompleted or other event is raised here, unlike Unity. A caller only sees
            // isPrepared become true.
            if (prepared || clipAsset == null) return;
            prepared = true;
            frame = new VideoTexture { name = clipAsset.name };
        }

        public void Play()
        {
            if (clipAsset == null || isPlaying) return;
            Prepare();
            if (Played >= clipAsset.length) playedBefore = 0.0;
            else playedBefore = Played;
            playing = true;
            resumedAt = Time.time;
        }

        public void Stop()
        {
            playing = prepared = false;
            playedBefore = 0.0;
            frame = null;
        }

        sealed class VideoTexture : Texture
        {
        }
    }
}
