using Dralavel;
using UnityEngine;

/// <summary>
/// The player's car: the skin chosen in the garage, built under the model object, whose trail
/// width, tyre distance and tail lamps are applied to the player's traces and tail lights.
/// </summary>
public class PlayerModel : ActorModel {
    [SerializeField] private Transform modelTrans = null;

    private PlayerMover playerMover;

    public CarSkin MyCarSkin { get; private set; }
    /// <summary>
    /// Where the car crashed: the last place it stood on a floor, where it is revived.
    /// </summary>
    public Vector3 PrevPos { get; private set; }

    public void Prepare() {
        playerMover = GetComponent<PlayerMover>();
        GetComponent<PlayerProvider>().onReactivateAction += Reactivate;

        ChangeModel();
    }

    public override void Init() {
        PrevPos = transform.position;
        MyCarSkin.Activate();
    }

    /// <summary>
    /// Builds the skin chosen in the garage in place of the current one.
    /// </summary>
    public void ChangeModel() {
        var skinDataManager = SingletonMonoBehaviour<SkinDataManager>.Instance;
        var skinData = skinDataManager.CurrentSkinData;
        var skin = skinDataManager.GetSkinTable(skinData.groupType).GetSkin(skinData.skinId, skinData.colorId);

        if (MyCarSkin != null) {
            Destroy(MyCarSkin.gameObject);
        }
        MyCarSkin = Instantiate(skin, modelTrans).GetComponent<CarSkin>();
        MyCarSkin.transform.localPosition = Vector3.zero;
        MyCarSkin.transform.localRotation = Quaternion.identity;
        MyCarSkin.Activate();

        foreach (var trace in GetComponentsInChildren<PlayerTrace>(true)) {
            trace.UpdateLineWidth(MyCarSkin.TraceTrailWidth);
            trace.UpdateDistance(MyCarSkin.DistanceOfTire);
        }
        foreach (var tailLight in GetComponentsInChildren<TailLight>(true)) {
            tailLight.UpdatePosition(MyCarSkin.TailLumpPos);
            tailLight.UpdateState(MyCarSkin.IsShowTailLump);
        }
    }

    /// <summary>
    /// The crash: the skin stops idling where it stands.
    /// </summary>
    public void Deactivate(Obstacle oppObstacle, float speedRate) {
        PrevPos = playerMover.LastGroundPos;
        MyCarSkin.Deactivate();
    }

    /// <summary>
    /// A car that has left the camera's frame is no longer shown.
    /// </summary>
    public void OnFrameOut() {
        MyCarSkin.gameObject.SetActive(false);
    }

    void Reactivate() {
        MyCarSkin.Activate();
    }
}
