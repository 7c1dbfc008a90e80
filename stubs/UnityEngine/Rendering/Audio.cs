// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: nothing is heard; a source plays for its clip's length in real time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic = 0, Linear = 1 }

    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; } = 44100;
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    public class AudioBehaviour : Behaviour { }

    public sealed class AudioListener : AudioBehaviour
    {
        static bool paused;
        /// <summary>Pausing the listener holds every source where it is.</summary>
        public static bool pause
        {
            get => paused;
            set { AudioSource.SyncAll(); paused = value; }
        }
    }

    /// <summary>
    /// Playback is worked out lazily: each read advances the source by the real time since the last
    /// one, times the pitch. PlayOneShot counts as playing for its clip's length.
    /// </summary>
    public sealed class AudioSource : AudioBehaviour
    {
        static readonly List<AudioSource> sounding = new List<AudioSource>();

        float sourcePitch = 1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; } = AudioRolloffMode.Logarithmic;

        [NonSerialized] float lastSync;
        [NonSerialized] float oneShotLeft, oneShotPosition;

        public float pitch
        {
            get => sourcePitch;
            set { Sync(); sourcePitch = value; }
        }

        public bool isPlaying
        {
            get { Sync(); return oneShotLeft > 0f; }
        }

        /// <summary>The playback position in seconds of the latest one-shot.</summary>
        public float time
        {
            get { Sync(); return oneShotLeft > 0f ? oneShotPosition : 0f; }
        }

        internal static void SyncAll()
        {
            sounding.RemoveAll(s => s.destroyed);
            foreach (var s in sounding.ToArray()) s.Sync();
        }

        void Sync()
        {
            float now = Time.unscaledTime;
            float real = now > lastSync ? now - lastSync : 0f;
            lastSync = now;
            if (oneShotLeft <= 0f) { sounding.Remove(this); return; }
            if (gameObject == null || !isActiveAndEnabled) { StopNow(); return; }
            if (AudioListener.pause) return;
            float rate = Mathf.Abs(sourcePitch);
            oneShotLeft -= real * rate;
            oneShotPosition += real * rate;
            if (oneShotLeft <= 0f) sounding.Remove(this);
        }

        void Begin()
        {
            if (!sounding.Contains(this)) sounding.Add(this);
        }

        void StopNow()
        {
            oneShotLeft = 0f;
            sounding.Remove(this);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Sync();
            if (clip == null || !isActiveAndEnabled) return;
            oneShotLeft = Mathf.Max(oneShotLeft, clip.length);
            oneShotPosition = 0f;
            if (oneShotLeft > 0f) Begin();
        }

        /// <summary>Plays the clip; a looping source plays until stopped.</summary>
        public void Play()
        {
            Sync();
            if (clip == null || !isActiveAndEnabled) return;
            oneShotLeft = loop ? float.PositiveInfinity : clip.length;
            oneShotPosition = 0f;
            Begin();
        }

        public void Stop() { Sync(); StopNow(); }
    }
}
