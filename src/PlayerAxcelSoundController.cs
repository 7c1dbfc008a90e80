/*
 * Eases an AudioSource's volume and pitch through coroutines. AxcelStart ramps toward full volume
 * and maxPitch over 1.2 seconds. AxcelStop fades from the current values toward silence and
 * minPitch over 0.5 seconds, then stops the source. FloatLerp drives both by passing normalized
 * progress to a callback once per frame.
 */
using System.Collections;
using UnityEngine;

using Dralavel;

public class PlayerAxcelSoundController : MonoBehaviour
{
    [SerializeField] private AudioSource source;

    private PlayerProvider provider;

    private float minPitch = 0.3f;
    private float maxPitch = 0.6f;

    void Start()
    {
    }

    public void StartAxcel()
    {
    }

    public void RestartAxcel()
    {
    }

        public void StopAxcel()
    {
    }


    private IEnumerator AxcelStart(float startVolume, float startPitch)
    {
        source.volume = startVolume;
        yield return FloatLerp(1.2f, t =>
        {
            source.volume = Mathf.Lerp(startVolume, 1, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, maxPitch, InQuad(t));
        });
    }

    private IEnumerator AxcelStop()
    {
        float startVolume = source.volume;
        float startPitch = source.pitch;
        yield return FloatLerp(0.5f, t =>
        {
            source.volume = Mathf.Lerp(startVolume, 0, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, minPitch, OutQuad(t));
        });
        source.Stop();
    }

    /// <summary>
    /// The last frame in the loop can pass a value above 1, for example duration 0.5 with
    /// 0.2-second frames gives 0.4, 0.8, then 1.2. Mathf.Lerp clamps that, and the final
    /// action(1.0f) lands exactly on the end value.
    /// </summary>
    private IEnumerator FloatLerp(float duration, System.Action<float> action)
    {
        float t = 0.0f;
        while (true)
        {
            t += Time.deltaTime;
            action(t / duration);
            if (t > duration) break;
            yield return null;
        }
        action(1.0f);
    }

    // イージング関数
    private float InQuad(float x)
    {
        return x * x;
    }

    /// <summary>
    /// For x = 0.5 this gives 0.75, rising fast early where InQuad gives 0.25.
    /// </summary>
    private float OutQuad(float x)
    {
        return 1 - InQuad(1 - x);
    }
}
