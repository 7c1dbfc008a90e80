/*
 * Asset holding one group's skin entries. GetSkin looks up an entry through GetInfo and then picks
 * one of its variants by color index.
 */
using System.Collections.Generic;
using UnityEngine;
using OneLine;
using System.Linq;

[CreateAssetMenu(menuName = "traffic-run/Create SkinTable", fileName = "SkinTable")]
public class SkinTable : ScriptableObject
{
    // ==================== Fields ====================

    [SerializeField]
    public GroupType groupType;
    [SerializeField, OneLine.OneLine]
    public List<SkinInfo> skinList;
    public int SkinCount { get { return skinList.Count; } }

    // ==================== Public Methods ====================
    public SkinInfo GetInfo(int id)
    {
        // Returns the first entry with a matching id, so a duplicate id resolves to the earlier
        // entry, or null if none matches.
        return skinList.FirstOrDefault(n => n.id == id);
    }

    public GameObject GetSkin(int id, int colorId = 0)
    {
        var skinInfo = GetInfo(id);
        // An unknown id yields null. A color index past the end clamps to the last variant, so
        // with 3 variants a colorId of 5 gives index 2.
        return skinInfo != null ? skinInfo.skins[Mathf.Min(colorId, skinInfo.skins.Count - 1)] : null;
    }
}
