/*
 * Shows a coin effect at a given point while its child tracker follows the player half a unit up.
 * When playback finishes, tracking stops and the object deactivates.
 */
using Dralavel;
using UnityEngine;

public class CoinEffect : BaseEffect
{
    private TargetTracker targetTracker;

    protected override void Awake()
    {
        base.Awake();
        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget(((ThisGameManager)GameManager.Instance).Player.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    public override void PlayEffect<T>(T param)
    {
        // param must hold a boxed Vector3; any other type throws on this cast.
        Vector3 startPos = (Vector3)(object)param;
        transform.position = startPos;
        targetTracker.UpdateIsTrack(true);
        Play(delegate
        {
            targetTracker.UpdateIsTrack(false);
            gameObject.SetActive(false);
        });
    }
}
