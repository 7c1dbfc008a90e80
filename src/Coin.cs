/*
 * A spinning coin pickup. A spawner activates it as Normal or Big, which sets its scale, and it
 * can follow an obstacle through its tracker component. When a Player that is not in the Ignore
 * state touches it, it plays an effect and a sound and notifies its spawner. It may add money,
 * then deactivates itself, which also stops tracking.
 */
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(TargetTrackerCorutine))]
public class Coin : MapObject
{
    [SerializeField]
    private AudioClip getSE;
    [SerializeField]
    private AudioClip getBigSE;


    public enum Type
    {
        Normal,
        Big,
    }
    /// <summary>
    /// Degrees per second around y.
    /// </summary>
    private int rollSpeed = 60;

    private CoinSpawner mySpawner;
    private Type myType;

    private TargetTrackerCorutine targetTracker;

    protected override void Awake()
    {
        base.Awake();

        targetTracker = GetComponent<TargetTrackerCorutine>();
    }

    public void Activate(CoinSpawner spawner, Type type)
    {
        // Spawner and type must be set before Activate, since OnActivate reads the type.
        mySpawner = spawner;
        myType = type;
        Activate();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        if(myType == Type.Normal)
        {
            // Normal coins are half size; Big coins are 1 × 0.8 × 1.
            ChangeScale(Vector3.one * 0.5f);
        }
        else if (myType == Type.Big)
        {
            ChangeScale(Vector3.one - (Vector3.up * 0.2f));
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        StopTrack();
    }

    public void StartTrack(Obstacle target, Vector3 diffDistance)
    {
        // The offset is set before the target, and tracking starts last.
        targetTracker.UpdateBasePos( diffDistance );
        targetTracker.UpdateTarget(target.transform);
        targetTracker.StartTrack(this);
    }

    private void StopTrack()
    {
        targetTracker.StopTrack();
    }

    private void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * rollSpeed);
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;
        // An ignored player takes no pickups.
        if (ActorState.State.Ignore == ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.MyState) return;

        SpawnerType type = myType == Type.Normal ? SpawnerType.CoinEffect : SpawnerType.BigCoinEffect;

        SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<BaseEffect>().PlayEffect( MyWorldPos );

        // The spawner is told before the coin deactivates.
        mySpawner.OnCollect();

        // Normal pays 2 and Big pays 20.
        int earnMoney = 2;

        if (myType == Type.Big)
        {
            earnMoney = 20;

            SingletonMonoBehaviour<SoundManager>.Instance.Play( SoundType.SE, getBigSE );
            SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
        }
        else
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Play( SoundType.SE, getSE );
        }

        // Money is added only while CarSkin.next is below 6; the effect, sound and spawner call
        // happen either way.
        if (CarSkin.next < 6)
        {
            SingletonMonoBehaviour<MoneyManager>.Instance.EarnOnView( earnMoney );
        }
        Deactivate();
    }
}
