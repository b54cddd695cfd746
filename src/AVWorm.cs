using UnityEngine;

/// <summary>
/// The path of a cave worm that TerrainGen carves.
/// </summary>
public static class AVWorm
{
	/// <summary>
	/// One random step: up to one block back or forward along each axis.
	/// </summary>
	public static Vector3 RandomNextPos(Vector3 pos)
	{
		return pos + new Vector3(Random.Range(-1, 2), Random.Range(-1, 2), Random.Range(-1, 2));
	}
}
