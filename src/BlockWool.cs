/*
 * A flammable block whose tile row and starting column come from the constructor, so one class
 * serves several variants. The faces read six consecutive columns from startX. Example: startX 6,
 * startY 2 gives up (6,2), down (7,2) and so on up to west (11,2).
 */
using UnityEngine;
using CydaTec;

[System.Serializable]
public class BlockWool : Block {
	/// <summary>
	/// These are plain fields, so the chosen tiles are stored with the block when it is saved.
	/// </summary>
	int startX;
	int startY;
    public BlockWool(int startX, int startY) : base() {
		this.startX = startX;
		this.startY = startY;
    }

    public override bool IsFlammable() {
        return true;
    }

    public override Tile TexturePosition(Direction direction) {
        Tile tile = new Tile();

        switch (direction) {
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
