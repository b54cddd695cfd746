// Stand-in for Unity's GameObject, which can't be had here. Plain: only what the game's scripts
// and the host call. SKELETON: bodies to be written.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		public GameObject() { throw new NotImplementedException(); }
		public GameObject(string name) { throw new NotImplementedException(); }
		public GameObject(string name, params Type[] components) { throw new NotImplementedException(); }

		public Transform transform { get { throw new NotImplementedException(); } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { throw new NotImplementedException(); } }
		public bool activeInHierarchy { get { throw new NotImplementedException(); } }
		public void SetActive(bool value) { throw new NotImplementedException(); }
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { throw new NotImplementedException(); }
		public Component AddComponent(Type type) { throw new NotImplementedException(); }
		public T GetComponent<T>() { throw new NotImplementedException(); }
		public Component GetComponent(Type type) { throw new NotImplementedException(); }
		public T[] GetComponents<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>() { throw new NotImplementedException(); }
		public T GetComponentInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>() { throw new NotImplementedException(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { throw new NotImplementedException(); }
		public T GetComponentInParent<T>() { throw new NotImplementedException(); }
		public static GameObject Find(string name) { throw new NotImplementedException(); }
	}
}
