/*
 * Describes a flammable block that reports no solid side. Its faces map to tile x 0 to 5 of row 3,
 * in the order up, down, north, east, south, west.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockLeaves : Block
{
    public BlockLeaves() : base()
    {
    }
    public override Tile TexturePosition(Direction direction)
    {
        // An unmatched direction leaves this tile as constructed.
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 0;
                tile.y = 3;
                break;

            case Direction.down:
                tile.x = 1;
                tile.y = 3;
                break;

            case Direction.north:
                tile.x = 2;
                tile.y = 3;
                break;

            case Direction.east:
                tile.x = 3;
                tile.y = 3;
                break;

            case Direction.south:
                tile.x = 4;
                tile.y = 3;
                break;

            case Direction.west:
                tile.x = 5;
                tile.y = 3;
                break;
        }

        return tile;
    }

    public override bool IsFlammable()
    {
        return true;
    }

    /// <summary>
    /// Returning false for every direction means face checks on neighbours, like those in
    /// BlockPoop, treat each side of this block as open.
    /// </summary>
    public override bool IsSolid(Direction direction)
    {
        return false;
    }
}
