/*
 * Describes a transparent, non-solid, non-colliding block that reports IsGrass true. It is drawn
 * as two vertical quads crossing at the block centre, with no top or bottom. The side faces use
 * one shared tile, and the top and bottom entries share another. The inherited halfVoxSizeX sets
 * how far each quad extends from the centre.
 */
using CydaTec;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BlockSeaweed : Block
{
    public BlockSeaweed() : base()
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
    public override Tile TexturePosition(Direction direction)
    {
        // An unmatched direction returns this tile unchanged.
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
                tile.x = 5;
                tile.y = 14;
                break;

            case Direction.east:
                tile.x = 5;
                tile.y = 14;
                break;

            case Direction.south:
                tile.x = 5;
                tile.y = 14;
                break;

            case Direction.west:
                tile.x = 5;
                tile.y = 14;
                break;
        }

        return tile;
    }

    /// <summary>
    /// No top quad is added, so the block is visible only through its four vertical side quads.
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
    /// The + 0 keeps the quad in the plane z through the block centre. With halfVoxSizeX 0.5 at
    /// (0,0,0), the corners are (0.5,-0.5,0), (0.5,0.5,0), (-0.5,0.5,0) and (-0.5,-0.5,0).
    /// </summary>
    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + 0));

        // Vertices, then triangles, then UVs: the same order used by every side face in this
        // class.
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));

        return meshData;
    }

    /// <summary>
    /// Lies in the plane x through the centre, perpendicular to the north and south quads.
    /// </summary>
    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z + halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        return meshData;
    }

    /// <summary>
    /// Reverses the north quad's vertex order on the same plane, so its triangles face the opposite
    /// way.
    /// </summary>
    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z + 0));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + 0));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        return meshData;
    }

    /// <summary>
    /// Mirrors the east quad's vertex order in the same plane, producing its opposite-facing side.
    /// </summary>
    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + 0, y - halfVoxSizeX, z - halfVoxSizeX));
        
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        return meshData;
    }
}
