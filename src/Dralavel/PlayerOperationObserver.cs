/*
 * Turns touch input into drag values for a PlayerProvider. Input is read each frame in Update
 * while the provider is Operational, or by a coroutine started with StartTouchInfoCor; both feed
 * OnTap, which stores positions divided by one screen length, measures drag from the touch start
 * and from the previous sample, and calls Notify to push the state, both drags and the hold time
 * to the provider. Init must run first, since it sets the provider and the divisor.
 */
using UnityEngine;

namespace Dralavel
{
	public class PlayerOperationObserver : Observer
	{
		private PlayerProvider provider;
		private float screenWidth, screenHeight;
		private TouchInfo touchInfo;
		private Coroutine touchCor;
		private Vector2 touchPos, prevTouchPos, baseTouchPos;
		/// <summary>
		/// Unscaled seconds since Began, summed on Moved and Stationary frames, so it keeps
		/// counting while Time.timeScale is zero.
		/// </summary>
		private float touchTime;

		Vector2 normalizedDistanceToDrag, normalizedDistanceToPrevTapPos;

		private AdaptRatio adaptRatio = AdaptRatio.Width;

		private void Update()
		{
			if (provider == null)
				return;

			if (provider.MyState != ActorState.State.Operational)
				return;

			touchInfo = TapUtility.GetTouchInfo();
			if (touchInfo == TouchInfo.None)
				return;

			OnTap(touchInfo);
		}

		public void Init(PlayerProvider target, AdaptRatio ratio = AdaptRatio.Width)
		{
			provider = target;
			adaptRatio = ratio;
			// Both axes are divided by the same length, so drags are normalized to one screen
			// dimension and keep their aspect.
			var referenceLength = adaptRatio == AdaptRatio.Height ? Screen.height : Screen.width;
			this.screenWidth = referenceLength;
			this.screenHeight = referenceLength;
		}

		// pc用
		public void StartTouchInfoCor()
		{
			if (touchCor != null) StopCoroutine(touchCor);
			touchCor = StartCoroutine(UpdateTouchInfo());
		}

		// pc用
		public void StopTouchInfoCor()
		{
			if (touchCor != null) StopCoroutine(touchCor);
		}

		/// <summary>
		/// タッチ状態を継続的に取得(pc用)
		/// </summary>
		private System.Collections.IEnumerator UpdateTouchInfo()
		{
			touchInfo = TapUtility.GetTouchInfo();
			// If a touch is already held when the coroutine starts, that first reading is treated
			// as Began so baseTouchPos is set before any drag is measured.
			if (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Ended)
			{
				touchInfo = TouchInfo.Began;
				OnTap(touchInfo);
			}

			while (true)
			{
				yield return null;
				touchInfo = TapUtility.GetTouchInfo();
				if (touchInfo == TouchInfo.None)
					continue;
				OnTap(touchInfo);
			}
			// ReSharper disable once IteratorNeverReturns
		}

		/// <summary>
		/// タッチ時の処理
		/// </summary>
		private void OnTap(TouchInfo touchInfo)
		{
			switch (touchInfo)
			{
				case TouchInfo.Began:
					touchPos = TapUtility.GetTouchPosition();
					touchPos.x = touchPos.x / screenWidth;
					touchPos.y = touchPos.y / screenHeight;
					baseTouchPos = touchPos;
					touchTime = 0f;
					normalizedDistanceToDrag = Vector2.zero;
					normalizedDistanceToPrevTapPos = Vector2.zero;
					Notify();
					break;

				case TouchInfo.Moved:
				case TouchInfo.Stationary:
					touchTime += Time.unscaledDeltaTime;
					prevTouchPos = touchPos;
					touchPos = TapUtility.GetTouchPosition();
					touchPos.x = touchPos.x / screenWidth;
					touchPos.y = touchPos.y / screenHeight;

					// The GetDistance result is doubled, then each axis is clamped to −1..1, e.g.
					// 0.3 becomes 0.6 and 0.7 becomes 1.
					normalizedDistanceToDrag = TapUtility.GetDistance(baseTouchPos, touchPos) * 2f;
					normalizedDistanceToDrag.x = Mathf.Clamp(normalizedDistanceToDrag.x, -1, 1);
					normalizedDistanceToDrag.y = Mathf.Clamp(normalizedDistanceToDrag.y, -1, 1);

					normalizedDistanceToPrevTapPos = TapUtility.GetDistance(prevTouchPos, touchPos) * 2f;
					normalizedDistanceToPrevTapPos.x = Mathf.Clamp(normalizedDistanceToPrevTapPos.x, -1, 1);
					normalizedDistanceToPrevTapPos.y = Mathf.Clamp(normalizedDistanceToPrevTapPos.y, -1, 1);

					Notify();
					break;

				case TouchInfo.Ended:
					// touchTime is left unchanged here, so the final hold time still reaches the
					// provider along with zero drags.
					normalizedDistanceToDrag = Vector2.zero;
					normalizedDistanceToPrevTapPos = Vector2.zero;
					Notify();
					break;
			}
		}

		/// <summary>
		/// タッチ状態と移動量をプレイヤーに送信
		/// </summary>
		public override void Notify()
		{
			provider.UpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos,
				touchTime);
		}
	}
}
