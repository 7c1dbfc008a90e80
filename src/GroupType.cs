/// <summary>
/// Skin groups; each has its own SkinTable. The value is part of the save keys.
/// </summary>
public enum GroupType {
    Skin,
}
