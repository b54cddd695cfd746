/*
 * Gives a block whose texture row and starting column are chosen at construction, with the six
 * faces reading consecutive columns from that start.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockMetal : Block
{
    /// <summary>
    /// These are ordinary fields of a serializable class, so a saved block keeps the offset it was
    /// created with.
    /// </summary>
    int startX;
    int startY;

    public BlockMetal(int startX, int startY)
    {
        this.startX = startX;
        this.startY = startY;
    }

    /// <summary>
    /// Example: with startX 6 and startY 2, up gives (6,2), east gives (9,2) and west gives (11,2).
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = startX;
                tile.y = startY;
                break;

            case Direction.down:
                tile.x = startX + 1;
                tile.y = startY;
                break;

            case Direction.north:
                tile.x = startX + 2;
                tile.y = startY;
                break;

            case Direction.east:
                tile.x = startX + 3;
                tile.y = startY;
                break;

            case Direction.south:
                tile.x = startX + 4;
                tile.y = startY;
                break;

            case Direction.west:
                tile.x = startX + 5;
                tile.y = startY;
                break;
        }

        return tile;
    }
}
