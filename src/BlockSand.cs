using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockSand : Block
{

    /// <summary>
    /// Maps a plain block's faces to tile x 0 to 5 on row 5, one column per direction in the order
    /// up, down, north, east, south, west. All other behaviour is inherited.
    /// </summary>
    public BlockSand():base()
    {

    }
    public override Tile TexturePosition(Direction direction)
    {
        // An unmatched direction returns this tile unchanged.
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 0;
                tile.y = 5;
                break;

            case Direction.down:
                tile.x = 1;
                tile.y = 5;
                break;

            case Direction.north:
                tile.x = 2;
                tile.y = 5;
                break;

            case Direction.east:
                tile.x = 3;
                tile.y = 5;
                break;

            case Direction.south:
                tile.x = 4;
                tile.y = 5;
                break;

            case Direction.west:
                tile.x = 5;
                tile.y = 5;
                break;
        }

        return tile;
    }
}
