/*
 * On Display, snaps back to the position captured in Awake, shows the text, and restarts a
 * coroutine that slides it up from 150 units below that position via movementCurve while
 * colorCurve fades it to transparent, then hides it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
	/// <summary>
	/// 画面上部の中央に出てくるテキストの処理を担当(レベルアップ、★減少)
	/// </summary>
	public class Message : TextParts
	{
		[SerializeField] private AnimationCurve colorCurve;
		private Coroutine cor;
		private Vector3 initPos;

		protected override void Awake()
		{
			base.Awake();
            
			initPos = MyPos;
		}

		/// <summary>
		/// テキスト表示
		/// </summary>
		/// <param name="text"></param>
		/// <param name="duration"></param>
		public void Display(string text, float duration = 0.5f)
		{
			SetPos();

			Show();
			UpdateText(text);

			// Stopping the running animation first lets a new message restart from the beginning
			// instead of two coroutines both setting colour and position.
			if (cor != null) StopCoroutine(cor);

			cor = StartCoroutine(Do(duration));
		}

		private void SetPos()
		{
			MovePosition((Vector2) initPos);
		}

		protected IEnumerator Do(float duration)
		{
			var timer = 0f;
			var rate = 0f;
			var endColor = InitColor;
			endColor.a = 0f;
			var startPos = initPos - Vector3.up * 150f;
			var endPos = initPos;
			while (rate < 1f)
			{
				timer += Time.deltaTime;
				rate = Mathf.Clamp01(timer / duration);

				var rateC = colorCurve.Evaluate(rate);
				text.color = Color.Lerp(InitColor, endColor, rateC);

				var rateP = movementCurve.Evaluate(rate);
				rectTrans.localPosition = Vector3.Lerp(startPos, endPos, rateP);

				yield return null;
			}

			Hide();
		}
	}
}
