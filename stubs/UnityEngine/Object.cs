// Stand-in for Unity's object model (UnityEngine.Object, Component, Behaviour, MonoBehaviour),
// which can't be had here. Plain: only what the game's scripts and the host call. The lifecycle,
// cloning and the frame loop live in EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objectName;
		[NonSerialized] internal bool destroyed;

		/// <summary>A component's name is its GameObject's name.</summary>
		public string name
		{
			get { return this is Component c && (object)c.go != null ? c.go.name : objectName; }
			set { if (this is Component c && (object)c.go != null) c.go.name = value; else objectName = value; }
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>Unity's rule: a destroyed object equals null.</summary>
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return IsNull(b);
			if (ReferenceEquals(b, null)) return IsNull(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>The components of type T on objects active in the scene.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var found = new List<T>();
			foreach (GameObject go in EngineHost.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t && !c.destroyed) found.Add(t);
			return found.ToArray();
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineHost.Clone(original, null, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineHost.Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
		{
			if (!instantiateInWorldSpace) return Instantiate(original, parent);
			Transform t = (original as GameObject)?.transform ?? (original as Component)?.transform;
			return (T)EngineHost.Clone(original, parent, t != null, t != null ? t.position : Vector3.zero, t != null ? t.rotation : Quaternion.identity);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)EngineHost.Clone(original, null, true, position, rotation); }
		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { EngineHost.DestroyLater(obj); }
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}
		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go?.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		/// <summary>For the stand-ins: called once the component is attached to its GameObject (AddComponent or a clone).</summary>
		protected internal virtual void OnAttached() { }
		/// <summary>For the stand-ins: called when the component is destroyed.</summary>
		protected internal virtual void OnDetached() { }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Toggling runs OnEnable/OnDisable (for a MonoBehaviour active in the hierarchy).</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour mb) EngineHost.Refresh(mb); }
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}

	/// <summary>A running coroutine: a stack of enumerators (nested ones on top) and what it waits for.</summary>
	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int waitFrame;
		internal double resumeAt;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, isOn, started, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine); }
		/// <summary>Stops only the coroutine started with this same enumerator.</summary>
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == routine); }
	}
}
