/*
 * Switches smoke and tire-trace effects in response to PlayerProvider events it subscribes to in
 * Prepare: power-up swaps normal smoke for power smoke and shows the power trace, becoming normal
 * reverses that, and braking shows the brake trace.
 */
using Dralavel;
using UnityEngine;

public class PlayerTail : MonoBehaviour {
    [SerializeField] BaseEffect normalSmoke  = null;
    [SerializeField] BaseEffect powerUpSmoke = null;
    [SerializeField] PlayerTrace brakeTrace  = null;
    [SerializeField] PlayerTrace powerTrace  = null;

    void Awake() {
        
    }

    public void Prepare() {
        var myProvider = GetComponent<PlayerProvider>();
        myProvider.onBrakeAction      += OnBrake;
        myProvider.onEndBrakeAction   += OnEndBrake;
        myProvider.onBecomeNormalAction += BecomeNormal;
        myProvider.onPowerUpAction    += PowerUp;
        myProvider.onDeactivateAction += Deactivate;
    }

    /// <summary>
    /// Calls BecomeNormal directly so effects reset even without an event.
    /// </summary>
    public void Init() {
        BecomeNormal();
    }

    void PowerUp() {
        normalSmoke.Stop();
        powerUpSmoke.Play();
        powerTrace.Activate();
    }
    void BecomeNormal() {
        powerUpSmoke.Stop();
        normalSmoke.Play();
        powerTrace.Deactivate();
    }
    void Deactivate(Obstacle opp, float speedRate) {
        // Only a collision with a train obstacle clears the brake trace; null from non-obstacle
        // deactivation exits here.
        if(opp == null) return;
        if(opp.MySpawnerType == SpawnerType.Train) {
            brakeTrace.Deactivate();
        }
    }

    void OnBrake(float speedRate) {
        brakeTrace.Activate();
    }

    void OnEndBrake(bool isMove) {
        // When isMove is false the brake trace stays visible.
        if(isMove) {
            brakeTrace.Deactivate();
        }
    }
}
