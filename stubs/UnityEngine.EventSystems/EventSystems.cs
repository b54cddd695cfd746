// Plain stand-in for Unity's UnityEngine.EventSystems, which can't be had here: only the event
// data that Toggle.OnSubmit takes.
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }
}
