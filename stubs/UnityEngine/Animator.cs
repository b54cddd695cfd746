// Plain stand-in for Unity's Animator and ParticleSystem, which can't be had here: nothing
// animates; the Animator keeps the parameters it is given.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		/// <summary>A stable hash of the name (FNV-1a), the same in every run.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetTrigger(int id) { parameters[id] = true; }
	}

	public class ParticleSystem : Component { }
}
