/*
 * Defines a transparent block that is not solid on any side and takes its face tiles from atlas
 * row 1.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockGlass : Block
{
    public BlockGlass()
    {

    }

    /// <summary>
    /// Uses columns 0 to 5 in the order up, down, north, east, south, west, so each face has its
    /// own tile. Any other Direction value returns the Tile as constructed.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();
        switch (direction)
        {
            case Direction.up:
                tile.x = 0;
                tile.y = 1;
                break;
            case Direction.down:
                tile.x = 1;
                tile.y = 1;
                break;
            case Direction.north:
                tile.x = 2;
                tile.y = 1;
                break;
            case Direction.east:
                tile.x = 3;
                tile.y = 1;
                break;
            case Direction.south:
                tile.x = 4;
                tile.y = 1;
                break;
            case Direction.west:
                tile.x = 5;
                tile.y = 1;
                break;
        }

        return tile;
    }

    public override bool IsTransparent()
    {
        return true;
    }

    public override bool IsSolid(Direction dir)
    {
        return false;
    }
}
