using System;

/// <summary>
/// A tree trunk; it burns. Atlas row 15, columns 0 to 5, one per face.
/// </summary>
[Serializable]
public class BlockBark : Block
{
	public BlockBark() : base()
	{
	}

	public override Tile TexturePosition(Direction direction)
	{
		Tile tile = base.TexturePosition(direction);
		tile.y = 15;
		return tile;
	}

	public override bool IsFlammable()
	{
		return true;
	}
}
