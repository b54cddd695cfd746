// Plain stand-in for Unity's Animator and ParticleSystem, which can't be had here: nothing
// animates, so the Animator's parameters change nothing.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>A stable hash of the name (FNV-1a), the same in every run.</summary>
		public static int StringToHash(string name)
		{
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public void SetInteger(string name, int value) { }
		public void SetTrigger(int id) { }
	}

	public class ParticleSystem : Component { }
}
