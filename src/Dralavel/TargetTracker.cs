/*
 * Moves this object toward a target every frame while playTracking is on. It can keep a fixed
 * offset, cap its height and turn to match the target's facing. basePos is taken from the object's
 * own position in Awake and is added as the offset in DiffSync mode. Subclasses reuse SyncPos and
 * the protected accessors, and the Update* methods change these settings at run time.
 */
using UnityEngine;

namespace Dralavel {
	/// <summary>
	/// 対象を追尾するスクリプト
	/// </summary>
	public class TargetTracker : MonoBehaviour {
		protected Transform Target {
			get { return target; }
			set { target = value; }
		}

		protected TrackType MyTrackType => trackType;

		[SerializeField] protected bool playTracking;
		[SerializeField]	private Transform target;
		[SerializeField]	private TrackType trackType;
		[SerializeField]	private bool isSyncDirection = true;
		[SerializeField, Range(1, 20)]
		private int speed = 10;
		[SerializeField]	private TrackMethod trackMethod;
		protected Vector3 basePos;
		[SerializeField]	private bool hasLimitHeight;
		[SerializeField] private Vector2 heightRange;

		protected virtual void Awake()
		{
			basePos = transform.position;
		}

		protected virtual void Update()
		{
			if (playTracking)
			{
				SyncPos();
			}
		}
		
		public void UpdateBasePos(Vector3 pos)
		{ 
			basePos = pos;
		}

		protected void SyncPos()
		{
			Vector3 targetPos = target.transform.position;

			if (trackType == TrackType.DiffSync)
			{
				targetPos += basePos;// 基準位置を考慮する
			}

			Vector3 syncPos = Vector3.zero;

			if (trackMethod == TrackMethod.Lerp)
			{ 
				// The lerp factor is deltaTime times speed. At 60 fps with speed 10, the object
				// covers about a sixth of the remaining gap each frame, so it eases in instead of
				// snapping.
				syncPos = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
			}

			if (trackMethod == TrackMethod.Slerp)
			{
				syncPos = Vector3.Slerp(transform.position, targetPos, Time.deltaTime * speed);
			}

			// Clamping comes after interpolation, so the written y always stays within
			// heightRange, with x as the minimum and y as the maximum.
			if (hasLimitHeight)
			{ 
				syncPos.y = Mathf.Clamp(syncPos.y, heightRange.x, heightRange.y);
			}

			transform.position = syncPos;

			//The direction of the object is follow the target.(This order is important)

			if (!isSyncDirection) { return; }

			// Facing blends toward the target's forward at 0.8 of the position rate, after the
			// move has been applied.
			transform.forward = Vector3.Lerp(transform.forward, target.forward, Time.deltaTime * speed * 0.8f);
			
		}

		/// <summary>
		/// 現在の距離を取得
		/// </summary>
		public float CurrentDistance()
		{
			return (transform.position - target.transform.position).magnitude;
		}

		/// <summary>
		/// 追尾を行うかを更新
		/// </summary>
		public void UpdateIsTrack(bool isTrack)
		{
			playTracking = isTrack;
		}

        public void UpdateTargetInTheMoment(Transform newTarget)
        {
            target = newTarget;
			// Snaps straight onto the target without the basePos offset that SyncPos adds in
			// DiffSync mode.
			transform.position = target.position;
		}

		public void UpdateIsSyncDirection(bool isSync)
        { 
			isSyncDirection = isSync;
		}

		public void UpdateTarget(Transform newTarget)
		{
			target = newTarget;
		}

		public void UpdateTrackType(TrackType newType)
		{ 
			trackType = newType;
		}

		public void UpdateSpeed(int newSpeed)
		{
			// Keeps the run-time value inside the same 1 to 20 range that the inspector allows.
			speed = Mathf.Clamp(newSpeed, 1, 20);
		}

		/// <summary>
		/// 追尾方法
		/// </summary>
		public enum TrackMethod
		{
			Lerp,   // 線形補間
			Slerp,  // 球面線形補間
		}

		/// <summary>
		/// 差分計算タイプ
		/// </summary>
		public enum TrackType
		{
			Sync,     // シンクする
			DiffSync  // 差分を利用しシンクする
		}
	}
}
