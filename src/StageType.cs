/// <summary>
/// Which stage table a StageTable is: A or B.
/// </summary>
public enum StageType {
    A,
    B
}
