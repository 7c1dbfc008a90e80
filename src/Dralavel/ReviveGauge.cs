/*
 * Sets an Image fill to full or to nowValue / maxValue, so 3 of 4 gives 0.75.
 */
namespace Dralavel
{
	/// <summary>
	/// 復活ゲージ
	/// </summary>
	public class ReviveGauge : ImageParts
	{
		public void InitFillAmount()
		{
			image.fillAmount = 1;
		}

		public void UpdateFillAmount(float maxValue, float nowValue)
		{
			var fillAmount = nowValue / maxValue;

			image.fillAmount = fillAmount;
		}
	}
}
