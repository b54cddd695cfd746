/*
 * A plant block that is transparent, non-solid on every side, flammable, reports IsGrass as true
 * and is skipped for collision. It draws as two upright quads crossing through the middle of its
 * cell, not as a cube. The north and south methods each append a quad on the plane z, east and
 * west each append one on the plane x, and up and down return the mesh untouched. Each quad takes
 * its UVs from FaceUVs for its own direction, and this class steers that through TexturePosition.
 */
using System;
using UnityEngine;

[Serializable]
public class BlockBluebell : Block
{
    public BlockBluebell()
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
    public override bool IsFlammable()
    {
        return true;
    }
    public override bool IsGrass()
    {
        return true;
    }
    public override bool ShouldCollide()
    {
        return false;
    }


    /// <summary>
    /// Up and down map to tile (9, 30) and the four sides to (9, 19). The face methods below only
    /// ask FaceUVs for the four side directions.
    /// </summary>
    public override Tile TexturePosition(Direction direction)
    {
        Tile tile = new Tile();

        switch (direction)
        {
            case Direction.up:
                tile.x = 9;
                tile.y = 30;
                break;
            case Direction.down:
                tile.x = 9;
                tile.y = 30;
                break;
            case Direction.north:
                tile.x = 9;
                tile.y = 19;
                break;
            case Direction.east:
                tile.x = 9;
                tile.y = 19;
                break;
            case Direction.south:
                tile.x = 9;
                tile.y = 19;
                break;
            case Direction.west:
                tile.x = 9;
                tile.y = 19;
                break;
        }
        return tile;
    }
    

    /// <summary>
    /// No top face is built: the same meshData goes back unchanged, so the crossed quads stay open
    /// from above.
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
        // With x 3, y 4, z 5 and a halfVoxSizeX of 0.5, the corners are (3.5, 3.5, 5), (3.5, 4.5,
        // 5), (2.5, 4.5, 5) and (2.5, 3.5, 5). The height also uses halfVoxSizeX, so the quad is
        // square.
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
        // These are the same four corners as the north quad, taken in reverse order along x, so
        // the pair covers one plane from both sides.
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
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));

        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }
}
