// Plain stand-in for Unity's UnityEngine.Events (UnityEvent, UnityAction), which can't be had here.
// Listeners are one multicast delegate, so a cloned event (Instantiate copies the event object)
// keeps the same calls, and listeners added to the clone stay on the clone.
using System;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		private UnityAction calls;

		public void AddListener(UnityAction call) { calls += call; }
		public void Invoke() { if (calls != null) calls(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private UnityAction<T0> calls;

		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
	}
}
