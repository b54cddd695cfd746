/*
 * Describes a cube block whose six face tiles are chosen when it is built. The caller gives a
 * start cell, and the other five faces use the next five cells to its right in the same row.
 */
using UnityEngine;

/// <summary>
/// Sparkle block
/// </summary>
[System.Serializable]
public class BlockSparkle : Block {

    /// <summary>
    /// These are ordinary fields of a serializable class, so the chosen tile origin is saved with
    /// the block.
    /// </summary>
    int startX;
    int startY;

    public BlockSparkle(int startX, int startY) {
        this.startX = startX;
        this.startY = startY;
    }

    public override Block.Tile TexturePosition(Block.Direction direction) {
        Block.Tile tile = new Block.Tile();

        // With startX 6 and startY 3, up uses (6, 3), north (8, 3) and west (11, 3), so startX + 5
        // must still be a column of the atlas.
        switch (direction) {
            case Block.Direction.up:
                tile.x = startX;
                tile.y = startY;
                break;
            case Block.Direction.down:
                tile.x = startX + 1;
                tile.y = startY;
                break;
            case Block.Direction.north:
                tile.x = startX + 2;
                tile.y = startY;
                break;
            case Block.Direction.east:
                tile.x = startX + 3;
                tile.y = startY;
                break;
            case Block.Direction.south:
                tile.x = startX + 4;
                tile.y = startY;
                break;
            case Block.Direction.west:
                tile.x = startX + 5;
                tile.y = startY;
                break;
        }

        return tile;
    }
}
