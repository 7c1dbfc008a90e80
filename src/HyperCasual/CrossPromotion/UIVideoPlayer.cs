/*
 * Shows a VideoPlayer's output in a RawImage on the same object. Each Play stops the running
 * coroutine and the player, and can swap in a new clip. It then prepares the clip, polling every
 * 0.1 s, gives the prepared texture to the image, starts playback and invokes the optional start
 * callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace HyperCasual.CrossPromotion
{
    [RequireComponent(typeof(RawImage), typeof(VideoPlayer))]
    public class UIVideoPlayer : MonoBehaviour
    {
        /// <summary>
        /// Created once and reused by every poll, so no new wait object is allocated per check.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(0.1f);

        private RawImage image;
        private VideoPlayer videoPlayer;
        private Coroutine currentCoroutine;

        #region Unity Lifecycles
        private void Awake()
        {
            image = GetComponent<RawImage>();
            videoPlayer = GetComponent<VideoPlayer>();
        }

        private void Start()
        {
            // White leaves the video texture untinted.
            image.color = Color.white;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Replays whichever clip the VideoPlayer already holds.
        /// </summary>
        public void Play()
        {
            Stop();
            currentCoroutine = StartCoroutine(PlayVideo());
        }

        public void Play(VideoClip clip, System.Action onPlayStart = null)
        {
            Stop();
            videoPlayer.clip = clip;
            currentCoroutine = StartCoroutine(PlayVideo(onPlayStart));
        }

        public void Stop()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            videoPlayer.Stop();
        }
        #endregion

        #region Coroutines
        private IEnumerator PlayVideo(System.Action onPlayStart = null)
        {
            videoPlayer.Prepare();

            while (!videoPlayer.isPrepared)
            {
                yield return waitTime;
            }

            // The texture is taken only after preparation, when the player has one to give.
            image.texture = videoPlayer.texture;
            videoPlayer.Play();
            onPlayStart?.Invoke();

            while (videoPlayer.isPlaying)
            {
                yield return null;
            }
        }
        #endregion
    }
}
