// Stand-in for Unity's GameObject, which can't be had here. Plain: only what the game's scripts
// and the host call. Activation and messages are run by EngineHost.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal Transform transformComponent;
		[NonSerialized] internal bool isActive = true, isPrefab, dontDestroy;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		/// <summary>Give typeof(RectTransform) to make a UI object whose transform is a RectTransform.</summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			Attach(rect ? new RectTransform() : new Transform());
			EngineHost.objects.Add(this);
			if (components != null)
				foreach (Type t in components)
					if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Transform t && transformComponent == null) transformComponent = t;
		}

		public Transform transform { get { return transformComponent; } }
		public GameObject gameObject { get { return this; } }
		public int layer { get; set; }
		public string tag { get; set; } = "Untagged";
		public bool activeSelf { get { return isActive; } }
		/// <summary>False for anything inside a prefab asset.</summary>
		public bool activeInHierarchy { get { return !destroyed && ActiveChain && !transform.root.gameObject.isPrefab; } }
		/// <summary>Active by its own and its parents' activeSelf (prefab assets included).</summary>
		internal bool ActiveChain { get { return isActive && (transform.parent == null || transform.parent.gameObject.ActiveChain); } }
		public void SetActive(bool value)
		{
			if (isActive == value) return;
			isActive = value;
			EngineHost.RefreshTree(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>Adds [RequireComponent] types first; Awake/OnEnable run now if the object is active.</summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			EngineHost.Attached(c);
			return c;
		}
		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			Collect(list, false, true);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		/// <summary>Depth first, this object first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			if (includeInactive || ActiveChain) Collect(list, includeInactive, false);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive, bool selfOnly)
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) list.Add(t);
			if (selfOnly) return;
			foreach (Transform child in transform.children)
				if (includeInactive || child.gameObject.isActive) child.gameObject.Collect(list, includeInactive, false);
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		/// <summary>Calls the named method on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) received |= EngineHost.Invoke(mb, methodName, value, 1);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
	}
}
