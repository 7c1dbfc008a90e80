/*
 * Shows a barrier effect at a given position for 20 seconds. While it is shown, its trigger
 * collider tells any obstacle it touches that it hit the barrier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Collider))]
public class BarrierEffect : BaseEffect
{
    Collider myColl;
    Coroutine cor;

    protected override void Awake()
    {
        base.Awake();

        myColl = GetComponent<Collider>();
        myColl.enabled = false;
        Stop();
    }

    public override void PlayEffect<T>(T param)
    {
        // param is unboxed as Vector3, so any other T throws an InvalidCastException.
        var pos = (Vector3)((object)param);
        transform.position = pos;
        Play();

        myColl.enabled = true;

        // Restarting the timer makes a replay within 20 seconds last 20 seconds from the latest
        // play.
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = StartCoroutine(Show());
    }

    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Obstacle"))
        {
            return;
        }
        var mapObj = coll.GetComponent<MapModel>().MapObj;
        var obs = (Obstacle)mapObj;
        obs.OnCrashBarrier(transform.position);
    }

    IEnumerator Show()
    {
        yield return new WaitForSeconds(20f);
        Stop();
        myColl.enabled = false;
    }
}
