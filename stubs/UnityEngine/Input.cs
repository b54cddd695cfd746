// Plain stand-ins for Unity's Input, KeyCode, Screen, SystemInfo, which can't be had here. Keys
// come from the host: Input.HostKeyDown(key) makes GetKeyDown(key) true for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		/// <summary>Host side: the key goes down in the next frame only.</summary>
		public static void HostKeyDown(KeyCode key) { pending.Add(key); }
		internal static void NextFrame() { down.Clear(); down.UnionWith(pending); pending.Clear(); }
		internal static void Clear() { pending.Clear(); down.Clear(); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum DeviceType { Desktop }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}
}
