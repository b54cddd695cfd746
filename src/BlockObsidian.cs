using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockObsidian : Block
{

    /// <summary>
    /// Maps a plain block's faces to tile x 42 to 47 on row 7, one column per direction in the
    /// order up, down, north, east, south, west. Every other behaviour comes from the base Block.
    /// </summary>
    public BlockObsidian():base()
    {
        
    }
    
    public override Tile TexturePosition(Direction direction)
    {
        // An unmatched direction returns this tile unchanged.
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 42;
                tile.y = 7;
                break;

            case Direction.down:
                tile.x = 43;
                tile.y = 7;
                break;

            case Direction.north:
                tile.x = 44;
                tile.y = 7;
                break;

            case Direction.east:
                tile.x = 45;
                tile.y = 7;
                break;

            case Direction.south:
                tile.x = 46;
                tile.y = 7;
                break;

            case Direction.west:
                tile.x = 47;
                tile.y = 7;
                break;
        }

        return tile;
    }
}
