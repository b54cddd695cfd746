/*
 * Describes a flammable, transparent plant block with no solid sides and no collision that reports
 * IsGrass true. It is drawn as two crossed vertical quads through the block centre instead of a
 * cube. The top and bottom face methods add nothing, and each of the four side methods adds one
 * quad.
 */
using CydaTec;
using System;
using UnityEngine;

[Serializable]
public class BlockRose : Block
{
    public BlockRose() : base()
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

    public override bool IsGrass()
    {
        return true;
    }

    public override bool ShouldCollide()
    {
        return false;
    }

    public override bool IsFlammable()
    {
        return true;
    }

    /// <summary>
    /// All four side directions share one tile. Up and down share another, which these face
    /// overrides never request through FaceUVs.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 11;
                tile.y = 30;
                break;

            case Direction.down:
                tile.x = 11;
                tile.y = 30;
                break;

            case Direction.north:
                tile.x = 11;
                tile.y = 19;
                break;

            case Direction.east:
                tile.x = 11;
                tile.y = 19;
                break;

            case Direction.south:
                tile.x = 11;
                tile.y = 19;
                break;

            case Direction.west:
                tile.x = 11;
                tile.y = 19;
                break;
        }

        return tile;
    }

    /// <summary>
    /// Returning the mesh unchanged drops the top face entirely.
    /// </summary>
    public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }

    public override MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        return meshData;
    }

    /// <summary>
    /// Builds a quad in the plane z through the block centre, extending halfVoxSizeX each way in x
    /// and y. For example, at (4,2,7) with a half size of 0.5, x runs from 3.5 to 4.5 and y from
    /// 1.5 to 2.5, all at z 7.
    /// </summary>
    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));

        return meshData;
    }

    /// <summary>
    /// The east and west quads lie in the plane x through the centre, crossing the north-south pair
    /// at right angles.
    /// </summary>
    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        return meshData;
    }

    /// <summary>
    /// Uses the north quad's plane with its vertices in reverse order, so the triangles wind the
    /// other way and the quad faces the opposite side.
    /// </summary>
    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        return meshData;
    }

    /// <summary>
    /// Reverses the east quad's vertex order, giving the opposite-facing side of the same plane.
    /// </summary>
    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        return meshData;
    }
}
