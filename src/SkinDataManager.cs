using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dralavel;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;

/// <summary>
/// The garage's save data, kept in the encrypted PlayerPrefs: the current skin, the unlocked cars
/// (the first car of each table from the start) and each car's unlocked colours. Holds the skin
/// table of each group.
/// </summary>
public class SkinDataManager : SingletonMonoBehaviour<SkinDataManager> {
    /// <summary>
    /// One car's colours: unlockList[i] tells whether colour i (skins[i]) is unlocked.
    /// </summary>
    [System.Serializable]
    public class SkinSaveData {
        public List<bool> unlockList = new List<bool>();
    }

    private const string currentSkinKey = "CurrentSkin";
    private const string colorKeySuffix = "_color";

    [SerializeField]
    private List<SkinTable> skinTables;

    private SkinData currentSkinData;

    /// <summary>
    /// The skin the player drives: the first car in its first colour until another is chosen.
    /// </summary>
    public SkinData CurrentSkinData {
        get {
            if (currentSkinData == null) {
                currentSkinData = PlayerPrefs.LoadEncryptedObject<SkinData>(currentSkinKey) ?? new SkinData();
            }
            return currentSkinData;
        }
    }

    public SkinTable GetSkinTable(GroupType type) {
        return skinTables.FirstOrDefault(n => n.groupType == type);
    }

    public SkinInfo GetCurrentSkinInfo() {
        return GetSkinTable(CurrentSkinData.groupType).GetInfo(CurrentSkinData.skinId);
    }

    public void ChangeCurrentSkin(GroupType type, int skinId, int colorId) {
        currentSkinData = new SkinData(type, skinId, colorId);
        PlayerPrefs.SaveEncryptedObject(currentSkinKey, currentSkinData);
    }

    public bool IsUnlocked(string key, string name) {
        return PlayerPrefs.LoadEncryptedBool(key, IsDefaultUnlocked(name));
    }

    /// <summary>
    /// False when the car is already unlocked.
    /// </summary>
    public bool Unlock(string key, string name) {
        if (IsUnlocked(key, name)) return false;

        PlayerPrefs.SaveEncryptedBool(key, true);
        return true;
    }

    /// <summary>
    /// One entry per colour of the car; the first colour comes with the car.
    /// </summary>
    public SkinSaveData LoadSkinSaveData(GroupType type, int id, string key, string name) {
        var saveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>(key + colorKeySuffix) ?? new SkinSaveData();
        var colorCount = GetSkinTable(type).GetInfo(id).skins.Count;
        while (saveData.unlockList.Count < colorCount) {
            saveData.unlockList.Add(saveData.unlockList.Count == 0 && IsUnlocked(key, name));
        }
        return saveData;
    }

    /// <summary>
    /// Null when the car is locked, or the colour does not exist or is already unlocked.
    /// </summary>
    public SkinSaveData UnlockNewColor(GroupType type, int id, string name, int colorIndex) {
        var key = (int)type + "_" + name;
        if (!IsUnlocked(key, name)) return null;

        var saveData = LoadSkinSaveData(type, id, key, name);
        if (colorIndex < 0 || saveData.unlockList.Count <= colorIndex || saveData.unlockList[colorIndex]) return null;

        saveData.unlockList[colorIndex] = true;
        PlayerPrefs.SaveEncryptedObject(key + colorKeySuffix, saveData);
        return saveData;
    }

    private bool IsDefaultUnlocked(string name) {
        return skinTables.Any(n => 0 < n.SkinCount && n.skinList[0].name == name);
    }
}
