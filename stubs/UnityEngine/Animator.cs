// Plain stand-in for Unity's Animator and ParticleSystem, which can't be had here: nothing
// animates; the Animator keeps the parameters it is given, the ParticleSystem whether it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		Dictionary<int, object> parameters;

		Dictionary<int, object> Parameters { get { return parameters ?? (parameters = new Dictionary<int, object>()); } }

		/// <summary>A stable hash of the name (FNV-1a), the same in every run.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void SetInteger(string name, int value) { Parameters[StringToHash(name)] = value; }
		public int GetInteger(string name) { object v; return Parameters.TryGetValue(StringToHash(name), out v) ? (int)v : 0; }
		public void SetTrigger(int id) { Parameters[id] = true; }
	}

	public class ParticleSystem : Component
	{
		bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}
}
