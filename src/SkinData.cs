/*
 * Serializable record of one skin selection: group, skin id and color id, defaulting to group
 * Skin, skin 0, color 0.
 */
using UnityEngine;

[System.Serializable]
public class SkinData
{
    public GroupType groupType;
    public int skinId;
    public int colorId;

    public SkinData()
    {
        groupType = GroupType.Skin;
        skinId = 0;
        colorId = 0;
    }

    public SkinData(GroupType type, int id, int cId = 0)
    {
        groupType = type;
        skinId = id;
        colorId = cId;
    }
}
