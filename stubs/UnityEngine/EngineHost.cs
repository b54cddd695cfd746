// The host's handle on the engine stand-in: what Unity's player loop would do. Not part of
// Unity's API; the example and the tests drive the game through it. It also holds the object
// registry, the lifecycle messages, cloning, destruction and the coroutine scheduler.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Game time that one frame advances (Time.deltaTime). FixedUpdate runs every Time.fixedDeltaTime (0.02 s).</summary>
		internal const float FrameTime = 0.02f;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<(string name, AsyncOperation op)> pendingLoads = new List<(string, AsyncOperation)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int building;
		static bool running = true;
		internal static double time, fixedTime;
		internal static int frameCount;
		internal static bool inFixedUpdate;

		/// <summary>Registers the code that builds a scene's objects; Application.LoadLevelAsync / LoadScene build it.</summary>
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		/// <summary>
		/// A prefab asset root: outside the scene, no messages, ignored by physics; Instantiate of it makes a live object.
		/// Pass typeof(RectTransform) for a UI prefab; other component types are added to the root.
		/// </summary>
		public static GameObject CreatePrefab(string name, params Type[] components)
		{
			bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
			var go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
			go.isPrefab = true;
			foreach (Type t in components ?? Type.EmptyTypes)
				if (!typeof(Transform).IsAssignableFrom(t)) go.AddComponent(t);
			return go;
		}
		/// <summary>Loads a scene now: destroys the objects not marked DontDestroyOnLoad and builds the scene.</summary>
		public static void LoadScene(string name)
		{
			// A name that was never registered throws here, whereas Unity's LoadScene logs an
			// error and loads nothing.
			if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene registered as " + name);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.isPrefab && !go.dontDestroy) DestroyNow(go);
			Build(build);
		}
		/// <summary>Runs the action with Awake/OnEnable held back, then runs them in creation order.</summary>
		static void Build(Action build)
		{
			building++;
			try { build(); } finally { building--; }
			if (building > 0) return;
			foreach (GameObject go in objects.ToArray())
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour mb) Refresh(mb);
		}
		internal static AsyncOperation LoadAsync(string name)
		{
			var op = new AsyncOperation();
			pendingLoads.Add((name, op));
			return op;
		}

		/// <summary>Runs one frame: Awake/Start due, FixedUpdate(s), Update, coroutines, LateUpdate, end-of-frame coroutines, destruction.</summary>
		public static void Frame()
		{
			if (!running) return;
			frameCount++;
			// Game time advances a fixed 0.02 s per frame, unlike Unity, where Time.time follows
			// the real length of each frame. With the default fixedDeltaTime of 0.02 s, the loop
			// below runs FixedUpdate once per frame.
			time += FrameTime;
			Input.NextFrame();
			// An async load finishes in full at the start of the next Frame here, whereas Unity
			// loads the scene in the background over several frames.
			foreach (var load in pendingLoads.ToArray()) {
				pendingLoads.Remove(load);
				LoadScene(load.name);
				load.op.isDone = true;
			}
			foreach (MonoBehaviour mb in startQueue.ToArray()) {
				startQueue.Remove(mb);
				mb.startQueued = false;
				if (mb.destroyed || !mb.isOn || mb.started) continue;
				mb.started = true;
				Invoke(mb, "Start", null, 0);
			}
			inFixedUpdate = true;
			while (fixedTime + Time.fixedDeltaTime <= time + 1e-6) {
				fixedTime += Time.fixedDeltaTime;
				Send("FixedUpdate");
			}
			inFixedUpdate = false;
			Send("Update");
			RunCoroutines(false);
			Send("LateUpdate");
			RunCoroutines(true);
			Object[] due = doomed.ToArray();
			doomed.Clear();
			foreach (Object d in due) DestroyNow(d);
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			coroutines.RemoveAll(c => c.done);
		}
		static void Send(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.isOn && mb.started && !mb.destroyed) Invoke(mb, message, null, 0);
		}
		/// <summary>False once Application.Quit has run.</summary>
		public static bool Running { get { return running; } }
		internal static void Quit()
		{
			SendAll("OnApplicationQuit", null, 0);
			PlayerPrefs.Save();
			running = false;
		}
		/// <summary>OnApplicationPause(paused) to every behaviour.</summary>
		public static void Pause(bool paused) { SendAll("OnApplicationPause", paused, 1); }
		/// <summary>OnApplicationFocus(focused) to every behaviour.</summary>
		public static void Focus(bool focused) { SendAll("OnApplicationFocus", focused, 1); }
		static void SendAll(string message, object arg, int argc)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Invoke(mb, message, arg, argc);
		}
		/// <summary>Forgets every object, scene, time and input state, so a test starts clean.</summary>
		public static void Reset()
		{
			Resetting?.Invoke();
			foreach (GameObject go in objects)
				foreach (Component c in go.components) c.destroyed = true;
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear();
			doomed.Clear(); pendingLoads.Clear(); scenes.Clear();
			building = 0; running = true;
			time = fixedTime = 0; frameCount = 0; inFixedUpdate = false;
			Input.Clear();
			Resources.Clear();
			PlayerPrefs.Clear();
		}
		/// <summary>Raised by Reset so each stand-in clears its own static state.</summary>
		public static event Action Resetting;

		// ---- messages and activation ----

		/// <summary>Calls a message method (any access level, found on the type or its bases); false if there is none.</summary>
		internal static bool Invoke(MonoBehaviour mb, string name, object arg, int argc)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, argc);
			if (m == null) return false;
			try {
				object r = m.Invoke(mb, argc == 0 || m.GetParameters().Length == 0 ? null : new[] { arg });
				if (name == "Start" && r is IEnumerator e) StartCoroutine(mb, e);
			} catch (TargetInvocationException ex) {
				Debug.LogError(ex.InnerException);
			}
			return true;
		}
		static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= argc && (found == null || m.GetParameters().Length > found.GetParameters().Length)) found = m;
			return methods[key] = found;
		}
		internal static void Attached(Component c)
		{
			c.OnAttached();
			if (c is MonoBehaviour mb) { behaviours.Add(mb); Refresh(mb); }
		}
		/// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object (held back while a scene builds).</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (building > 0 || mb.destroyed || mb.go == null) return;
			bool active = mb.go.activeInHierarchy;
			if (active && !mb.awoken) {
				mb.awoken = true;
				Invoke(mb, "Awake", null, 0);
				if (mb.destroyed) return;
				active = mb.go.activeInHierarchy;
			}
			bool on = active && mb.enabled;
			if (on && !mb.isOn) {
				mb.isOn = true;
				Invoke(mb, "OnEnable", null, 0);
				if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
			} else if (!on && mb.isOn) {
				mb.isOn = false;
				Invoke(mb, "OnDisable", null, 0);
			}
			if (!active) StopCoroutines(mb, co => true);
		}
		internal static void RefreshTree(GameObject go)
		{
			if (building > 0) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour mb) Refresh(mb);
			foreach (Transform child in go.transform.children.ToArray()) RefreshTree(child.gameObject);
		}

		// ---- cloning ----

		internal static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				var copy = (Object)NewInstance(original.GetType());
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CloneTree(source, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (var p in pairs) CopyFields(p.from, p.to, map);
			if (parent != null) root.transform.SetParentRaw(parent, false);
			if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
			else if (parent == null) { root.transform.position = source.transform.position; root.transform.rotation = source.transform.rotation; }
			foreach (var p in pairs) {
				p.to.OnAttached();
				if (p.to is MonoBehaviour mb) behaviours.Add(mb);
			}
			RefreshTree(root);
			return (Object)map[original];
		}
		static GameObject CloneTree(GameObject from, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var to = from.transform is RectTransform ? new GameObject(from.name, typeof(RectTransform)) : new GameObject(from.name);
			to.isActive = from.isActive;
			to.layer = from.layer;
			to.tag = from.tag;
			map[from] = to;
			foreach (Component c in from.components) {
				if (c.destroyed) continue;
				Component copy = c == from.transform ? to.transform : (Component)NewInstance(c.GetType());
				if (copy != to.transform) to.Attach(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in from.transform.children)
				CloneTree(child.gameObject, map, pairs).transform.SetParentRaw(to.transform, false);
			return to;
		}
		static object NewInstance(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
		}
		/// <summary>
		/// Copies every instance field of the type chain except [NonSerialized] ones. Delegates on
		/// Objects, multi-dimensional arrays and library collections other than List keep the
		/// copy's own initial value, as Unity does not serialize them.
		/// </summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields without SerializeField are copied too, including the backing
					// fields of auto-properties. Unity's Instantiate, by contrast, carries over
					// only the fields its serializer keeps.
					if (f.IsNotSerialized || (from is Object && typeof(Delegate).IsAssignableFrom(f.FieldType))) continue;
					object v = f.GetValue(from);
					if (v is Array a && a.Rank > 1) continue;
					if (v != null && !(v is Object) && !(v is string) && !(v is Delegate) && !v.GetType().IsValueType && !(v is Array) && IsLibrary(v.GetType()) && !IsList(v.GetType())) continue;
					f.SetValue(to, CopyValue(v, map));
				}
		}
		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object c) ? c : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate) return v;
			// A plain object reached twice during one clone becomes a single shared copy here,
			// cycles included. Unity's serializer instead copies a custom class separately for
			// each field that holds it.
			if (map.TryGetValue(v, out object done)) return done;
			if (v is Array a) {
				Type e = t.GetElementType();
				if (e.IsValueType || e == typeof(string)) return map[v] = a.Clone();
				Array copy = Array.CreateInstance(e, a.Length);
				map[v] = copy;
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (IsList(t)) {
				var list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (object item in (IList)v) list.Add(CopyValue(item, map));
				return list;
			}
			// An instance of a class not marked Serializable stays shared between the original and
			// the clone here. Unity does not serialize such a field at all, so in Unity the clone
			// keeps the field's initial value.
			if (!t.IsSerializable || IsLibrary(t)) return v;
			object obj = NewInstance(t);
			map[v] = obj;
			CopyFields(v, obj, map);
			return obj;
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static bool IsLibrary(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

		// ---- destruction ----

		internal static void DestroyLater(Object obj)
		{
			if (!ReferenceEquals(obj, null)) doomed.Add(obj);
		}
		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) {
				var tree = new List<GameObject>();
				Collect(go, tree);
				foreach (GameObject g in tree)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && mb.isOn) { mb.isOn = false; Invoke(mb, "OnDisable", null, 0); }
				foreach (GameObject g in tree) {
					foreach (Component c in g.components.ToArray()) DestroyComponent(c);
					g.destroyed = true;
				}
				go.transform.Unlink();
			} else if (obj is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (obj is Component comp) {
				if (comp is MonoBehaviour mb && mb.isOn) { mb.isOn = false; Invoke(mb, "OnDisable", null, 0); }
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
			} else obj.destroyed = true;
		}
		static void Collect(GameObject go, List<GameObject> tree)
		{
			tree.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, tree);
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb) {
				StopCoroutines(mb, co => true);
				if (mb.awoken) Invoke(mb, "OnDestroy", null, 0);
			}
			c.OnDetached();
			c.destroyed = true;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			co.stack.Push(routine);
			coroutines.Add(co);
			Step(co);
			return co;
		}
		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == owner && which(co)) co.done = true;
		}
		/// <summary>Runs the coroutine to its next yield; a yielded IEnumerator runs nested on top.</summary>
		static void Step(Coroutine co)
		{
			while (!co.done) {
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); } catch (Exception e) { Debug.LogError(e); co.done = true; return; }
				if (co.done) return;
				if (!more) {
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = current;
				co.waitFrame = frameCount;
				if (current is WaitForSeconds w) co.resumeAt = time + w.seconds;
				return;
			}
		}
		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray()) {
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.activeInHierarchy) { co.done = true; continue; }
				if ((co.wait is WaitForEndOfFrame) != endOfFrame || (!endOfFrame && co.waitFrame >= frameCount)) continue;
				bool ready = co.wait switch {
					WaitForSeconds _ => time >= co.resumeAt - 1e-6,
					Coroutine c => c.done,
					AsyncOperation op => op.isDone,
					_ => true
				};
				if (ready) Step(co);
			}
		}
	}
}
