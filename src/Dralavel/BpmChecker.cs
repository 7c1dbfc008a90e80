/*
 * Counts beats between StartMeasure and EndMeasure and logs the resulting beats per minute.
 */
using UnityEngine;
namespace Dralavel {
    public class BpmChecker : SingletonMonoBehaviour<BpmChecker> {
        int count;
        float startTime;
        void Init() {
            count = 0;
        }

        public void Increase() {
            count++;
        }

        public void StartMeasure() {
            Init();
            startTime = Time.time;
        }

        public void EndMeasure() {
            float elapsedSeconds = (Time.time - startTime);
            // For example, 8 beats over 4 seconds gives a rate of 15 and logs a bpm of 120.
            float bpmRate = 60f / elapsedSeconds;
            Debug.Log("bpm: " + count * bpmRate + " time: " + elapsedSeconds);
        }
    }
}
