// Plain stand-in for Unity's Time, which can't be had here: simulated game time that
// EngineHost.Frame advances by EngineHost.FrameTime, so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		/// <summary>EngineHost.FrameTime; fixedDeltaTime inside FixedUpdate.</summary>
		public static float deltaTime { get { return EngineHost.inFixedUpdate ? fixedDeltaTime : EngineHost.FrameTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static int frameCount { get { return EngineHost.frameCount; } }
		public static float time { get { return (float)(EngineHost.inFixedUpdate ? EngineHost.fixedTime : EngineHost.time); } }
	}
}
