using System;
using UnityEngine;
using CydaTec;

/// <summary>
/// The base block, a mud cube. Subclasses change its shape, texture and physics; a face is built
/// only where the neighbour does not cover it.
/// </summary>
[Serializable]
public class Block
{
	public enum Direction { north, east, south, west, up, down };

	[Serializable]
	public struct Tile { public int x; public int y; };

	/// <summary>
	/// One atlas tile as a fraction of the texture: 48 columns, 60 rows.
	/// </summary>
	const float tileSizeX = 1f / 48f;
	const float tileSizeY = 1f / 60f;

	/// <summary>
	/// Set on every new block and kept through a save, so Save stores it; SetBlocksUnmodified
	/// clears it on generated terrain.
	/// </summary>
	public bool changed = true;
	public bool isFire;

	protected float halfVoxSizeX = 0.5f, halfVoxSizeY = 0.5f;

	public Block()
	{
	}

	public virtual MeshData BlockData(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.useRenderDataForCol = true;
		return Faces(chunk, x, y, z, meshData, chunk.GetBlock);
	}

	/// <summary>
	/// The same faces inside the cloud's own grid, where all beyond it is open sky; render data
	/// only.
	/// </summary>
	public virtual MeshData CloudData(Cloud cloud, int x, int y, int z, MeshData meshData)
	{
		meshData.useRenderDataForCol = false;
		return Faces(null, x, y, z, meshData, (bx, by, bz) =>
			Cloud.InRangeX(bx) && Cloud.InRangeY(by) && Cloud.InRangeZ(bz) ? cloud.blocks[bx, by, bz] : null);
	}

	/// <summary>
	/// Adds each face whose neighbour is empty or not solid on the touching side.
	/// </summary>
	MeshData Faces(Chunk chunk, int x, int y, int z, MeshData meshData, Func<int, int, int, Block> get)
	{
		if(Open(get(x, y + 1, z), Direction.down))
			meshData = FaceDataUp(chunk, x, y, z, meshData);
		if(Open(get(x, y - 1, z), Direction.up))
			meshData = FaceDataDown(chunk, x, y, z, meshData);
		if(Open(get(x, y, z + 1), Direction.south))
			meshData = FaceDataNorth(chunk, x, y, z, meshData);
		if(Open(get(x + 1, y, z), Direction.west))
			meshData = FaceDataEast(chunk, x, y, z, meshData);
		if(Open(get(x, y, z - 1), Direction.north))
			meshData = FaceDataSouth(chunk, x, y, z, meshData);
		if(Open(get(x - 1, y, z), Direction.east))
			meshData = FaceDataWest(chunk, x, y, z, meshData);

		return meshData;
	}

	static bool Open(Block neighbour, Direction side)
	{
		return neighbour == null || !neighbour.IsSolid(side);
	}

	public virtual MeshData FaceDataUp(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.up));
		return meshData;
	}

	public virtual MeshData FaceDataDown(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.down));
		return meshData;
	}

	public virtual MeshData FaceDataNorth(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.north));
		return meshData;
	}

	public virtual MeshData FaceDataEast(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.east));
		return meshData;
	}

	public virtual MeshData FaceDataSouth(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x + halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.south));
		return meshData;
	}

	public virtual MeshData FaceDataWest(Chunk chunk, int x, int y, int z, MeshData meshData)
	{
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z + halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y + halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddVertex(new Vector3(x - halfVoxSizeX, y - halfVoxSizeY, z - halfVoxSizeX));
		meshData.AddQuadTriangles();
		meshData.uv.AddRange(FaceUVs(Direction.west));
		return meshData;
	}

	/// <summary>
	/// Mud: atlas row 9, columns 0 to 5 for up, down, north, east, south and west.
	/// </summary>
	public virtual Tile TexturePosition(Direction direction)
	{
		Tile tile = new Tile();
		// The enum runs north, east, south, west, up, down, so +2 wraps it onto columns 2..5, 0, 1.
		tile.x = ((int)direction + 2) % 6;
		tile.y = 9;
		return tile;
	}

	/// <summary>
	/// The tile's four corners in the order the face vertices run: bottom right, top right, top
	/// left, bottom left.
	/// </summary>
	public virtual Vector2[] FaceUVs(Direction direction)
	{
		Tile tile = TexturePosition(direction);
		float u = tileSizeX * tile.x, v = tileSizeY * tile.y;

		return new Vector2[] {
			new Vector2(u + tileSizeX, v),
			new Vector2(u + tileSizeX, v + tileSizeY),
			new Vector2(u, v + tileSizeY),
			new Vector2(u, v)
		};
	}

	public virtual bool IsSolid(Direction direction)
	{
		return true;
	}

	public virtual bool IsTransparent()
	{
		return false;
	}

	public virtual bool ShouldCollide()
	{
		return true;
	}

	public virtual bool IsWater()
	{
		return false;
	}

	public virtual bool IsGrass()
	{
		return false;
	}

	public virtual bool IsFlammable()
	{
		return false;
	}

	/// <summary>
	/// Called when the block is replaced, so subclasses remove the objects they made.
	/// </summary>
	public virtual void OnDestroy()
	{
	}
}
