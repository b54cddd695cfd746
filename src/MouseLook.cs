using System;
using UnityEngine;
using ControlFreak2;

/// <summary>
/// Turns the character about Y with "Mouse X" and tilts the camera about X with "Mouse Y",
/// keeping the tilt within MinimumX..MaximumX degrees.
/// </summary>
[Serializable]
public class MouseLook
{
	public float XSensitivity = 2f;
	public float YSensitivity = 2f;
	public float MinimumX = -90f;
	public float MaximumX = 90f;

	private float pitch;

	public void Init(Transform character, Transform camera)
	{
		pitch = camera.localEulerAngles.x;
		// eulerAngles run 0..360, so a tilt upwards reads above 180
		if (pitch > 180f)
			pitch -= 360f;
	}

	public void LookRotation(Transform character, Transform camera)
	{
		float yRot = CF2Input.GetAxis("Mouse X") * XSensitivity;
		float xRot = CF2Input.GetAxis("Mouse Y") * YSensitivity;

		character.localRotation *= Quaternion.Euler(0f, yRot, 0f);

		pitch -= xRot;
		pitch = Mathf.Clamp(pitch, MinimumX, MaximumX);
		camera.localRotation = Quaternion.Euler(pitch, 0f, 0f);
	}
}
