// Stand-in for Unity's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour),
// which can't be had here. Plain: only what the game's scripts and the host call.
// SKELETON: bodies to be written.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name { get; set; }
		public int GetInstanceID() { throw new NotImplementedException(); }

		public static implicit operator bool(Object o) { throw new NotImplementedException(); }
		public static bool operator ==(Object a, Object b) { throw new NotImplementedException(); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return base.Equals(other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T Instantiate<T>(T original) where T : Object { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { throw new NotImplementedException(); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { throw new NotImplementedException(); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { throw new NotImplementedException(); }
		public static void Destroy(Object obj) { throw new NotImplementedException(); }
		public static void Destroy(Object obj, float t) { throw new NotImplementedException(); }
		public static void DestroyImmediate(Object obj) { throw new NotImplementedException(); }
		public static void DontDestroyOnLoad(Object target) { throw new NotImplementedException(); }
		public static T FindObjectOfType<T>() where T : Object { throw new NotImplementedException(); }
		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		public GameObject gameObject { get { throw new NotImplementedException(); } }
		public Transform transform { get { throw new NotImplementedException(); } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		/// <summary>For the stand-ins: called once the component is attached to its GameObject (AddComponent or a clone).</summary>
		protected internal virtual void OnAttached() { }
		/// <summary>For the stand-ins: called when the component is destroyed.</summary>
		protected internal virtual void OnDetached() { }
	}

	public class Behaviour : Component
	{
		public bool enabled { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool isActiveAndEnabled { get { throw new NotImplementedException(); } }
	}

	public class Coroutine { }

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public void StopCoroutine(IEnumerator routine) { throw new NotImplementedException(); }
		public void StopCoroutine(Coroutine routine) { throw new NotImplementedException(); }
		public void StopAllCoroutines() { throw new NotImplementedException(); }
		public static void print(object message) { Debug.Log(message); }
	}
}
