using CydaTec;
using System;

/// <summary>
/// An empty cell: it draws nothing and is not solid, so its neighbours show their faces.
/// </summary>
[Serializable]
public class BlockAir : Block
{
	public BlockAir() : base()
	{
	}

	public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		return meshData;
	}

	public override bool IsSolid(Direction direction)
	{
		return false;
	}
}
