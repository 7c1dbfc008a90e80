/*
 * Places a cliff floor piece. It sets the road and deep-ground materials before the base
 * placement, then registers a ground side at its end position.
 */
using UnityEngine;
using Dralavel;

public class Cliff : BaseFloor
{
    [SerializeField] private Renderer centerFloor;
    [SerializeField] private Renderer deepTerrian;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        UpdateCenterColor();

        base.Place(floorInfo);

        GroundManager.Instance.PutGround(this, EndPos, SideType.Ground, false);
    }

    protected override void UpdateCenterColor()
    {
        centerFloor.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
        deepTerrian.sharedMaterial = EnvironmentManager.Instance.DeepGroundMat;
    }
}
