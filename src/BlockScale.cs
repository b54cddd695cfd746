/*
 * Gives a block type whose texture strip is picked by the caller. The row and first column are
 * stored at construction, and the faces read six consecutive columns from there.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockScale : Block
{
    /// <summary>
    /// Serialized with the block, so the picked strip is kept across a save and reload.
    /// </summary>
    int startX;
    int startY;

    public BlockScale(int startX, int startY)
    {
        this.startX = startX;
        this.startY = startY;
    }

    /// <summary>
    /// Example: startX 0 and startY 9 map up to (0,9), south to (4,9) and west to (5,9).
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
