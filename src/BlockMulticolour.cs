/*
 * Defines a block type whose row and first column come from the constructor, so one class can
 * cover several six-tile strips of texture. Each face steps one column along from that start.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockMulticolour : Block
{
    /// <summary>
    /// Serialized with the block, so the chosen strip survives a save and reload.
    /// </summary>
    int startX;
    int startY;

    public BlockMulticolour(int startX, int startY)
    {
        this.startX = startX;
        this.startY = startY;

       
    }
    
    /// <summary>
    /// Example: startX 12 and startY 4 map up to (12,4), north to (14,4) and west to (17,4).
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
