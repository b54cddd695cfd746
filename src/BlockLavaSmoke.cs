/*
 * Defines a block whose six faces take tile x values 42 to 47 in row 6, in the order up, down,
 * north, east, south, west. Meshing and destruction are left to the base Block.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockLavaSmoke : Block
{
    [NonSerialized]
    private GameObject smokeParticles;

    [NonSerialized]
    private static GameObject smokePrefab;


    public BlockLavaSmoke():base()
    {
        
    }
    public override Tile TexturePosition(Direction direction)
    {
        // A direction outside the six cases returns this tile as freshly constructed.
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 42;
                tile.y = 6;
                break;

            case Direction.down:
                tile.x = 43;
                tile.y = 6;
                break;

            case Direction.north:
                tile.x = 44;
                tile.y = 6;
                break;

            case Direction.east:
                tile.x = 45;
                tile.y = 6;
                break;

            case Direction.south:
                tile.x = 46;
                tile.y = 6;
                break;

            case Direction.west:
                tile.x = 47;
                tile.y = 6;
                break;
        }

        return tile;
    }
    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // Delegates straight to the base top face, so nothing is added to or removed from the
        // inherited top-face geometry.
        return base.FaceDataUp(chunk, x, y, z, meshData);
    }

    

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
