// Plain stand-in for Unity's UI controls (Selectable, Button, Toggle, ScrollRect), which can't be
// had here. The host clicks a control with HostClick, which acts only while the control is active
// and enabled, as a tap would.
using System;
using System.Collections.Generic;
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
		private ToggleGroup m_Group;

		/// <summary>Setting a new value raises onValueChanged; one turned on turns the others of its group off.</summary>
		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn == value) {
					return;
				}
				m_IsOn = value;
				if (value && m_Group != null) {
					foreach (Toggle other in m_Group.toggles) {
						if (other != this) {
							other.isOn = false;
						}
					}
				}
				onValueChanged.Invoke(value);
			}
		}

		public ToggleGroup group {
			set {
				m_Group?.toggles.Remove(this);
				m_Group = value;
				m_Group?.toggles.Add(this);
			}
		}

		public void OnSubmit(BaseEventData eventData) { HostClick(); }

		/// <summary>In a group a toggle that is on stays on: switch-off is not allowed.</summary>
		protected override void Press() {
			if (!m_IsOn || m_Group == null) {
				isOn = !isOn;
			}
		}
	}

	/// <summary>Toggles of which one is on.</summary>
	public class ToggleGroup : MonoBehaviour
	{
		[NonSerialized] internal readonly List<Toggle> toggles = new List<Toggle>();
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition;
	}
}
