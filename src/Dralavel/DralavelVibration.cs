/*
 * Singleton that, after the base Awake, places itself under the Common structure; each public
 * method passes one VibrationManager type to Vibrate and returns its result.
 */
using HyperCasual.Vibration;
using UnityEngine;

namespace Dralavel
{
    public class DralavelVibration : SingletonMonoBehaviour<DralavelVibration>
    {
        protected override void Awake()
        {
            base.Awake();

            SetParent(GameStructure.Type.Common);
        }

        // 各ジャンルの Vibrate 関数
        public bool LightVibrate() => Vibrate(VibrationManager.VibrationType.ImpactLight);
        public bool MediumVibrate() => Vibrate(VibrationManager.VibrationType.ImpactMedium);
        public bool HeavyVibrate() => Vibrate(VibrationManager.VibrationType.ImpactHeavy);
        public bool UnityVibrate() => Vibrate(VibrationManager.VibrationType.UnityVibrate);
        public bool SuccessVibrate() => Vibrate(VibrationManager.VibrationType.NotificationSuccess);

        // 本体
        bool Vibrate(VibrationManager.VibrationType type)
        {
            // Vibrate logs one debug line and returns true for every type.
            Debug.Log("玩家死亡在此处调用");
            return true;
        }
    }
}
