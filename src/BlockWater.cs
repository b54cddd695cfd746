/*
 * Builds water as a box whose upper edges sit waterHeightMod below the top of the cell. BlockData
 * adds only the top face, and only when the block above is absent or not solid on its down side.
 * Each face override adds four corners, then calls AddQuadTriangles, then appends that face's UVs.
 * All of them use halfVoxSizeX for every axis.
 */
using UnityEngine;
using System.Collections.Generic;
using CydaTec;

[System.Serializable]
public class BlockWater : Block {
	/// <summary>
	/// This negative offset is added to every upper vertex. With halfVoxSizeX at 0.5, the surface
	/// of a block at y = 10 lies at 10 + 0.5 - 0.2 = 10.3.
	/// </summary>
	private float waterHeightMod = -.2f;
	public BlockWater() : base() {

	}

    public override bool IsSolid(Direction direction) {
        return false;
    }

	public override bool IsWater() {
		return true;
	}

	public override MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData) {
		// The flag is reset on the passed-in MeshData before faces are added, since another
		// block's BlockData may have set it to true (the torch does).
		meshData.useRenderDataForCol = false;
        // Side and bottom faces are never requested here, so water cells next to each other
        // produce no walls between them. Only an open top produces geometry.
        if (chunk.GetBlock(x, y + 1, z) == null || !chunk.GetBlock(x, y + 1, z).IsSolid(Direction.down)) {
            meshData = FaceDataUp(chunk, x, y, z, meshData);
        }

        return meshData;
    }

	public override MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData) {
		// Corners run (x-h, z+h), (x+h, z+h), (x+h, z-h), (x-h, z-h), all at the lowered height.
		meshData.AddVertex(new Vector3 (x - halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3 (x + halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3 (x + halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3 (x - halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z - halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.up));
		return meshData;
	}

    public override MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData) {
        // The bottom face keeps the full cell depth; only upper edges use waterHeightMod.
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.down));
        return meshData;
    }

    public override MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + halfVoxSizeX));
        // The upper edge is lowered to match the top face so a side wall meets the surface. At y =
        // 10 it spans 9.5 to 10.3 when halfVoxSizeX is 0.5.
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.north));
        return meshData;
    }

    public override MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.east));
        return meshData;
    }

    public override MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.south));
        return meshData;
    }

    public override MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData) {
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z + halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeX + waterHeightMod, z - halfVoxSizeX));
        meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeX, z - halfVoxSizeX));
        meshData.AddQuadTriangles();
        meshData.uv.AddRange(FaceUVs(Direction.west));
        return meshData;
    }


    /// <summary>
    /// Water tiles sit in row 11, one column per face, from 0 for up to 5 for west.
    /// </summary>
    public override Tile TexturePosition(Direction direction) {
        Tile tile = new Tile();
        switch (direction) {
            case Direction.up:
                tile.x = 0;
                tile.y = 11;
                break;
            case Direction.down:
                tile.x = 1;
                tile.y = 11;
                break;
            case Direction.north:
                tile.x = 2;
                tile.y = 11;
                break;
            case Direction.east:
                tile.x = 3;
                tile.y = 11;
                break;
            case Direction.south:
                tile.x = 4;
                tile.y = 11;
                break;
            case Direction.west:
                tile.x = 5;
                tile.y = 11;
                break;
        }
        return tile;
    }
}
