// Plain stand-in for Unity's Collider, BoxCollider and MeshCollider, which can't be had here: the
// shapes that the Physics stand-in's rays and the CharacterController test. Rays hit only from
// outside: front faces of mesh triangles, a box from outside the box.
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		protected internal override void OnAttached() { Physics.colliders.Add(this); }
		protected internal override void OnDetached() { Physics.colliders.Remove(this); }

		/// <summary>The ray's entry within maxDistance (direction is unit length, all in world space).</summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = default(Vector3);
			return false;
		}

		/// <summary>False when the collider surely lies outside the world box min..max.</summary>
		internal virtual bool MayTouch(Vector3 min, Vector3 max) { return true; }

		/// <summary>Clips t0..t1 to one slab of a box; axis takes index when that slab moves the entry.</summary>
		internal static bool Slab(float o, float d, float lo, float hi, int index, ref float t0, ref float t1, ref int axis)
		{
			if (d == 0) return o >= lo && o <= hi;
			float a = (lo - o) / d, b = (hi - o) / d;
			if (a > b) { float s = a; a = b; b = s; }
			if (a > t0) { t0 = a; axis = index; }
			if (b < t1) t1 = b;
			return t0 <= t1;
		}

		internal static bool Box(Vector3 o, Vector3 d, Vector3 lo, Vector3 hi, ref float t0, ref float t1, ref int axis)
		{
			return Slab(o.x, d.x, lo.x, hi.x, 0, ref t0, ref t1, ref axis) && Slab(o.y, d.y, lo.y, hi.y, 1, ref t0, ref t1, ref axis)
				&& Slab(o.z, d.z, lo.z, hi.z, 2, ref t0, ref t1, ref axis);
		}
	}

	/// <summary>A box (center, size) in the object's local space.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			distance = 0;
			normal = default(Vector3);
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			// The local direction keeps the world parameter t, as the map is affine.
			Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(direction);
			Vector3 half = new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)) * 0.5f;
			float t0 = float.NegativeInfinity, t1 = float.PositiveInfinity;
			int axis = -1;
			if (!Box(o, d, center - half, center + half, ref t0, ref t1, ref axis) || axis < 0 || t0 < 0 || t0 > maxDistance)
				return false;
			// The face normal in world space is the cross product of the two other world axes.
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			Vector3 ax = toWorld.MultiplyVector(Vector3.right), ay = toWorld.MultiplyVector(Vector3.up), az = toWorld.MultiplyVector(Vector3.forward);
			float dl = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
			Vector3 n = axis == 0 ? Vector3.Cross(ay, az) : axis == 1 ? Vector3.Cross(az, ax) : Vector3.Cross(ax, ay);
			normal = n.normalized * (dl > 0 ? -1f : 1f);
			distance = t0;
			return true;
		}
	}

	/// <summary>The triangles of sharedMesh, placed by the transform; cached in world space with a grid.</summary>
	public class MeshCollider : Collider
	{
		Mesh mesh;
		[NonSerialized] Tris tris;

		public Mesh sharedMesh { get { return mesh; } set { mesh = value; tris = null; } }

		internal override bool Intersect(Vector3 origin, Vector3 direction, float maxDistance, out float distance, out Vector3 normal)
		{
			Tris t = Current();
			distance = 0;
			normal = default(Vector3);
			return t != null && t.Intersect(origin, direction, maxDistance, out distance, out normal);
		}

		internal override bool MayTouch(Vector3 min, Vector3 max)
		{
			Tris t = Current();
			return t != null && t.min.x <= max.x && t.max.x >= min.x && t.min.y <= max.y && t.max.y >= min.y && t.min.z <= max.z && t.max.z >= min.z;
		}

		// The cache, rebuilt (as a new object, so a clone never shares a stale one) when the mesh,
		// its vertex count or the transform's matrix changed.
		Tris Current()
		{
			if (mesh == null || mesh.triangles.Length < 3) return null;
			Matrix4x4 m = transform.localToWorldMatrix;
			Vector3 p = m.MultiplyPoint3x4(Vector3.zero), ax = m.MultiplyVector(Vector3.right), ay = m.MultiplyVector(Vector3.up), az = m.MultiplyVector(Vector3.forward);
			Tris t = tris;
			if (t == null || t.mesh != (object)mesh || t.count != mesh.vertices.Length || !Same(t.p, p) || !Same(t.ax, ax) || !Same(t.ay, ay) || !Same(t.az, az))
				tris = t = new Tris(mesh, m) { p = p, ax = ax, ay = ay, az = az };
			return t;
		}

		static bool Same(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }

		sealed class Tris
		{
			internal Mesh mesh;
			internal int count;
			internal Vector3 p, ax, ay, az, min, max;
			Vector3[] a, e1, e2;
			// A uniform grid over the bounds: cell c holds triangles items[start[c] .. start[c+1]).
			float cell;
			int nx, ny, nz, stamp;
			int[] start, items, mark;

			internal Tris(Mesh mesh, Matrix4x4 m)
			{
				this.mesh = mesh;
				Vector3[] v = mesh.vertices;
				int[] tri = mesh.triangles;
				count = v.Length;
				var w = new Vector3[v.Length];
				for (int i = 0; i < v.Length; i++) w[i] = m.MultiplyPoint3x4(v[i]);
				int n = tri.Length / 3;
				a = new Vector3[n]; e1 = new Vector3[n]; e2 = new Vector3[n]; mark = new int[n];
				min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
				max = -min;
				for (int k = 0; k < n; k++) {
					a[k] = w[tri[3 * k]];
					e1[k] = w[tri[3 * k + 1]] - a[k];
					e2[k] = w[tri[3 * k + 2]] - a[k];
					min = Min(min, Min(a[k], Min(a[k] + e1[k], a[k] + e2[k])));
					max = Max(max, Max(a[k], Max(a[k] + e1[k], a[k] + e2[k])));
				}
				Vector3 ext = max - min;
				cell = Math.Max(2f, Math.Max(ext.x, Math.Max(ext.y, ext.z)) / 32f);
				nx = (int)(ext.x / cell) + 1; ny = (int)(ext.y / cell) + 1; nz = (int)(ext.z / cell) + 1;
				start = new int[nx * ny * nz + 1];
				int[] fill = null;
				for (int pass = 0; pass < 2; pass++) {
					if (pass == 1) {
						for (int c = 1; c < start.Length; c++) start[c] += start[c - 1];
						items = new int[start[start.Length - 1]];
						fill = (int[])start.Clone();
					}
					for (int k = 0; k < n; k++) {
						Vector3 lo = Min(a[k], Min(a[k] + e1[k], a[k] + e2[k])), hi = Max(a[k], Max(a[k] + e1[k], a[k] + e2[k]));
						for (int x = Cx(lo.x); x <= Cx(hi.x); x++)
							for (int y = Cy(lo.y); y <= Cy(hi.y); y++)
								for (int z = Cz(lo.z); z <= Cz(hi.z); z++) {
									// Pass 0 counts cell c into start[c + 1]; pass 1 fills from start[c].
									int c = (x * ny + y) * nz + z;
									if (pass == 0) start[c + 1]++;
									else items[fill[c]++] = k;
								}
					}
				}
			}

			int Cx(float v) { return Math.Clamp((int)((v - min.x) / cell), 0, nx - 1); }
			int Cy(float v) { return Math.Clamp((int)((v - min.y) / cell), 0, ny - 1); }
			int Cz(float v) { return Math.Clamp((int)((v - min.z) / cell), 0, nz - 1); }
			static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
			static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

			internal bool Intersect(Vector3 o, Vector3 d, float maxDistance, out float distance, out Vector3 normal)
			{
				distance = 0;
				normal = default(Vector3);
				Vector3 eps = new Vector3(1e-3f, 1e-3f, 1e-3f);
				float t0 = 0, t1 = maxDistance;
				int axis = -1;
				if (!Box(o, d, min - eps, max + eps, ref t0, ref t1, ref axis)) return false;
				Vector3 p = o + d * t0, q = o + d * t1, lo = Min(p, q), hi = Max(p, q);
				float best = maxDistance;
				int found = -1;
				stamp++;
				for (int x = Cx(lo.x); x <= Cx(hi.x); x++)
					for (int y = Cy(lo.y); y <= Cy(hi.y); y++)
						for (int z = Cz(lo.z); z <= Cz(hi.z); z++) {
							int c = (x * ny + y) * nz + z;
							for (int i = start[c]; i < start[c + 1]; i++) {
								int k = items[i];
								if (mark[k] == stamp) continue;
								mark[k] = stamp;
								// Moller-Trumbore, front faces only (Unity's winding: Cross(e1, e2) points out).
								Vector3 pv = Vector3.Cross(d, e2[k]);
								float det = Vector3.Dot(e1[k], pv);
								if (det < 1e-12f) continue;
								Vector3 tv = o - a[k];
								float u = Vector3.Dot(tv, pv) / det;
								if (u < 0 || u > 1) continue;
								Vector3 qv = Vector3.Cross(tv, e1[k]);
								float v = Vector3.Dot(d, qv) / det;
								if (v < 0 || u + v > 1) continue;
								float t = Vector3.Dot(e2[k], qv) / det;
								if (t >= 0 && t <= best) { best = t; found = k; }
							}
						}
				if (found < 0) return false;
				distance = best;
				normal = Vector3.Cross(e1[found], e2[found]).normalized;
				return true;
			}
		}
	}
}
