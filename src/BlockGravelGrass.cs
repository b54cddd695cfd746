/*
 * Defines a block that overrides only TexturePosition, taking its face tiles from atlas row 17
 * starting at column 12.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class BlockGravelGrass : Block
{
    public BlockGravelGrass()
    {

    }

    /// <summary>
    /// Uses columns 12 to 17 in the order up, down, north, east, south, west, so for example the
    /// east face uses column 15.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();
        switch (direction)
        {
            case Direction.up:
                tile.x = 12;
                tile.y = 17;
                break;
            case Direction.down:
                tile.x = 13;
                tile.y = 17;
                break;
            case Direction.north:
                tile.x = 14;
                tile.y = 17;
                break;
            case Direction.east:
                tile.x = 15;
                tile.y = 17;
                break;
            case Direction.south:
                tile.x = 16;
                tile.y = 17;
                break;
            case Direction.west:
                tile.x = 17;
                tile.y = 17;
                break;
        }

        return tile;
    }
}
