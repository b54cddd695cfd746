/*
 * Draws the block as two flat planes crossing at the centre of the cell instead of a cube. The
 * north and south quads lie on the plane through z, the east and west quads on the plane through
 * x, and the top and bottom add nothing. The block is transparent, not solid, does not collide and
 * reports IsGrass.
 */
using UnityEngine;
using System.Collections.Generic;
using CydaTec;

[System.Serializable]
public class BlockWheat : Block {

    public BlockWheat() : base() {
    }

    public override bool IsTransparent() {
        return true;
    }

    public override bool IsSolid(Direction direction) {
        return false;
    }

	public override bool IsGrass() {
		return true;
	}

	public override bool ShouldCollide ()
	{
		return false;
	}

    /// <summary>
    /// The face methods here sample only the side entries (column 7, row 19), since the up and down
    /// methods emit no geometry.
    /// </summary>
    public override Tile TexturePosition(Direction direction) {
        Tile tile = new Tile();
        switch (direction) {
            case Direction.up:
                tile.x = 7;
                tile.y = 30;
                break;
            case Direction.down:
                tile.x = 7;
                tile.y = 30;
                break;
            case Direction.north:
                tile.x = 7;
                tile.y = 19;
                break;
            case Direction.east:
                tile.x = 7;
                tile.y = 19;
                break;
            case Direction.south:
                tile.x = 7;
                tile.y = 19;
                break;
            case Direction.west:
                tile.x = 7;
                tile.y = 19;
                break;
        }
        return tile;
    }

	/// <summary>
	/// Returning meshData unchanged keeps the vertex, triangle and UV lists in step; no quad is
	/// added for the top or bottom.
	/// </summary>
	public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData) {
        return meshData;
    }

    public override MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData) {
        return meshData;
    }

    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // These are the same four points as the south quad in reverse horizontal order. The two
        // therefore have opposite winding, so when both are emitted the centre plane shows from
        // either side.
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));
        return meshData;
    }

    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // The plane through x at the block centre spans z - h to z + h. West below uses the same
        // corners in reverse order.
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));
        return meshData;
    }

    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // Mirror of the north quad on the same plane.
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX, z));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));
        return meshData;
    }

    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // Back side of the east plane.
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y + halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }
}
