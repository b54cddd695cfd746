// Plain stand-in for TextMesh Pro (TextMeshProUGUI, TMP_InputField), which can't be had here.
// Nothing is drawn. A field has focus after a host click; HostType types into it and
// ends the edit.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TextMeshProUGUI : Graphic
	{
		public string text = "";
	}

	public class TMP_InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		public string text = "";
		public SubmitEvent onEndEdit = new SubmitEvent();

		private static TMP_InputField focused;

		static TMP_InputField() { EngineHost.Resetting += () => focused = null; }

		/// <summary>For the host: the field that has focus, or null.</summary>
		public static TMP_InputField Focused { get { return focused; } }

		public bool isFocused { get { return focused == this; } }

		protected override void Press() { focused = this; }

		/// <summary>For the host: types the text and ends the edit, which drops the focus.</summary>
		public void HostType(string value)
		{
			text = value;
			if (focused == this) {
				focused = null;
			}
			onEndEdit.Invoke(value);
		}

		void OnDisable()
		{
			if (focused == this) {
				focused = null;
			}
		}
	}
}
