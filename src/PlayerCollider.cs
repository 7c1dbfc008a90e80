/*
 * Switches the player's collider on and off in response to PlayerProvider events and forwards
 * collisions back to the provider. Prepare must run before Init or any event, because the collider
 * is only looked up there.
 */
using UnityEngine;
using Dralavel;

public class PlayerCollider : MonoBehaviour
{
    private PlayerProvider provider;
    private Collider myCollider;

    private void Awake()
    {
        provider = GetComponent<PlayerProvider>();
        // イベント登録
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;
        provider.onReactivateAction += Reactivate;
    }

    public void Prepare()
    {
        myCollider = GetComponentInChildren<Collider>();
    }

    public void Init()
    {
        myCollider.enabled = true;
    }

    /// <summary>
    /// The obstacle and speed rate are ignored; any deactivation simply disables the collider.
    /// </summary>
    private void Deactivate(Obstacle opp, float speedRate)
    {
        myCollider.enabled = false;
    }

    private void Reactivate()
    {
        myCollider.enabled = true;
    }

    private void OnGoal()
    {
        myCollider.enabled = false;
    }

    private void OnCollisionEnter(Collision coll)
    {
        provider.OnCollideEnter(coll.gameObject.transform);
    }
}
