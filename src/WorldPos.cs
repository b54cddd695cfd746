using System;

/// <summary>
/// A block or chunk position in whole world units; compared by value, so it serves as a
/// dictionary key for chunks and saved blocks.
/// </summary>
[Serializable]
public struct WorldPos
{
	public int x, y, z;

	public WorldPos(int x, int y, int z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}

	public override bool Equals(object obj)
	{
		if(!(obj is WorldPos))
			return false;

		WorldPos pos = (WorldPos)obj;
		return pos.x == x && pos.y == y && pos.z == z;
	}

	public override int GetHashCode()
	{
		return (x * 397 ^ y) * 397 ^ z;
	}
}
