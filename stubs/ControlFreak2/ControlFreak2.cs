// Plain stand-in for Control Freak 2's input (CF2Input, TouchButton), which can't be had here.
// The host sets buttons and axes; a change is seen by GetButtonDown/GetButtonUp in the next frame
// only.
using System.Collections.Generic;
using UnityEngine;

namespace ControlFreak2
{
	public static class CF2Input
	{
		private static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
		private static readonly Dictionary<string, int> changeFrames = new Dictionary<string, int>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		static CF2Input()
		{
			EngineHost.Resetting += () => {
				buttons.Clear();
				changeFrames.Clear();
				axes.Clear();
			};
		}

		public static bool GetButton(string name)
		{
			bool pressed;
			return buttons.TryGetValue(name, out pressed) && pressed;
		}

		public static bool GetButtonDown(string name) { return GetButton(name) && ChangedThisFrame(name); }
		public static bool GetButtonUp(string name) { return !GetButton(name) && ChangedThisFrame(name); }

		public static float GetAxis(string name)
		{
			float value;
			return axes.TryGetValue(name, out value) ? value : 0f;
		}

		/// <summary>For the host (and TouchButton): presses or releases a button from the next frame on.</summary>
		public static void SetButton(string name, bool pressed)
		{
			if (GetButton(name) == pressed) {
				return;
			}
			buttons[name] = pressed;
			changeFrames[name] = Time.frameCount + 1;
		}

		/// <summary>For the host: an axis value, held until set again.</summary>
		public static void SetAxis(string name, float value) { axes[name] = value; }

		private static bool ChangedThisFrame(string name)
		{
			int frame;
			return changeFrames.TryGetValue(name, out frame) && frame == Time.frameCount;
		}
	}

	/// <summary>A toggle touch button bound to the CF2Input button named buttonName.</summary>
	public class TouchButton : MonoBehaviour
	{
		public string buttonName = "";

		public void ChangeToggleState(bool toggleState, bool skipAnim) { CF2Input.SetButton(buttonName, toggleState); }
	}
}
