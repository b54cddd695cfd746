/*
 * Defines a block that overrides only TexturePosition, taking its six face tiles from atlas row 7.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class BlockGravel : Block
{
    public BlockGravel()
    {

    }

    /// <summary>
    /// Uses columns 0 to 5 for up, down, north, east, south and west. Any other Direction value
    /// returns the Tile as constructed.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();
        switch (direction)
        {
            case Direction.up:
                tile.x = 0;
                tile.y = 7;
                break;
            case Direction.down:
                tile.x = 1;
                tile.y = 7;
                break;
            case Direction.north:
                tile.x = 2;
                tile.y = 7;
                break;
            case Direction.east:
                tile.x = 3;
                tile.y = 7;
                break;
            case Direction.south:
                tile.x = 4;
                tile.y = 7;
                break;
            case Direction.west:
                tile.x = 5;
                tile.y = 7;
                break;
        }

        return tile;
    }

}
