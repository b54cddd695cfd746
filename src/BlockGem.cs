/*
 * Defines a transparent block that is not solid on any side. All six of its face tiles come from
 * one atlas row, starting at a column and row given when the block is constructed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class BlockGem : Block
{
    /// <summary>
    /// Atlas start position. TexturePosition keeps y at startY and adds 0 to 5 to startX in the
    /// order up, down, north, east, south, west, so with startX = 10 the west face uses column 15.
    /// </summary>
    int startX;
    int startY;
    public BlockGem(int startX, int startY)
    {
        this.startX = startX;
        this.startY = startY;
    }

    public override bool IsTransparent()
    {
        return true;
    }

    public override bool IsSolid(Direction direction)
    {
        return false;
    }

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
