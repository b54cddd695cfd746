/*
 * A flammable cube block that takes each of its six faces from its own tile on row 0 of the atlas,
 * columns 6 through 11.
 */
using System;

[Serializable]
public class BlockCrate : Block
{
    public BlockCrate()
    {
    }

    /// <summary>
    /// The columns follow the order up, down, north, east, south, west. BlockBrick and
    /// BlockCrosshatch use the same order from a configurable start.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 6;
                tile.y = 0;
                break;
            case Direction.down:
                tile.x = 7;
                tile.y = 0;
                break;
            case Direction.north:
                tile.x = 8;
                tile.y = 0;
                break;
            case Direction.east:
                tile.x = 9;
                tile.y = 0;
                break;
            case Direction.south:
                tile.x = 10;
                tile.y = 0;
                break;
            case Direction.west:
                tile.x = 11;
                tile.y = 0;
                break;
        }
        return tile;
    }

    public override bool IsFlammable()
    {
        return true;
    }
}
