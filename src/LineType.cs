/// <summary>
/// The kind of floor a level table places; StageCreater puts the floor of that kind.
/// </summary>
public enum LineType {
    Building,
    Signal,
    Train,
    Road,
    AirSpace,
    Cliff,
    River,
    Highway,
    Bridge,
    MovableBridge,
    Roundabout,
    UpRoundabout,
    BilliardsRoad,
    BilliardsTrainRoad,
    ThreeLineRoad,
    HorizontalRoad,
    TutorialStart,
    TutorialEnd,
    Goal
}
