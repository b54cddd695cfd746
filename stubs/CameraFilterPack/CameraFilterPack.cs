// Plain stand-ins for the Camera Filter Pack image effects, which can't be had here. Nothing is
// drawn; they hold enabled and the fields the game sets.
using UnityEngine;

public class CameraFilterPack_AAA_WaterDrop : MonoBehaviour
{
	public float Distortion;
}

public class CameraFilterPack_Colors_Adjust_ColorRGB : MonoBehaviour { }

public class CameraFilterPack_Light_Water : MonoBehaviour { }
