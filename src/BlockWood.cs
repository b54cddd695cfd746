/*
 * An ordinary block that is flammable and takes its face tiles from row 4. The columns run 0 to 5
 * in the order up, down, north, east, south, west, and everything else comes from Block.
 */
using UnityEngine;
using CydaTec;

[System.Serializable]
public class BlockWood : Block {

    public BlockWood() : base() {
    }

    public override Tile TexturePosition(Direction direction) {
        Tile tile = new Tile();
        switch (direction) {
            case Direction.up:
                tile.x = 0;
                tile.y = 4;
                break;
            case Direction.down:
                tile.x = 1;
                tile.y = 4;
                break;
            case Direction.north:
                tile.x = 2;
                tile.y = 4;
                break;
            case Direction.east:
                tile.x = 3;
                tile.y = 4;
                break;
            case Direction.south:
                tile.x = 4;
                tile.y = 4;
                break;
            case Direction.west:
                tile.x = 5;
                tile.y = 4;
                break;
        }
        return tile;
    }

    public override bool IsFlammable() {
        return true;
    }
}
