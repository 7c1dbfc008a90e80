/*
 * Button whose click restarts play through the game manager's Retry.
 */
namespace Dralavel {
	public class TitleTransfer : Transfer {
		public override void OnClick()
		{
			SingletonMonoBehaviour<GameManager>.Instance.Retry();
		}
	}
}
