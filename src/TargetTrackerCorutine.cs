/*
 * Moves this object toward a target Transform every frame inside a coroutine, can clamp its height
 * and turns it toward the target's forward direction. StartTrack stores a MapObject, sets the
 * tracking flag and restarts the loop. The loop runs while the flag is set and the target is
 * active, then calls Deactivate on that MapObject. In DiffSync mode, basePos (captured in Awake or
 * set by UpdateBasePos) is added to the target position as an offset.
 */
using System.Collections;
using Dralavel;
using UnityEngine;
public class TargetTrackerCorutine : MonoBehaviour
{
	// 追従タイプ
	public enum TrackType
	{
		// Targetそのままの座標に追従
		Sync,
		// 差分分の座標に追従
		DiffSync,
	}

	// 追従方法タイプ
	public enum TrackMethod
	{
		Lerp,
		Slerp,
	}

	[SerializeField] private bool isSyncDirection = true;
	[SerializeField] [Range(1, 20)] private int speed = 10;

	[SerializeField] protected bool playTracking;
	[SerializeField] private Transform target;
	[SerializeField] private TrackType trackType;
	[SerializeField] private TrackMethod trackMethod;
	protected Vector3 basePos;

	[SerializeField] private bool hasLimitHeight;
	[SerializeField] private Vector2 heightRange;

	private MapObject user;

	private Coroutine trackCor;

	protected Transform Target
	{
		get => target;
		set => target = value;
	}
	protected TrackType MyTrackType	=> trackType;

	protected virtual void Awake()
	{
		basePos = transform.position;
	}

	public void StartTrack(MapObject _user)
	{
		user = _user;

		playTracking = true;

		// Stopping the previous loop keeps only one coroutine moving the object per frame.
		if (trackCor != null)
		{
			StopCoroutine(trackCor);
		}
		trackCor = StartCoroutine(Track());
	}

	public void StopTrack()
	{
		playTracking = false;

		// Stopping the coroutine here skips the Deactivate call, while UpdateIsTrack(false) lets
		// the loop exit and reach it.
		if (trackCor != null)
		{
			StopCoroutine(trackCor);
		}
	}

	private IEnumerator Track()
	{
		while (playTracking && target.gameObject.activeSelf)
		{
			SyncPos();

			yield return null;
		}

		user.Deactivate();
	}

	public void UpdateBasePos(Vector3 pos)
	{ 
		basePos = pos;
	}

	protected void SyncPos()
	{
		var trackPos = target.transform.position;

		if (trackType == TrackType.DiffSync)
		{
			trackPos += basePos;
		}

		var nextPos = Vector3.zero;

		if (trackMethod == TrackMethod.Lerp)
		{
			// The factor is deltaTime times speed, so at 60 fps with speed 10 about a sixth of the
			// remaining gap is covered each frame.
			nextPos = Vector3.Lerp(transform.position, trackPos, Time.deltaTime * speed);
		}

		if (trackMethod == TrackMethod.Slerp)
		{
			nextPos = Vector3.Slerp(transform.position, trackPos, Time.deltaTime * speed);
		}

		if (hasLimitHeight)
		{
			// heightRange.x is the lowest and heightRange.y the highest allowed height.
			nextPos.y = Mathf.Clamp(nextPos.y, heightRange.x, heightRange.y);
		}

		transform.position = nextPos;

		// 推奨回転方向
		if (!isSyncDirection)
		{
			return;
		}

		// Turning uses 0.8 times the movement rate.
		transform.forward = Vector3.Lerp(transform.forward, target.forward, Time.deltaTime * speed * 0.8f);
	}

	public float CurrentDistance()
	{
		return (transform.position - target.transform.position).magnitude;
	}

	public void UpdateIsTrack(bool isTrack)
	{
		playTracking = isTrack;
	}

	public void UpdateTargetInTheMoment(Transform newTarget)
	{
		target = newTarget;
		// This jumps straight to the new target instead of interpolating.
		transform.position = target.position;
	}

	// 向き更新するかどうか
	public void UpdateIsSyncDirection(bool isSync)
	{
		isSyncDirection = isSync;
	}

	// 自機更新
	public void UpdateTarget(Transform newTarget)
	{
		target = newTarget;
	}

	// タイプ更新
	public void UpdateTrackType(TrackType newType)
	{
		trackType = newType;
	}
	public void UpdateSpeed(int newSpeed)
	{
		// This keeps the same 1 to 20 bounds as the inspector range.
		speed = Mathf.Clamp(newSpeed, 1, 20);
	}
}
