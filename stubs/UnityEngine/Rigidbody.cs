// Plain stand-in for Unity's Rigidbody and ForceMode, which can't be had here: it holds the state
// that callers set; nothing simulates it, so a force changes nothing.
namespace UnityEngine
{
	public enum ForceMode { Impulse = 1 }

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { }
	}
}
