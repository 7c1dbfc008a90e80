namespace HyperCasual.Vibration
{
    /// <summary>
    /// The device vibration switch, turned on and off by the settings' vibration toggle.
    /// </summary>
    public class VibrationManager : SettingsObject<VibrationManager>
    {
        public enum VibrationType
        {
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
            UnityVibrate,
            NotificationSuccess,
        }

        public bool IsEnabled { get; private set; } = true;

        public void SetEnable(bool isEnable)
        {
            IsEnabled = isEnable;
        }
    }
}
