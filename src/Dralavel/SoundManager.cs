/*
 * Plays sound effects and music through a pool of AudioSources kept as children of this manager,
 * capped at 12 effect sources and 5 music sources. Play prepares a source through SetUp, which
 * picks one with GetAudio and assigns the clip. SetUp also sets the pitch from a scale step, sets
 * the 2D or 3D mode, and attaches or releases position tracking. Play then returns the source's
 * id, which SetUpThreeDSound and Stop can use later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        public enum Space { TwoD, ThreeD };

        /// <summary>
        /// Wraps one AudioSource on its own GameObject named after the sound type. Effect sources
        /// never loop and music sources always loop.
        /// </summary>
        class Audio
        {
            public int UniqueId { get; private set; }
            public SoundType Type { get; private set; }
            public AudioSource MyAudio { get; private set; }

            TargetTracker tracker;

            public Audio(SoundType _type, int id)
            {
                Type = _type;
                UniqueId = id;
                MyAudio = new GameObject(Type.ToString()).AddComponent<AudioSource>();
                MyAudio.playOnAwake = false;
                if (Type == SoundType.SE)
                {
                    MyAudio.loop = false;
                }
                if (Type == SoundType.BGM)
                {
                    MyAudio.loop = true;
                }
            }

            public void InitSpace(Space space)
            {
                // 2D turns spatial blending off. 3D makes the source fully positional with no
                // doppler shift and linear falloff that reaches silence at 20 units.
                if (space == Space.TwoD)
                {
                    MyAudio.spatialBlend = 0f;
                }
                if (space == Space.ThreeD)
                {
                    MyAudio.spatialBlend = 1f;
                    MyAudio.dopplerLevel = 0f;
                    MyAudio.maxDistance = 20f;
                    MyAudio.rolloffMode = AudioRolloffMode.Linear;
                }
            }

            public void SetUpThreeDSound(float dopplerLevel, float spread, float maxDistance){
                // Doppler is clamped to 0 to 5 and spread to 0 to 360 degrees, while maxDistance
                // is taken as given.
                MyAudio.dopplerLevel = Mathf.Clamp(dopplerLevel, 0f, 5f);
                MyAudio.spread = Mathf.Clamp(spread, 0f, 360f);
                MyAudio.maxDistance = maxDistance;
                MyAudio.rolloffMode = AudioRolloffMode.Linear;
            }

            public void ResistTarget(Transform target)
            {
                if (tracker == null)
                {
                    // The tracker is added on first use and after that is only enabled or
                    // disabled. It follows the target with direction syncing switched off.
                    tracker = MyAudio.gameObject.AddComponent<TargetTracker>();
                }
                tracker.UpdateTargetInTheMoment(target);
                tracker.UpdateIsSyncDirection(false);
                tracker.UpdateIsTrack(true);
                tracker.enabled = true;
            }

            /// <summary>
            /// A source reused without a target stops following the last one.
            /// </summary>
            public void ReleaseTarget()
            {
                if (tracker == null)
                {
                    return;
                }
                tracker.UpdateIsTrack(false);
                tracker.enabled = false;
            }

            public void Stop()
            {
                MyAudio.Stop();
                if(tracker == null){
                    return;
                }
                tracker.UpdateIsTrack(false);
                tracker.enabled = false;
            }
        }

        int maxSEAudioCount = 12;
        int maxBGMAudioCount = 5;

        List<Audio> soundList = new List<Audio>();

        /// <summary>
        /// Semitone offsets of the seven steps of a major scale, used to shift pitch.
        /// </summary>
        int[] musicalScaleList = new int[] { 0, 2, 4, 5, 7, 9, 11 };

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);
        }

        public int Play(SoundType type, AudioClip clip, Space space = Space.TwoD, int musicalScale = 0, float volume = 0.8f)
        {
            return Play(type, clip, null, space, musicalScale, volume);
        }

        public int Play(SoundType type, AudioClip clip, Transform trackingTarget, Space space = Space.TwoD, int musicalScale = 0, float volume = 0.8f)
        {
            var audio = SetUp(type, clip, trackingTarget, space ,musicalScale);
            if (audio == null)
            {
                // -1 means nothing played, either because the clip is null or because Config has
                // sound turned off.
                return -1;
            }
            if (type == SoundType.BGM)
            {
                // A one-shot ignores loop, so music is played on the looping source itself.
                audio.MyAudio.volume = volume;
                audio.MyAudio.Play();
            }
            else
            {
                audio.MyAudio.PlayOneShot(clip, volume);
            }

            return audio.UniqueId;
        }

        /// <summary>
        /// 指定されたオーディオ情報を取得し、停止させる。
        /// </summary>
        public void Stop(SoundType type, string clipName, int id = -1)
        {
            // Only playing sources of this type whose clip has the given name are candidates.
            var audioList = soundList.Where(n => n.Type == type && n.MyAudio.isPlaying && n.MyAudio.clip.name == clipName);
            if (audioList.Count() <= 0)
            {
                return;
            }

            if (id == -1)
            {
                // Without an id, the candidate with the largest playback time is stopped.
                audioList.OrderByDescending(n => n.MyAudio.time).First().Stop();
                return;
            }

            // With an id, nothing happens unless that id is among the candidates.
            var target = audioList.FirstOrDefault(n => n.UniqueId == id);
            if (target != null)
            {
                target.Stop();

            }
        }

        /// <summary>
        /// オーディオに追加の情報をセットする
        /// </summary>
        public bool SetUpThreeDSound(int audioId, float dopplerLevel, float spread, float maxDistance){
            Audio audio = GetAudio(audioId);
            if(audio == null){
                return false;
            }

            audio.SetUpThreeDSound(dopplerLevel, spread, maxDistance);
            return true;
        }

        bool HasAudio(SoundType type)
        {
            return soundList.Any(n => n.Type == type);
        }

        Audio SetUp(
            SoundType type, 
            AudioClip seClip, 
            Transform trackingTarget, 
            Space space = Space.TwoD, 
            int musicalScale = 0)
        {

            if (seClip == null)
            {
                return null;
            }

            if (Config.Instance.CanPlaySound == false)
            {
                return null;
            }

            Audio audio = GetAudio(type);
            audio.MyAudio.clip = seClip;
            musicalScale = Mathf.Clamp(musicalScale, 0, musicalScaleList.Length - 1);
            // Pitch is 2 raised to the semitones over 12. Step 4 maps to 7 semitones, giving about
            // 1.498, and steps outside 0 to 6 are clamped first.
            audio.MyAudio.pitch = Mathf.Pow(2.0f, musicalScaleList[musicalScale] / 12f);

            audio.InitSpace(space);

            if (trackingTarget != null)
            {
                audio.ResistTarget(trackingTarget);
            }
            else
            {
                audio.ReleaseTarget();
            }

            return audio;
        }

        Audio GetAudio(SoundType type)
        {
            // A new source is made while none of this type exists or the type is under its cap.
            // After that, the first idle source is reused. If every source is busy, the one with
            // the smallest playback time is taken over.
            if (HasAudio(type) == false)
            {
                return CreateNewAudio(type);
            }

            var audioList = soundList.Where(n => n.Type == type);
            switch (type)
            {
                case SoundType.SE:
                    if (audioList.Count() < maxSEAudioCount)
                    {
                        return CreateNewAudio(type);
                    }
                    break;
                case SoundType.BGM:
                    if (audioList.Count() < maxBGMAudioCount)
                    {
                        return CreateNewAudio(type);
                    }
                    break;
            }

            var result = audioList.FirstOrDefault(n => n.MyAudio.isPlaying == false);
            if (result != null)
            {
                return result;
            }

            return audioList.OrderBy(n => n.MyAudio.time).First();
        }

        Audio GetAudio(int uniqueId)
        {
            // Ids are list indexes assigned at creation and the list only grows, so an id in range
            // maps straight to its source.
            if(uniqueId < 0 || soundList.Count <= uniqueId)
            {
                return null;
            }

            var result = soundList[uniqueId];
            if(result.UniqueId == uniqueId)
            {
                return result;
            }

            Debug.LogError("error. can't get audio. id:" + uniqueId);
            return null;
        }

        Audio CreateNewAudio(SoundType type)
        {
            // The id is the list count before adding, so it equals this source's index.
            var audio = new Audio(type, soundList.Count);
            audio.MyAudio.transform.SetParent(this.transform);
            soundList.Add(audio);

            return audio;
        }
    }
}
