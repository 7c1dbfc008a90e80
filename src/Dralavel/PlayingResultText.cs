/*
 * Shows "+value" at the player's screen position, with the player found once by the Player tag and
 * cached in OnActivate. It then runs the base DoCoroutine for 0.5 seconds, with PlayEffect lifting
 * the text 70 units and fading it, and finally deactivates the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
	/// <summary>
	/// プレイヤーの撃破時に出てくるリザルト
	/// </summary>
	public class PlayingResultText : TextParts
	{
		[SerializeField] private AnimationCurve colorCurve;
		Transform player;

		private Coroutine cor;
		Color eColor;
		Vector3 ePos, sPos;

		/// <summary>
		/// 演出
		/// </summary>
		/// <param name="value"></param>
		public void Display(int value)
		{
			var displayValue = "+" + value;
			SetPos();

			Show();
			UpdateText(displayValue);
			if (cor != null) StopCoroutine(cor);
			eColor = InitColor;
			eColor.a = 0f;
			// Start and end positions are taken after SetPos, so the rise begins at the player's
			// projected spot.
			sPos = MyPos;
			ePos = MyPos + Vector3.up * 70f;
			cor = StartCoroutine(DoCoroutine(0.5f, movementCurve, PlayEffect, () => gameObject.SetActive(false)));
		}

		private void SetPos()
		{
			// Projects a point 0.7 world units above the player through Camera.main.
			var pos = RectTransformUtility.WorldToScreenPoint(Camera.main, player.position + Vector3.up * 0.7f);
			rectTrans.position = pos;
		}

		/// <summary>
		/// テキスト表示の演出
		/// </summary>
		private void PlayEffect(AnimationCurve animationCurve, float currentRate)
		{
			var rateP = animationCurve.Evaluate(currentRate);
			var rateC = colorCurve.Evaluate(currentRate);
			text.color = Color.Lerp(InitColor, eColor, rateC);
			rectTrans.localPosition = Vector3.Lerp(sPos, ePos, rateP);
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			rectTrans.localScale = Vector3.one;
			if (player != null)
				return;
			player = GameObject.FindWithTag("Player").transform;
		}
	}
}
