// Plain stand-in for Unity's Rigidbody and ForceMode, which can't be had here: nothing simulates
// it, so it is never kinematic and a force changes nothing.
namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	public class Rigidbody : Component
	{
		public bool isKinematic { get; }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { }
	}
}
