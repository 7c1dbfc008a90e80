/*
 * When activated, the alarm repeatedly flashes the lamp, enlarges the object, plays alarm and
 * train sounds near the player and asks the parent road to spawn a train, pausing a random time
 * between cycles. The coroutine handle is kept so activation, deactivation and StopAlart can
 * cancel the running cycle.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(Lamp))]
public class CrossingAlarm : MapObject
{
    [SerializeField]
    private float maxDuration = 7f;
    private Coroutine cor;
    private Lamp lamp;
    private ITrainRoad trainRoad;
    [SerializeField]
    private AudioClip alartSound;
    [SerializeField]
    private AudioClip trainSound;

    protected override void Awake()
    {
        base.Awake();
        lamp = GetComponent<Lamp>();
        // The parent object must carry an ITrainRoad, because each alarm cycle calls SpawnTrain on
        // it.
        trainRoad = transform.parent.GetComponent<ITrainRoad>();
    }

    protected override void OnActivate()
    {
        // Stopping first keeps a reactivation from running two alarm loops at once.
        StopAlart();
        cor = StartCoroutine(Alart(Random.Range(2.5f, maxDuration)));
        ChangeScale(Vector3.one * 2);
    }

    protected override void OnDeactivate()
    {
        StopAlart();
    }

    public void StopAlart()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        lamp.EndFrash();
    }

    private IEnumerator Alart(float duration)
    {
        yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));
        while (true)
        {
            lamp.StartFrash();
            ChangeScale(Vector3.one * 2, Vector3.one * 2.5f, 0.15f);
            yield return new WaitForSeconds(0.1f);
            if (IsNearPlayer())
            {
                var id = SoundManager.Instance.Play(SoundType.SE, alartSound, transform, SoundManager.Space.ThreeD, volume: 0.8f);
                StartCoroutine(Delay(1.2f, () => {
                    SoundManager.Instance.Play(SoundType.SE, trainSound, transform, SoundManager.Space.ThreeD, volume: 0.8f);
                }));
                SoundManager.Instance.SetUpThreeDSound(id, 0f, 0f, 12f);
            }
            // Six flashes 0.1 seconds apart, plus the earlier 0.1 second wait, give about 0.7
            // seconds of warning before the train spawns; with a duration of 4 the next cycle
            // starts roughly 4.7 seconds later.
            for (var i = 0; i < 6; i++)
            {
                lamp.Frash();
                yield return new WaitForSeconds(0.1f);
            }
            lamp.EndFrash();
            trainRoad.SpawnTrain();
            ChangeScale(Vector3.one * 2.5f, Vector3.one * 2, 0.15f);
            yield return new WaitForSeconds(duration);
        }
    }

    private IEnumerator Delay(float delayTime, System.Action action)
    {
        yield return new WaitForSeconds(delayTime);
        action();
    }
}
