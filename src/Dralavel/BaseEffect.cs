/*
 * Wraps the ParticleSystem on the same GameObject, which Awake caches, with helpers to reset the
 * local transform, play, stop, emit bursts, recolour and report when playback ends. Play(onFinish)
 * starts the system plus a coroutine that polls it each frame and then runs the callback. Awake
 * must run before Play, Emit or UpdateColor, because they use MyEffect without a null check.
 */
using System.Collections;
using UnityEngine;
namespace Dralavel {
    [RequireComponent(typeof(ParticleSystem))]
    public class BaseEffect : MonoBehaviour {

        public ParticleSystem MyEffect { get; protected set; }
        protected virtual void Awake() {
            MyEffect = GetComponent<ParticleSystem>();
        }

        public void Init() {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = Vector3.one;
        }

        public void Play() {
            MyEffect.Play();
        }

        public void Stop() {
            if (MyEffect != null) {
                MyEffect.Stop();
            }
        }

        //キーフレーム経由でエフェクトを発動
        public void Emit(int count = 1) {
            MyEffect.Emit(count);
        }

        public virtual void PlayEffect() { }

        public virtual void PlayEffect<T>(T param) { }

        /// <summary>
        /// A count of 0 plays the system normally; any other count emits that many particles at
        /// once at pos.
        /// </summary>
        public virtual void PlayEffect(Vector3 pos, int count) {
            transform.position = pos;
            if (count == 0) {
                MyEffect.Play();
                return;
            }
            MyEffect.Emit(count);
        }

        /// <summary>
        /// Only one completion watcher exists; calling Play(onFinish) again cancels the earlier
        /// callback.
        /// </summary>
        Coroutine lateCor;

        public void Play(System.Action onFinish) {
            Play();
            if (lateCor != null) {
                StopCoroutine(lateCor);
            }
            lateCor = StartCoroutine(LateAction(onFinish));
        }

        public void Play(System.Action onFinish, Vector3 pos) {
            transform.position = pos;
            Play(onFinish);
        }

        IEnumerator LateAction(System.Action act) {
            //1フレームまってから停止判定を取る
            yield return null;
            // Polls once per frame, so a looping system fires the callback only after something
            // stops it.
            while (MyEffect.isPlaying) {
                yield return null;
            }
            if (act != null) {
                act();
            }
        }

        /// <summary>
        /// パーティクルエフェクトの色を変える
        /// </summary>
        public void UpdateColor(Color newColor) {
            // Replaces the start colour with one fixed colour, which affects particles emitted
            // afterwards but not particles already alive.
            ParticleSystem.MinMaxGradient newGradient = new ParticleSystem.MinMaxGradient();
            newGradient.mode = ParticleSystemGradientMode.Color;
            newGradient.color = newColor;
            ParticleSystem.MainModule main = MyEffect.main;
            main.startColor = newGradient;
        }
    }
}
