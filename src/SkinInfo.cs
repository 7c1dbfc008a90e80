/*
 * Serializable record pairing a skin id and name with its list of skin object variants.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkinInfo
{
    public int id;
    public string name;
    public List<GameObject> skins;
}
