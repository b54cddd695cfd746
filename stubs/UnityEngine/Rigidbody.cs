// Plain stand-in for Unity's Rigidbody and ForceMode, which can't be had here: it holds the state
// that callers set; nothing simulates it (an impulse only changes velocity).
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }

		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
		}
	}
}
