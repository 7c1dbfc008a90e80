/*
 * Builds a triangle fan mesh: vertex 0 is the shared hub, and each new point adds one rim vertex
 * joined to the previous one. isClockwise swaps both the order of the two seed vertices and the
 * triangle winding, which flips which side the faces show.
 */
using UnityEngine;
using Dralavel;

public class FanMaker : MeshMaker
{
    protected override void CreateMesh(MeshInfo MeshInfo)
    {
        // Needs at least two points; their spacing advances the UV coordinate.
        Vector3 preLeftPos = points[points.Count - 2];
        Vector3 nextLeftPos = points[points.Count - 1];

        // 頂点の登録
        if (isClockwise) vertices.Add(MeshInfo.Left);          // 左側
        else vertices.Add(MeshInfo.Right);          // 左側

        // UV座標の登録
        if (offset % 2 == 1)
        {
            uvs.Add(new Vector2(0, xoffset));
            // Advances by segment length over uScrollSpeed; a 3-unit segment with uScrollSpeed 6
            // adds 0.5.
            xoffset += (nextLeftPos - preLeftPos).magnitude / uScrollSpeed;
        }
        else
        {
            uvs.Add(new Vector2(0, xoffset));
            xoffset += (nextLeftPos - preLeftPos).magnitude / uScrollSpeed;
        }

        if (isClockwise)
        {
            // Every triangle shares vertex 0 and links rim vertices offset and offset+1.
            centerTris.Add(0);
            centerTris.Add(offset);
            centerTris.Add(offset + 1);
        }
        else
        {
            centerTris.Add(0);
            centerTris.Add(offset + 1);
            centerTris.Add(offset);
        }

        offset++;
    }

    protected override void SetFirstPoint(MeshInfo MeshInfo)
    {
        points.Add(MeshInfo.Pos);

        // 頂点の登録
        if (isClockwise)
        {
            vertices.Add(MeshInfo.Right);         	// 左側
            vertices.Add(MeshInfo.Left);         	// 右側	
        }
        else
        {
            vertices.Add(MeshInfo.Left);         	// 左側
            vertices.Add(MeshInfo.Right);         	// 右側	
        }

        // Seed UVs sit at u 1 and 0.
        uvs.Add(new Vector2(1, 0));
        uvs.Add(new Vector2(0, 0));

        // Any previous mesh is destroyed before a new one is started.
        if (mesh != null) Destroy(mesh);
        mesh = new Mesh();
    }
}
