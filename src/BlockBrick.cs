using System;

/// <summary>
/// A textured cube whose six face tiles sit in one row of the atlas, starting at startX, startY.
/// </summary>
[Serializable]
public class BlockBrick : Block
{
    int startX; // column in the texture atlas where the 6 side tiles start
    int startY; // row in the texture atlas where the 6 side tiles start, counted from bottom left
    
    public BlockBrick(int startX, int startY)
    {
        this.startX = startX;
        this.startY = startY;
    }

    /// <summary>
    /// Tiles run up, down, north, east, south, west from startX; for example startX 3 gives west at
    /// column 8, so startX+5 must stay inside the atlas.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch(direction)
        {
            case Direction.up:
                tile.x = startX;
                tile.y = startY;
                break;
            case Direction.down:
                tile.x = startX+1;
                tile.y = startY;
                break;
            case Direction.north:
                tile.x = startX+2;
                tile.y = startY;
                break;
            case Direction.east:
                tile.x = startX+3;
                tile.y = startY;
                break;
            case Direction.south:
                tile.x = startX+4;
                tile.y = startY;
                break;
            case Direction.west:
                tile.x = startX+5;
                tile.y = startY;
                break;
        }
        return tile;
    }
}
