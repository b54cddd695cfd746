using TMPro;
using UnityEngine;

public static class UIUtils
{
	/// <summary>
	/// True while a text field has focus, so typing does not also move or jump the player.
	/// </summary>
	public static bool AnyInputActive()
	{
		foreach (TMP_InputField field in Object.FindObjectsOfType<TMP_InputField>())
		{
			if (field.isFocused)
				return true;
		}
		return false;
	}
}
