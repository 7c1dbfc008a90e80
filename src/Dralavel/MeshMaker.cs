/*
 * Builds a strip mesh from an ordered list of MeshInfo entries: the first entry seeds a Right/Left
 * vertex pair and a new Mesh, and each later entry appends another pair plus two triangles joining
 * it to the previous pair. MakeMesh clears the shared lists, runs that build, uploads the arrays
 * to the MeshFilter, recalculates bounds, normals and tangents, and either hands the mesh to a
 * convex collider or disables the collider. Awake must run before MakeMesh, since it caches the
 * three required components.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	/// MeshInfo型のListから
	/// メッシュを生成するクラス
	/// </summary>
	[RequireComponent(typeof(MeshFilter))]
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshCollider))]
	public class MeshMaker : MonoBehaviour
	{
		MeshCollider meshCollider;
		MeshFilter meshFilter;
		MeshRenderer meshRenderer;

		/// <summary>
		/// Centre positions, kept so CreateMesh can measure the step length between consecutive
		/// entries.
		/// </summary>
		protected List<Vector3> points = new List<Vector3>();
		protected List<Vector3> vertices = new List<Vector3>();
		protected List<Vector2> uvs = new List<Vector2>();
		protected List<int> centerTris = new List<int>();

		/// <summary>
		/// テクスチャ表示のスピード
		/// </summary>
		[SerializeField] [Range(2, 24)] protected float uScrollSpeed = 12f;
		/// <summary>
		/// Chooses which side gets u=1 and which gets u=margin; UpdateDirect changes it, and it
		/// only affects builds made afterwards.
		/// </summary>
		protected bool isClockwise = true;
		public Material centerMat;

		protected Mesh mesh;
		protected int offset;
		/// <summary>
		/// Running v coordinate: path length so far divided by uScrollSpeed, e.g. steps of 6 with
		/// speed 12 give v = 0, 0.5, 1.
		/// </summary>
		protected float xoffset;

		protected float margin = 0.02f;

		public void UpdateDirect(bool isClockwise) => this.isClockwise = isClockwise;

		private void Awake()
		{
			meshCollider = GetComponent<MeshCollider>();
			meshFilter = GetComponent<MeshFilter>();
			meshRenderer = GetComponent<MeshRenderer>();
		}

		protected virtual void CreateMesh(MeshInfo MeshInfo)
		{
			// Needs at least two points, which AddPoint ensures by adding the new position before
			// calling this.
			var prevPos = points[points.Count - 2];
			var currPos = points[points.Count - 1];
            
			vertices.Add(MeshInfo.Right);
			vertices.Add(MeshInfo.Left);

			if (isClockwise)
			{
				uvs.Add(new Vector2(1f, xoffset));
				uvs.Add(new Vector2(margin, xoffset));
			}
			else
			{
				uvs.Add(new Vector2(margin, xoffset));
				uvs.Add(new Vector2(1f, xoffset));
			}

			xoffset += (currPos - prevPos).magnitude / uScrollSpeed;

			// offset and offset+1 are the previous pair, offset+2 and offset+3 the pair just
			// added; with offset 0 the quad becomes triangles (0,1,2) and (1,3,2).
			centerTris.Add(offset);
			centerTris.Add(offset + 1);
			centerTris.Add(offset + 2);

			centerTris.Add(offset + 1);
			centerTris.Add(offset + 3);
			centerTris.Add(offset + 2);

			offset += 2;
		}

		protected virtual void SetFirstPoint(MeshInfo MeshInfo)
		{
			points.Add(MeshInfo.Pos);

			vertices.Add(MeshInfo.Right);
			vertices.Add(MeshInfo.Left);

			if (isClockwise)
			{
				uvs.Add(new Vector2(1f, 0));
				uvs.Add(new Vector2(margin, 0));
			}
			else
			{
				uvs.Add(new Vector2(margin, 0));
				uvs.Add(new Vector2(1f, 0));
			}

			// A fresh Mesh per build; the previous one is destroyed.
			if (mesh != null) Destroy(mesh);
			mesh = new Mesh();
		}

		void AddPoint(MeshInfo MeshInfo)
		{
			points.Add(MeshInfo.Pos);
			CreateMesh(MeshInfo);
		}

		void ResetMesh()
		{
			points.Clear();
			vertices.Clear();
			uvs.Clear();
			centerTris.Clear();

			xoffset = 0f;
			offset = 0;
		}

		public MeshInfo MakeMesh(List<MeshInfo> MeshInfoList, bool hasCollider = true, float margin = 0.02f)
		{
			this.margin = margin;

			// An empty list throws here; a one-entry list yields two vertices and no triangles.
			var MeshInfo = MeshInfoList[0];
			ResetMesh();
			SetFirstPoint(MeshInfo);
			for (var i = 1; i < MeshInfoList.Count; i++)
			{
				MeshInfo = MeshInfoList[i];
				AddPoint(MeshInfo);
			}
            
			// セット
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = centerTris.ToArray();
            
			// メッシュフィルタに
			meshFilter.sharedMesh = mesh;
            
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			mesh.RecalculateTangents();

			if (hasCollider)
				ActivatePhysics();
			else
				meshCollider.enabled = false;

			// Returns the last entry processed.
			return MeshInfo;
		}

		public MeshInfo MakeMesh(List<MeshInfo> MeshInfoList, Material mat, bool hasCollider = true, float margin = 0.02f)
		{
			this.margin = margin;

			var MeshInfo = MeshInfoList[0];
			ResetMesh();
			SetFirstPoint(MeshInfo);
			for (var i = 1; i < MeshInfoList.Count; i++)
			{
				MeshInfo = MeshInfoList[i];
				AddPoint(MeshInfo);
			}
            
			// セット
			mesh.vertices = vertices.ToArray();
			mesh.uv = uvs.ToArray();
			mesh.triangles = centerTris.ToArray();
            
			// メッシュフィルタに
			meshFilter.sharedMesh = mesh;

			meshRenderer.sharedMaterial = mat;
            
			mesh.RecalculateBounds();
			mesh.RecalculateNormals();
			mesh.RecalculateTangents();

			if (hasCollider)
				ActivatePhysics();
			else
				meshCollider.enabled = false;

			return MeshInfo;
		}

		private void ActivatePhysics()
		{
			meshCollider.sharedMesh = mesh;
			meshCollider.convex = true;
			meshCollider.enabled = true;
		}
	}
}
