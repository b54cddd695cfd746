using TMPro;

public static class UIUtils
{
	/// <summary>
	/// True while a text field has focus, so typing does not also move or jump the player.
	/// </summary>
	public static bool AnyInputActive()
	{
		return TMP_InputField.AnyFocused;
	}
}
