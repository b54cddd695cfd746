using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockSandCobble : Block
{

    /// <summary>
    /// Maps a plain block's faces to tile x 0 to 5 on row 11, one column per direction in the order
    /// up, down, north, east, south, west. All other behaviour comes from Block.
    /// </summary>
    public BlockSandCobble():base()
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
                tile.y = 11;
                break;

            case Direction.down:
                tile.x = 1;
                tile.y = 11;
                break;

            case Direction.north:
                tile.x = 2;
                tile.y = 11;
                break;

            case Direction.east:
                tile.x = 3;
                tile.y = 11;
                break;

            case Direction.south:
                tile.x = 4;
                tile.y = 11;
                break;

            case Direction.west:
                tile.x = 5;
                tile.y = 11;
                break;
        }

        return tile;
    }
}
