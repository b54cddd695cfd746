// Plain stand-in for Unity's UI controls (Selectable, Button, Toggle, ScrollRect), which can't be
// had here. The host clicks a control with HostClick, which acts only while the control is active
// and enabled, as a tap would.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : MonoBehaviour
	{
		public Graphic targetGraphic;

		/// <summary>Selection is only a highlight here.</summary>
		public virtual void Select() { }

		/// <summary>For the host: a tap on the control; false when it is inactive or disabled.</summary>
		public bool HostClick()
		{
			if (!isActiveAndEnabled) {
				return false;
			}
			Press();
			return true;
		}

		protected virtual void Press() { }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		protected override void Press() { onClick.Invoke(); }
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		private bool m_IsOn;

		/// <summary>Setting a new value raises onValueChanged.</summary>
		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn == value) {
					return;
				}
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnSubmit(BaseEventData eventData) { HostClick(); }

		protected override void Press() { isOn = !isOn; }
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition;
	}
}
