using Dralavel;
using UnityEngine;

/// <summary>
/// The player's state and mode, switched by the provider's events once Prepare has subscribed.
/// </summary>
public class PlayerState : ActorState {
    public enum Mode {
        Normal,
        PowerUp
    }

    public Mode MyMode { get; private set; } = Mode.Normal;

    public void Prepare() {
        var provider = GetComponent<PlayerProvider>();
        provider.onActivateAction     += Activate;
        provider.onDeactivateAction   += (opp, speedRate) => Deactivate();
        provider.onGoalAction         += OnGoal;
        provider.onPowerUpAction      += () => MyMode = Mode.PowerUp;
        provider.onBecomeNormalAction += () => MyMode = Mode.Normal;
    }

    // Not operational until the run starts.
    public override void Init() {
        MyState = State.Ignore;
        MyMode = Mode.Normal;
    }

    protected override void Activate() {
        MyState = State.Operational;
    }

    // A crash or a frame-out pauses the player until it is revived.
    protected override void Deactivate() {
        MyState = State.Pause;
    }

    public override void Reactivate() {
        MyState = State.Operational;
    }

    void OnGoal() {
        MyState = State.Goal;
    }
}
