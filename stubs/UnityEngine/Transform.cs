// Stand-in for Unity's Transform and RectTransform, which can't be had here. Plain: only what
// the game's scripts and the host call. The local pose is stored; the world pose comes from the
// parent chain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		[NonSerialized] Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		/// <summary>Setting it keeps the world pose.</summary>
		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			SetParentRaw(p, worldPositionStays);
			EngineHost.RefreshTree(gameObject);
		}
		/// <summary>Re-parents without running activation messages.</summary>
		internal void SetParentRaw(Transform p, bool worldPositionStays)
		{
			if (p == parentTransform || p == this) return;
			for (Transform a = p; a != null; a = a.parentTransform) if (a == this) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			if (p != null) {
				Vector3 ps = p.lossyScale;
				localScale = new Vector3(ps.x != 0 ? scale.x / ps.x : scale.x, ps.y != 0 ? scale.y / ps.y : scale.y, ps.z != 0 ? scale.z / ps.z : scale.z);
			} else localScale = scale;
		}
		internal void Unlink() { parentTransform?.children.Remove(this); parentTransform = null; }
		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list here, where Unity
		/// throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>A child by name, or a path of names separated by '/'.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Vector3 localPosition { get; set; }
		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		/// <summary>
		/// The parent chain's scales are multiplied axis by axis with no regard to rotation between
		/// them; Unity's lossyScale accounts for rotated parents, so the two differ under a rotated
		/// parent with non-uniform scale.
		/// </summary>
		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		/// <summary>
		/// Read-only in this stub; Unity lets eulerAngles and localEulerAngles be set as well.
		/// </summary>
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		/// <summary>Moves in self space.</summary>
		public void Translate(Vector3 translation) { position += TransformDirection(translation); }
		/// <summary>Turns by angle degrees about axis (in self space).</summary>
		public void Rotate(Vector3 axis, float angle)
		{
			Vector3 a = axis.normalized * (float)Math.Sin(angle * Math.PI / 360);
			localRotation = localRotation * new Quaternion(a.x, a.y, a.z, (float)Math.Cos(angle * Math.PI / 360));
		}
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}

	/// <summary>A Transform with the UI layout values (not applied to the pose).</summary>
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
	}
}
