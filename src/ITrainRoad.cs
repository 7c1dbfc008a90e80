/// <summary>
/// A crossing whose alarm sends a train.
/// </summary>
public interface ITrainRoad {
    void SpawnTrain();
}
