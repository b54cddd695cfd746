// Plain stand-in for Unity's Physics queries (Physics, RaycastHit, QueryTriggerInteraction), which
// can't be had here: rays against the triangles of every MeshCollider and the box of every
// BoxCollider in the scene. SphereCast is a ray down the sphere's centre.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		// Every collider attached to a GameObject (prefab assets too; queries skip what is not in
		// the scene), kept through Collider.OnAttached/OnDetached.
		internal static readonly List<Collider> colliders = new List<Collider>();

		static Physics()
		{
			EngineHost.Resetting += () => { colliders.Clear(); gravity = new Vector3(0, -9.81f, 0); };
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			RaycastHit hit;
			return Cast(colliders, origin, direction, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore, null, out hit, null);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			return Cast(colliders, origin, direction, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore, null, out hitInfo, null);
		}

		/// <summary>One hit per collider along the ray, in no particular order.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			var all = new List<RaycastHit>();
			RaycastHit hit;
			Cast(colliders, origin, direction, maxDistance, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore, null, out hit, all);
			return all.ToArray();
		}

		/// <summary>Approximated by a ray down the centre that reaches radius further; distance is the sphere's travel.</summary>
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			if (!Cast(colliders, origin, direction, maxDistance + radius, layerMask, queryTriggerInteraction != QueryTriggerInteraction.Ignore, null, out hitInfo, null))
				return false;
			hitInfo.distance = System.Math.Max(0f, hitInfo.distance - radius);
			return true;
		}

		/// <summary>
		/// The nearest hit among the candidates (and every hit into all, if given), skipping disabled
		/// colliders, objects not active in the scene, layers outside the mask, triggers unless
		/// hitTriggers, and colliders in the hierarchy under ignore.
		/// </summary>
		internal static bool Cast(List<Collider> candidates, Vector3 origin, Vector3 direction, float maxDistance, int layerMask, bool hitTriggers, Transform ignore, out RaycastHit nearest, List<RaycastHit> all)
		{
			nearest = default(RaycastHit);
			float len = direction.magnitude;
			if (len < 1e-9f || !(maxDistance >= 0)) return false;
			direction /= len;
			bool found = false;
			for (int i = 0; i < candidates.Count; i++) {
				Collider c = candidates[i];
				if (!c.enabled || (c.isTrigger && !hitTriggers)) continue;
				GameObject go = c.gameObject;
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
				float limit = found && all == null ? nearest.distance : maxDistance;
				float t;
				Vector3 n;
				if (!c.Intersect(origin, direction, limit, out t, out n) || (ignore != null && IsUnder(c.transform, ignore)))
					continue;
				var hit = new RaycastHit { point = origin + direction * t, normal = n, distance = t, collider = c };
				if (all != null) all.Add(hit);
				if (!found || t < nearest.distance) nearest = hit;
				found = true;
			}
			return found;
		}

		static bool IsUnder(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (t == root) return true;
			return false;
		}
	}
}
