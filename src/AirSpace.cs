/*
 * Places an open floor piece and asks GroundManager for a matching side piece at its end. A
 * traffic signal flag can be set before placement, and the side piece is deactivated along with
 * the floor.
 */
using UnityEngine;
using Dralavel;


public class AirSpace : BaseFloor
{
    [SerializeField]
    protected SideType sideType;

    bool putTrafficSignal;

    [SerializeField]
    protected Renderer centerFloor;

    protected BaseSide mySide;

    protected override void Awake()
    {
        base.Awake();
        
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        // Cleared on every activation; the flag is read only once, in Place, when the side piece
        // is requested.
        putTrafficSignal = false;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        // mySide stays null until Place has run.
        if (mySide != null)
        {
            mySide.Deactivate();
        }
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        mySide = SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, EndPos, sideType, putTrafficSignal);
        (mySide as SideRoad)?.Activate(this, () => Random.Range(1.5f, 3f));
        UpdateCenterColor();
    }

    protected override void UpdateCenterColor()
    {
        // With no center renderer assigned, no material is changed.
        if (centerFloor == null)
        {
            return;
        }
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    public void PutTrafficSignal()
    {
        putTrafficSignal = true;
    }
}
