// Plain stand-in for Unity's CharacterController, ControllerColliderHit and CollisionFlags, which
// can't be had here. Move sweeps the capsule roughly (as a cylinder: rays from points of it along
// the motion, keeping a small skin), stops at the first solid surface, slides once along a wall,
// and ignores triggers and the colliders of its own hierarchy. Rays don't hit its capsule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public class CharacterController : Collider
	{
		const float Skin = 0.08f;
		[NonSerialized] List<Collider> near = new List<Collider>();

		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get; private set; }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			// Only colliders whose bounds meet the box that the move can reach are tried.
			Vector3 ext = new Vector3(radius, Math.Max(height * 0.5f, radius), radius) * 1.2f + Vector3.one * motion.magnitude;
			near.Clear();
			foreach (Collider col in Physics.colliders)
				if (col != this && !col.isTrigger && col.MayTouch(start - ext, start + ext)) near.Add(col);
			CollisionFlags flags = CollisionFlags.None;
			Vector3 side = new Vector3(motion.x, 0, motion.z);
			// Horizontal first, then what is left slides along the wall that stopped it.
			for (int pass = 0; pass < 2 && side.sqrMagnitude > 1e-12f; pass++) {
				RaycastHit hit;
				float moved = Sweep(side, out hit);
				transform.position += side.normalized * moved;
				if (hit.collider == null) break;
				flags |= CollisionFlags.Sides;
				Vector3 n = new Vector3(hit.normal.x, 0, hit.normal.z).normalized;
				side -= side.normalized * moved;
				side -= n * Vector3.Dot(side, n);
			}
			if (motion.y != 0) {
				RaycastHit hit;
				Vector3 vertical = new Vector3(0, motion.y, 0);
				transform.position += vertical.normalized * Sweep(vertical, out hit);
				if (hit.collider != null) flags |= motion.y < 0 ? CollisionFlags.Below : CollisionFlags.Above;
			}
			velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
			isGrounded = (flags & CollisionFlags.Below) != 0;
			return flags;
		}

		// How far the capsule can go along the (purely horizontal or purely vertical) motion, and the
		// surface that stops it (hit.collider null when nothing does). Reports the hit to the object.
		float Sweep(Vector3 motion, out RaycastHit stop)
		{
			float length = motion.magnitude;
			Vector3 dir = motion / length;
			Vector3 c = transform.position;
			float half = Math.Max(height * 0.5f, radius);
			var origins = new List<Vector3>();
			var reach = new List<float>();
			if (dir.y == 0) {
				// Three heights (feet, middle, head) by three points across the width.
				Vector3 across = new Vector3(-dir.z, 0, dir.x);
				foreach (float y in new[] { -half + 0.1f, 0f, half - 0.1f })
					foreach (float off in new[] { 0f, -0.8f, 0.8f }) {
						origins.Add(c + Vector3.up * y + across * (off * radius));
						reach.Add(radius * (float)Math.Sqrt(1 - off * off));
					}
			} else {
				// The centre and eight points around it, from radius inside the end; flat ends.
				Vector3 end = c + dir * (half - radius);
				origins.Add(end);
				for (int i = 0; i < 8; i++)
					origins.Add(end + new Vector3((float)Math.Cos(i * Math.PI / 4), 0, (float)Math.Sin(i * Math.PI / 4)) * (0.75f * radius));
				foreach (Vector3 o in origins) reach.Add(radius);
			}
			stop = default(RaycastHit);
			float allowed = length;
			for (int i = 0; i < origins.Count; i++) {
				RaycastHit hit;
				if (Physics.Cast(near, origins[i], dir, reach[i] + Skin + length, -1, false, transform, out hit, null)
					&& hit.distance - reach[i] - Skin < allowed) {
					allowed = Math.Max(0f, hit.distance - reach[i] - Skin);
					stop = hit;
				}
			}
			if (stop.collider != null)
				gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = stop.collider, point = stop.point }, SendMessageOptions.DontRequireReceiver);
			return allowed;
		}
	}
}
