/*
 * Once placed, registers itself and its floor with its side, which must be a HighRoundabout, and
 * forwards crashes to it.
 */
using static LevelTable;

public class UpRoundabout : AirSpace
{
    protected override void Place(Floor floorInfo)
    {
        base.Place(floorInfo);
        ((HighRoundabout)mySide).Activate(this, floorInfo);
    }

    public override void OnCrash()
    {
        mySide.OnCrash();
    }
}
