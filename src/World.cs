using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CydaTec;

/// <summary>
/// Holds the loaded chunks by their world position, generates new ones through TerrainGen and
/// passes block reads and edits in world coordinates to the chunk that owns them.
/// </summary>
public class World : MonoBehaviour
{
	public string worldName = "world";

	public Dictionary<WorldPos, Chunk> chunks = new Dictionary<WorldPos, Chunk>();

	[SerializeField]
	private GameObject chunkPrefab;

	[SerializeField]
	private Structure[] Trees, PineTrees, Grass, Seaweed;

	private TerrainGen terrainGen;

	/// <summary>
	/// A new chunk stays disabled while it generates, so half-built terrain is neither meshed nor
	/// saved; it is enabled once generated and LoadChunks then asks it to render.
	/// </summary>
	public void CreateChunk(int x, int y, int z)
	{
		if(terrainGen == null)
			terrainGen = new TerrainGen { Trees = Trees, PineTrees = PineTrees, Grass = Grass, Seaweed = Seaweed };

		WorldPos worldPos = new WorldPos(x, y, z);
		GameObject newChunkObject = Instantiate(chunkPrefab, new Vector3(x, y, z), Quaternion.identity);
		Chunk newChunk = newChunkObject.GetComponent<Chunk>();

		newChunk.worldPos = worldPos;
		newChunk.world = this;
		newChunk.rendered = false;
		newChunk.enabled = false;
		chunks.Add(worldPos, newChunk);

		StartCoroutine(GenerateChunk(newChunk));
	}

	IEnumerator GenerateChunk(Chunk chunk)
	{
		// ChunkGenRoutine also loads the chunk's saved edits once the terrain is done.
		yield return StartCoroutine(terrainGen.ChunkGenRoutine(chunk, this));

		if(chunk)
			chunk.enabled = true;
	}

	public void DestroyChunk(int x, int y, int z)
	{
		Chunk chunk;
		if(chunks.TryGetValue(new WorldPos(x, y, z), out chunk))
		{
			if(chunk.enabled)
				Serialization.SaveChunk(chunk);

			Destroy(chunk.gameObject);
			chunks.Remove(chunk.worldPos);
		}
	}

	public void SaveAll()
	{
		foreach(Chunk chunk in chunks.Values)
		{
			if(chunk.enabled)
				Serialization.SaveChunk(chunk);
		}
	}

	Chunk GetChunk(int x, int y, int z)
	{
		Chunk chunk;
		chunks.TryGetValue(new WorldPos(ChunkStart(x, Chunk.chunkSizeX), ChunkStart(y, Chunk.chunkSizeY), ChunkStart(z, Chunk.chunkSizeZ)), out chunk);
		return chunk;
	}

	static int ChunkStart(int v, int size)
	{
		return Mathf.FloorToInt(v / (float)size) * size;
	}

	/// <summary>
	/// Null where no chunk is loaded.
	/// </summary>
	public Block GetBlock(int x, int y, int z)
	{
		Chunk chunk = GetChunk(x, y, z);
		if(chunk == null)
			return null;

		return chunk.GetBlock(x - chunk.worldPos.x, y - chunk.worldPos.y, z - chunk.worldPos.z);
	}

	public void SetBlock(int x, int y, int z, Block block, bool onlyIfEmpty)
	{
		Chunk chunk = GetChunk(x, y, z);
		if(chunk != null)
			chunk.SetBlock(x - chunk.worldPos.x, y - chunk.worldPos.y, z - chunk.worldPos.z, block, onlyIfEmpty);
	}

	/// <summary>
	/// A block on a chunk's side edge touches the neighbour chunk's faces, so that one is rebuilt
	/// too. The world is one chunk layer tall.
	/// </summary>
	public void SetBlockFromUser(int x, int y, int z, Block block)
	{
		Chunk chunk = GetChunk(x, y, z);
		if(chunk == null)
			return;

		int localX = x - chunk.worldPos.x, localZ = z - chunk.worldPos.z;
		chunk.SetBlockFromUser(localX, y - chunk.worldPos.y, localZ, block);

		if(localX == 0)
			RebuildChunk(x - 1, y, z);
		if(localX == Chunk.chunkSizeX - 1)
			RebuildChunk(x + 1, y, z);
		if(localZ == 0)
			RebuildChunk(x, y, z - 1);
		if(localZ == Chunk.chunkSizeZ - 1)
			RebuildChunk(x, y, z + 1);
	}

	void RebuildChunk(int x, int y, int z)
	{
		Chunk chunk = GetChunk(x, y, z);
		if(chunk != null)
			chunk.updateFromUser = true;
	}
}
