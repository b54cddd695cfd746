/*
 * Defines a block that overrides only TexturePosition, taking its face tiles from atlas row 6
 * starting at column 42.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class BlockLava : Block
{
    public BlockLava()
    {

    }

    /// <summary>
    /// Uses columns 42 to 47 in the order up, down, north, east, south, west, so the south face
    /// uses column 46.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();
        switch (direction)
        {
            case Direction.up:
                tile.x = 42;
                tile.y = 6;
                break;
            case Direction.down:
                tile.x = 43;
                tile.y = 6;
                break;
            case Direction.north:
                tile.x = 44;
                tile.y = 6;
                break;
            case Direction.east:
                tile.x = 45;
                tile.y = 6;
                break;
            case Direction.south:
                tile.x = 46;
                tile.y = 6;
                break;
            case Direction.west:
                tile.x = 47;
                tile.y = 6;
                break;
        }

        return tile;
    }
}
