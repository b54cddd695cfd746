/*
 * Defines a block that is transparent, not solid, does not collide, is flammable and reports
 * itself as grass. It is drawn as two crossed vertical quads through the block's centre instead of
 * a cube. Each mesh builder appends geometry to the MeshData passed in and returns it. The up and
 * down builders add nothing. The north and south builders draw one plane running along x, and the
 * east and west builders draw one plane running along z, each pair listing the same corners in
 * opposite order. Every quad gets its texture coordinates from FaceUVs for its direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using CydaTec;

[Serializable]
public class BlockFlower : Block
{
    public BlockFlower()
        : base()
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
    /// Top and bottom map to atlas tile (2,14) and the four sides to (1,14). Only the side
    /// directions are ever passed to FaceUVs in this class, because the up and down builders emit
    /// nothing. Any other Direction value returns the Tile as constructed.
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
                tile.x = 1;
                tile.y = 14;
                break;
            case Direction.east:
                tile.x = 1;
                tile.y = 14;
                break;
            case Direction.south:
                tile.x = 1;
                tile.y = 14;
                break;
            case Direction.west:
                tile.x = 1;
                tile.y = 14;
                break;
        }

        return tile;
    }

    /// <summary>
    /// Returns the mesh unchanged, so the cross has no horizontal cap. FaceDataDown does the same.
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
    /// Adds a quad in the plane z = block centre rather than on the north boundary. It spans
    /// ±halfVoxSizeX in both x and y, so the y extent also uses the X half size. For x=3, y=5, z=7
    /// and a half size of 0.5, the corners are (3.5,4.5,7), (3.5,5.5,7), (2.5,5.5,7) and
    /// (2.5,4.5,7). The four UVs are appended straight after the four vertices so the uv list stays
    /// aligned with the vertices.
    /// </summary>
    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3((x + halfVoxSizeX), (y - halfVoxSizeX), z));
        meshData.AddVertex(new Vector3((x + halfVoxSizeX), (y + halfVoxSizeX), z));
        meshData.AddVertex(new Vector3((x - halfVoxSizeX), (y + halfVoxSizeX), z));
        meshData.AddVertex(new Vector3((x - halfVoxSizeX), (y - halfVoxSizeX), z));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));

        return meshData;
    }

    /// <summary>
    /// Adds the second plane of the cross at x = block centre, spanning ±halfVoxSizeX in y and z.
    /// </summary>
    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex( new Vector3(x, y - halfVoxSizeX, (z - halfVoxSizeX)));
        meshData.AddVertex( new Vector3(x, y + halfVoxSizeX, (z - halfVoxSizeX)));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX,(z + halfVoxSizeX)));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX,(z + halfVoxSizeX)));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));

        return meshData;
    }

    /// <summary>
    /// Covers the same plane as FaceDataNorth with the corners in reverse order, giving the
    /// opposite winding so the plane is also drawn from the other side.
    /// </summary>
    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3((x - halfVoxSizeX), (y - halfVoxSizeX),z));
        meshData.AddVertex(new Vector3((x - halfVoxSizeX), (y + halfVoxSizeX),z));
        meshData.AddVertex(new Vector3((x + halfVoxSizeX), (y + halfVoxSizeX),z));
        meshData.AddVertex(new Vector3((x + halfVoxSizeX), (y - halfVoxSizeX),z));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));

        return meshData;
    }

    /// <summary>
    /// Same plane as FaceDataEast with the corner order reversed, for the opposite winding.
    /// </summary>
    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
    {
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, (z + halfVoxSizeX)));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, (z + halfVoxSizeX)));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, (z - halfVoxSizeX)));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, (z - halfVoxSizeX)));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));

        return meshData;
    }
}
