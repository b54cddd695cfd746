// The host's handle on the engine stand-in: what Unity's player loop would do. Not part of
// Unity's API; the example and the tests drive the game through it. SKELETON: bodies to be written.
using System;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Game time that one frame advances (Time.deltaTime). FixedUpdate runs every Time.fixedDeltaTime (0.02 s).</summary>
		public static float FrameTime = 0.02f;

		/// <summary>Registers the code that builds a scene's objects; Application.LoadLevelAsync / SceneManager.LoadScene build it.</summary>
		public static void RegisterScene(string name, Action build) { throw new NotImplementedException(); }
		/// <summary>A prefab asset root: outside the scene, no messages, ignored by physics; Instantiate of it makes a live object.</summary>
		public static GameObject CreatePrefab(string name) { throw new NotImplementedException(); }
		/// <summary>Loads a scene now: destroys the objects not marked DontDestroyOnLoad and builds the scene.</summary>
		public static void LoadScene(string name) { throw new NotImplementedException(); }
		/// <summary>Runs one frame: Awake/Start due, FixedUpdate(s), Update, coroutines, LateUpdate, end-of-frame coroutines, destruction.</summary>
		public static void Frame() { throw new NotImplementedException(); }
		/// <summary>False once Application.Quit has run.</summary>
		public static bool Running { get { throw new NotImplementedException(); } }
		/// <summary>OnApplicationPause(paused) to every behaviour.</summary>
		public static void Pause(bool paused) { throw new NotImplementedException(); }
		/// <summary>OnApplicationFocus(focused) to every behaviour.</summary>
		public static void Focus(bool focused) { throw new NotImplementedException(); }
		/// <summary>Forgets every object, scene, time and input state, so a test starts clean.</summary>
		public static void Reset() { throw new NotImplementedException(); }
		/// <summary>Raised by Reset so each stand-in clears its own static state.</summary>
		public static event Action Resetting;
	}
}
