// Stand-in for Unity's Transform and RectTransform, which can't be had here. Plain: only what
// the game's scripts and the host call. SKELETON: bodies to be written.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		public Transform parent { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public void SetParent(Transform p) { throw new NotImplementedException(); }
		public void SetParent(Transform p, bool worldPositionStays) { throw new NotImplementedException(); }
		public int childCount { get { throw new NotImplementedException(); } }
		public Transform GetChild(int index) { throw new NotImplementedException(); }
		public Transform Find(string n) { throw new NotImplementedException(); }
		public Transform root { get { throw new NotImplementedException(); } }
		public IEnumerator GetEnumerator() { throw new NotImplementedException(); }

		public Vector3 position { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Vector3 localPosition { get; set; }
		public Quaternion rotation { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 lossyScale { get { throw new NotImplementedException(); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { throw new NotImplementedException(); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Matrix4x4 localToWorldMatrix { get { throw new NotImplementedException(); } }
		public Matrix4x4 worldToLocalMatrix { get { throw new NotImplementedException(); } }
		public Vector3 TransformPoint(Vector3 p) { throw new NotImplementedException(); }
		public Vector3 InverseTransformPoint(Vector3 p) { throw new NotImplementedException(); }
		public Vector3 TransformDirection(Vector3 d) { throw new NotImplementedException(); }
		public void Translate(Vector3 translation) { throw new NotImplementedException(); }
		public void Translate(Vector3 translation, Space relativeTo) { throw new NotImplementedException(); }
		public void Rotate(Vector3 eulers) { throw new NotImplementedException(); }
		public void Rotate(Vector3 eulers, Space relativeTo) { throw new NotImplementedException(); }
		public void Rotate(float x, float y, float z) { throw new NotImplementedException(); }
		public void LookAt(Transform target) { throw new NotImplementedException(); }
		public void LookAt(Vector3 worldPosition) { throw new NotImplementedException(); }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition { get; set; }
		public Vector2 sizeDelta { get; set; }
	}
}
