using UnityEngine;

/// <summary>
/// Tracks whether the application has focus; looking and moving stop while it does not.
/// </summary>
public class DetectFocus : MonoBehaviour
{
	public static bool focused = true;

	void OnApplicationFocus(bool hasFocus)
	{
		focused = hasFocus;
	}
}
