/*
 * A see-through, flammable plant block that is never solid, reports IsGrass as true and is left
 * out of collision. Instead of a cube it appends two upright quads that cross at the middle of the
 * cell. North and south lie on the plane z, east and west lie on the plane x, and each direction's
 * UVs are fetched through FaceUVs. The up and down methods hand the mesh back untouched, so
 * nothing is drawn above or below.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockCrabGrass : Block
{
    public BlockCrabGrass()
    {
    }

    public override bool IsTransparent()
    {
        return true;
    }
    public override bool IsSolid(Direction direction)
    {
        return false;
    }
    public override bool ShouldCollide()
    {
        return false;
    }
    public override bool IsGrass()
    {
        return true;
    }
    public override bool IsFlammable()
    {
        return true;
    }
    
    /// <summary>
    /// The top and bottom entries point at tile (2, 14) and every side entry at (0, 14). Only side
    /// directions are passed to FaceUVs by the face methods in this class.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 2;
                tile.y = 14;
                break;
            case Direction.down:
                tile.x = 2;
                tile.y = 14;
                break;
            case Direction.north:
                tile.x = 0;
                tile.y = 14;
                break;
            case Direction.east:
                tile.x = 0;
                tile.y = 14;
                break;
            case Direction.south:
                tile.x = 0;
                tile.y = 14;
                break;
            case Direction.west:
                tile.x = 0;
                tile.y = 14;
                break;
        }
        return tile;
    }

    /// <summary>
    /// Returning meshData as received means no top quad is ever emitted for this block.
    /// </summary>
    public override MeshData FaceDataUp(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }

    public override MeshData FaceDataDown(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }

    public override MeshData FaceDataNorth(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // For a block at the origin with a half size of 0.5, the corners come out as (0.5, -0.5,
        // 0), (0.5, 0.5, 0), (-0.5, 0.5, 0) and (-0.5, -0.5, 0): a square standing on the plane z
        // = 0.
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));
        return meshData;
    }

    public override MeshData FaceDataEast(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));
        return meshData;
    }


    public override MeshData FaceDataSouth(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // South repeats the north corners with x running the other way, so the plane is drawn from
        // its second side too.
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));
        return meshData;
    }


    public override MeshData FaceDataWest(CydaTec.Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        // West walks east's corners in reverse along z, completing the two-sided plane at x that
        // crosses the north-south one.
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }
}
