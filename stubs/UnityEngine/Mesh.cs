// Plain stand-in for Unity's Mesh, CombineInstance, MeshFilter, Renderer, MeshRenderer and
// Material, which can't be had here: they hold the data the game writes and the physics stand-in
// reads; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		// The MeshFilter whose own instance this is (MeshFilter.mesh copies a mesh it doesn't own, as Unity does).
		internal MeshFilter owner;

		public void Clear()
		{
			vertices = new Vector3[0];
			triangles = new int[0];
			uv = new Vector2[0];
		}

		public void RecalculateNormals() { }

		public void CombineMeshes(CombineInstance[] combine)
		{
			var v = new List<Vector3>();
			var t = new List<int>();
			var u = new List<Vector2>();
			foreach (CombineInstance c in combine) {
				if (c.mesh == null) continue;
				int start = v.Count;
				Vector3[] cv = c.mesh.vertices;
				Vector2[] cu = c.mesh.uv;
				for (int i = 0; i < cv.Length; i++) {
					v.Add(c.transform.MultiplyPoint3x4(cv[i]));
					u.Add(i < cu.Length ? cu[i] : Vector2.zero);
				}
				foreach (int i in c.mesh.triangles) t.Add(start + i);
			}
			vertices = v.ToArray();
			triangles = t.ToArray();
			uv = u.ToArray();
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(), uv = (Vector2[])uv.Clone() };
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }

		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null || sharedMesh.owner != this) {
					sharedMesh = sharedMesh == null ? new Mesh() : sharedMesh.Copy();
					sharedMesh.owner = this;
				}
				return sharedMesh;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material mat;

		// Like Unity's, this renderer's own instance of its material.
		public Material material
		{
			get
			{
				if (mat == null || mat.owner != this) {
					mat = mat == null ? new Material() : new Material(mat);
					mat.owner = this;
				}
				return mat;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		internal Renderer owner;
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		internal Material() { }
		internal Material(Material source) { name = source.name; offsets = new Dictionary<string, Vector2>(source.offsets); }

		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) { Vector2 v; return offsets.TryGetValue(name, out v) ? v : Vector2.zero; }
	}
}
