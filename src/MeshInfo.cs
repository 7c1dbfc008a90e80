/*
 * Holds the geometry for one point of a mesh: a center position, a direction vector, and right and
 * left edge points. The setters let the same object be updated in place.
 */
using UnityEngine;

public class MeshInfo
{
    public Vector3 Pos { get; private set; }
    public Vector3 DirectVec { get; private set; }
    public Vector3 Right { get; private set; }
    public Vector3 Left { get; private set; }
    /// <summary>
    /// Measured from Pos to Right only; Left is not used.
    /// </summary>
    public float Width { get { return (Right - Pos).magnitude; } }
    /// <summary>
    /// Vector3.normalized gives zero when Right and Pos coincide.
    /// </summary>
    public Vector3 HorizontalVec { get { return (Right - Pos).normalized; } }

    /// <summary>
    /// Constructors without edge points leave Right and Left at Vector3.zero. Until SetMeshWidth or
    /// UpdateInfo runs, Width measures from Pos to the origin.
    /// </summary>
    public MeshInfo()
    {
        Pos = Vector3.zero;
        DirectVec = Vector3.zero;
    }

    public MeshInfo(Vector3 pos)
    {
        Pos = pos;
        DirectVec = Vector3.zero;
    }

    public MeshInfo(Vector3 pos, Vector3 normalizedVec)
    {
        Pos = pos;
        DirectVec = normalizedVec;
    }

    public MeshInfo(Vector3 pos, Vector3 right, Vector3 left)
    {
        Pos = pos;
        Right = right;
        Left = left;
    }

    /// <summary>
    /// Leaves DirectVec unchanged.
    /// </summary>
    public void UpdateInfo(Vector3 center, Vector3 right, Vector3 left)
    {
        Pos = center;
        Right = right;
        Left = left;
    }

    public void SetMeshWidth(Vector3 right, Vector3 left)
    {
        Right = right;
        Left = left;
    }

    public void SetDirect(Vector3 direct)
    {
        DirectVec = direct;
    }
}
