/*
 * Bursts 15 spawned coin images out from this element's anchored position to random points within
 * 250 units, holds each briefly and then deactivates it.
 */
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(Spawner))]
public class GetCoinEffect : uGUIParts
{
    protected Spawner spawner;
    protected float circleDistance = 250;

    protected override void Awake()
    {
        base.Awake();
        this.spawner = GetComponent<Spawner>();
    }

    public void PlayEffect()
    {
        for (var i = 0; i < 15; i++)
        {
            var spawned = spawner.Spawn().GetComponent<ImageParts>();
            PlayAnimation(spawned, MyAnchoredPos);
        }
    }

    protected virtual void PlayAnimation(ImageParts target, Vector3 start)
    {
        var destination = Random.insideUnitCircle * circleDistance;
        // For example, insideUnitCircle (0.4, -0.2) scales to an offset of (100, -50); the 0.1
        // second move from pos to pos only delays deactivation.
        var pos = start + new Vector3(destination.x, destination.y);
        target.transform.localScale = Vector3.one;
        target.Activate();
        target.MovePosition(start, pos, 0.5f, () => {
            target.MovePosition(pos, pos, 0.1f, () => {
                target.Deactivate();
            });
        });
    }
}
