/*
 * Vibration toggle icon. The setting is saved through the encrypted PlayerPrefs helper under key,
 * mirrored into Config and the vibration manager, and shown as a matching sprite and color.
 */
using UnityEngine;

namespace Dralavel {

	public class VibrationIcon : ImageParts {
		[SerializeField] Sprite enableState;
		[SerializeField] Sprite disableState;
		const string key = "Vibration";
		[SerializeField] Color activeColor;
		[SerializeField] Color deactiveColor;

		protected override void OnActivate()
		{
			base.OnActivate();
			SingletonMonoBehaviour<Config>.Instance.CanPlayVibration
				= HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(key, true);
			HyperCasual.Vibration.VibrationManager.Instance.SetEnable(
				SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
			UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
		}


		public void OnClick()
		{
			ChangeMode();
		}

		void ChangeMode()
        {
			// Config is flipped first, and the save, the manager and the icon all read the new
			// value from it.
			SingletonMonoBehaviour<Config>.Instance.CanPlayVibration
				= !SingletonMonoBehaviour<Config>.Instance.CanPlayVibration;
			HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(key, SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
			HyperCasual.Vibration.VibrationManager.Instance.SetEnable(
				SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
			UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
		}

		void UpdateState(bool isActive)
		{
			if (isActive)
            {
				ChangeImage(enableState);
				ChangeColor(activeColor);
			}
            else
            {
				ChangeImage(disableState);
				ChangeColor(deactiveColor);
			}
        }
	}
}
