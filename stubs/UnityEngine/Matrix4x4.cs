// Plain stand-in for Unity's Matrix4x4, which can't be had here: Unity's meaning (column
// vectors, a * b applies b first), kept as a System.Numerics matrix (row vectors, so transposed).
using System;
using N = System.Numerics;

namespace UnityEngine
{
	/// <summary>
	/// Only TRS, inverse, the product and the two transforms exist here; Unity's Matrix4x4 also has
	/// element fields, an indexer and further members.
	/// </summary>
	public struct Matrix4x4
	{
		N.Matrix4x4 m;

		Matrix4x4(N.Matrix4x4 m) { this.m = m; }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			return new Matrix4x4(N.Matrix4x4.CreateScale(s.x, s.y, s.z)
				* N.Matrix4x4.CreateFromQuaternion(new N.Quaternion(q.x, q.y, q.z, q.w))
				* N.Matrix4x4.CreateTranslation(pos.x, pos.y, pos.z));
		}

		public Matrix4x4 inverse { get { N.Matrix4x4 i; N.Matrix4x4.Invert(m, out i); return new Matrix4x4(i); } }

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) { return new Matrix4x4(b.m * a.m); }

		public Vector3 MultiplyPoint3x4(Vector3 p) { return V(N.Vector3.Transform(new N.Vector3(p.x, p.y, p.z), m)); }
		public Vector3 MultiplyVector(Vector3 v) { return V(N.Vector3.TransformNormal(new N.Vector3(v.x, v.y, v.z), m)); }

		static Vector3 V(N.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	[Serializable]
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { value = intVal }; }
	}
}
