namespace Dralavel
{
    /// <summary>
    /// The kind a MapObject is marked with in the inspector; no kind is read by code.
    /// </summary>
    public enum MapObjType
    {
    }
}
