using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The vertices, triangles and uvs a chunk's blocks add for one mesh, and the collider's own
/// lists, which take the render data too while useRenderDataForCol is set.
/// </summary>
public class MeshData
{
	public List<Vector3> vertices = new List<Vector3>();
	public List<int> triangles = new List<int>();
	public List<Vector2> uv = new List<Vector2>();

	public List<Vector3> colliderVertices = new List<Vector3>();
	public List<int> colliderTriangles = new List<int>();

	public bool useRenderDataForCol;

	public void AddVertex(Vector3 vertex)
	{
		vertices.Add(vertex);

		if(useRenderDataForCol)
			colliderVertices.Add(vertex);
	}

	/// <summary>
	/// Two triangles over the last four vertices added, which run round the quad.
	/// </summary>
	public void AddQuadTriangles()
	{
		AddQuad(triangles, vertices.Count);

		if(useRenderDataForCol)
			AddQuad(colliderTriangles, colliderVertices.Count);
	}

	static void AddQuad(List<int> tris, int count)
	{
		tris.Add(count - 4);
		tris.Add(count - 3);
		tris.Add(count - 2);

		tris.Add(count - 4);
		tris.Add(count - 2);
		tris.Add(count - 1);
	}
}
