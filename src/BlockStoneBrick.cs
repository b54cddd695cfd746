/*
 * Describes a plain cube block textured with six consecutive tiles from row 19 of the atlas; all
 * other behaviour comes from Block.
 */
using UnityEngine;


/// <summary>
/// Stone brick block
/// </summary>
[System.Serializable]
public class BlockStoneBrick : Block {

    public BlockStoneBrick() {
    }

    /// <summary>
    /// Columns 0 to 5 map to up, down, north, east, south and west. An unlisted Direction returns
    /// the Tile as constructed.
    /// </summary>
    public override Block.Tile TexturePosition(Block.Direction direction) {
        Block.Tile tile = new Block.Tile();
        switch (direction) {
            case Block.Direction.up:
                tile.x = 0;
                tile.y = 19;
                break;
            case Block.Direction.down:
                tile.x = 1;
                tile.y = 19;
                break;
            case Block.Direction.north:
                tile.x = 2;
                tile.y = 19;
                break;
            case Block.Direction.east:
                tile.x = 3;
                tile.y = 19;
                break;
            case Block.Direction.south:
                tile.x = 4;
                tile.y = 19;
                break;
            case Block.Direction.west:
                tile.x = 5;
                tile.y = 19;
                break;
        }

        return tile;
    }

}
