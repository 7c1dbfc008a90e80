/// <summary>
/// What GroundManager lays beside a floor.
/// </summary>
public enum SideType {
    Ground,
    MapObjGround,
    River,
    Road,
    Train,
    Highway,
    HighRoundabout
}
