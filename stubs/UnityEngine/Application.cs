// Plain stand-ins for Unity's Application, Debug and SceneManager, which can't be had here.
// Settings come from the environment: UNITY_PERSISTENT_DATA_PATH (default <working dir>/data)
// and UNITY_APP_VERSION (default "1.0"). Log lines and opened URLs go to the console.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string version
		{
			get { string v = Environment.GetEnvironmentVariable("UNITY_APP_VERSION"); return string.IsNullOrEmpty(v) ? "1.0" : v; }
		}
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		/// <summary>OnApplicationQuit to every behaviour, then EngineHost.Running is false.</summary>
		public static void Quit() { EngineHost.Quit(); }
		/// <summary>The scene registered under this name is built at the start of the next frame.</summary>
		public static AsyncOperation LoadLevelAsync(string name) { return EngineHost.LoadAsync(name); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>Empty: the game's scripts import this namespace but call nothing in it.</summary>
	public static class SceneManager { }
}
