/*
 * Base for animated UI elements on a RectTransform: it caches the transform and its size, tracks
 * IsActive, and tweens anchored position, scale and z rotation. Each tween stores its start and
 * end values in fields, stops its previous coroutine and runs DoCoroutine. DoCoroutine calls a
 * private step with a rate from 0 to 1 each frame, and the step reshapes that rate with a curve
 * and lerps. Show, Hide and ChangeColor do nothing here. Activate and Deactivate pair GameObject
 * activation with the OnActivate and OnDeactivate hooks.
 */
using System.Collections;
using UnityEngine;

namespace Dralavel {
	/// <summary>
	/// 演出パーツ
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	abstract public class uGUIParts : MonoBehaviour {
		protected RectTransform rectTrans;
		/// <summary>
		/// Width and Height follow size changes only when they go through ChangeSize. Setting
		/// sizeDelta any other way leaves them at their old values.
		/// </summary>
		[HideInInspector] public float Width { get; private set; }
		[HideInInspector] public float Height { get; private set; }
		public bool IsActive { get; private set; }
		public Vector3 MyPos => rectTrans.localPosition;
		public Vector2 MyAnchoredPos => rectTrans.anchoredPosition;
		public Vector3 LocalScale => rectTrans.localScale;
		[SerializeField] protected bool hideOnAwake = false;
		[SerializeField] protected AnimationCurve movementCurve;
		[SerializeField] protected AnimationCurve scaleCurve;
		[SerializeField] protected AnimationCurve rotationCurve;

		// Movingのために使用している変数
		Vector2 startPos;
		Vector2 endPos;
		Coroutine movementCor;

		// Scalingのために使用している変数
		Vector3 startScale;
		Vector3 endScale;
		Coroutine scaleCor;

		// Rotationのために使用している変数
		Vector3 startAngle;
		Vector3 endAngle;
		Coroutine rotationCor;

		protected virtual void Awake()
		{
			rectTrans = GetComponent<RectTransform>();
			Vector2 size = rectTrans.sizeDelta;
			Width = size.x;
			Height = size.y;
			IsActive = true;

			if (hideOnAwake)
			{
				// Hide runs inside Awake, so a subclass's Hide may find its own fields not yet
				// set.
				Hide();
			}
		}

		public virtual void Show() { }

		public virtual void Hide() { }
		
		public void ChangeSize(Vector2 newSize)
		{
			Width = newSize.x;
			Height = newSize.y;

			rectTrans.sizeDelta = newSize;
		}

		void MovePosition(AnimationCurve animationCurve, float currentRate)
		{
			float rate = animationCurve.Evaluate(currentRate);
			rectTrans.anchoredPosition = Vector2.Lerp(startPos, endPos, rate);
		}

		public void MovePosition(Vector2 startPos, Vector2 idealPos, float duration, System.Action onFinish = null)
		{
			// Snaps to the start point first so the overload below captures it as startPos.
			MovePositionOnAnchor(startPos);
			MovePosition(movementCurve, idealPos, duration, onFinish);
		}

		public void MovePosition(AnimationCurve animationCurve, Vector2 idealPos, float duration, System.Action onFinish = null)
        {
			startPos = rectTrans.anchoredPosition;
			endPos = idealPos;

			if (duration <= 0f)
			{
				duration = 0.001f;
			}

			if (movementCor != null)
			{
				StopCoroutine(movementCor);
			}

			movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MovePosition, onFinish));
		}

		public void MovePosition(Vector2 idealPos)
        {
			// Sets the world position, not anchoredPosition like the other move methods.
			rectTrans.position = idealPos;
		}

		public void MovePositionOnAnchor(Vector2 idealPos)
		{
			rectTrans.anchoredPosition = idealPos;
		}

		void ChangeScale(AnimationCurve animationCurve, float currentRate)
		{
			float rate = animationCurve.Evaluate(currentRate);
			rectTrans.localScale = Vector3.Lerp(startScale, endScale, rate);
		}

		public void ChangeScale(Vector3 idealScale, float duration, System.Action onFinish = null)
		{
			ChangeScale(rectTrans.localScale, idealScale, duration, onFinish);
		}

		public void ChangeScale(Vector3 _startScale, Vector3 _endScale, float duration, System.Action onFinish = null)
        {
			startScale = _startScale;
			endScale = _endScale;

			if (duration <= 0f)
			{
				duration = 0.001f;
			}

			if (scaleCor != null)
			{
				StopCoroutine(scaleCor);
			}

			scaleCor = StartCoroutine(DoCoroutine(duration, scaleCurve, ChangeScale, onFinish));
		}

		public void ChangeScale(Vector3 idealScale)
		{
			rectTrans.localScale = idealScale;
		}

		void Rotate(AnimationCurve animationCurve, float currentRate)
		{
			float rate = animationCurve.Evaluate(currentRate);
			rectTrans.localRotation = Quaternion.Euler(Vector3.Lerp(startAngle, endAngle, rate));
		}

		public void Rotate(AnimationCurve animationCurve, float idealDeg, float duration, System.Action onFinish = null)
        {
			startAngle = rectTrans.localEulerAngles;
			// Only z changes, and x and y keep their current Euler values. Raw Euler angles are
			// lerped numerically, so going from 350 to 10 degrees turns back through 340 degrees
			// instead of forward through 20.
			endAngle = rectTrans.localEulerAngles;
			endAngle.z = idealDeg;
			
			if (rotationCor != null)
			{
				StopCoroutine(rotationCor);
			}

			rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, Rotate, onFinish));
		}

		public void Rotate(Vector3 idealAngle)
		{
			rectTrans.localRotation =  Quaternion.Euler(idealAngle);
		}


		public virtual void ChangeColor(Color color) { }
		
		public void SetParent(Transform parent)
		{
			if (this.transform.parent != null)
            {
				// Detaches first; SetParent then keeps the world position by default.
				this.transform.parent = null;
            }

			transform.SetParent(parent);
		}

		public virtual void Activate()
		{
			if (CanActivate())
			{
				gameObject.SetActive(true);
				OnActivate();
			}
		}

		protected virtual bool CanActivate()
        {
			return true;
        }

		public virtual void Deactivate()
		{
			// The hook runs while the object is still active. After SetActive(false), coroutines
			// on it stop.
			OnDeactivate();
			gameObject.SetActive(false);
		}

		protected virtual void OnActivate()
        {
			IsActive = true;
		}

		protected virtual void OnDeactivate()
		{
			IsActive = false;
		}

		protected IEnumerator DoCoroutine(float duration,
			AnimationCurve animationCurve, System.Action<AnimationCurve, float> action, System.Action onFinish)
        {
			float timer = 0f;
			float rate = 0f;

			while (rate < 1f)
			{
				// Uses scaled time, so these tweens pause when Time.timeScale is 0. The last step
				// always gets a rate of exactly 1; for example, 0.5 s at 60 fps takes about 30
				// frames.
				timer += Time.deltaTime;
				rate = Mathf.Clamp01(timer / duration);

				action(animationCurve, rate);
				yield return null;
			}

			if (onFinish != null)
			{
				onFinish();
			}
		}
	}
}
