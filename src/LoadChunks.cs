using System.Collections.Generic;
using UnityEngine;
using CydaTec;

/// <summary>
/// Keeps the chunks around the player loaded: creates those within the radius nearest first, a
/// few per call, asks each to render once generated, destroys far ones (World saves them) and
/// hides the loading panel once every chunk around the player has rendered.
/// </summary>
public class LoadChunks : MonoBehaviour
{
	[SerializeField]
	private World world;

	[SerializeField]
	private Transform player;

	/// <summary>
	/// In chunk widths, horizontally. The terrain stays well below Chunk.chunkSizeY (stone tops
	/// out near 35, trees on it), so the world is the one chunk layer at y = 0.
	/// </summary>
	private const int radius = 3;
	private const int chunksPerCall = 4;

	/// <summary>
	/// The offsets of the chunks within the radius, nearest first.
	/// </summary>
	private static readonly List<WorldPos> offsets = NearestFirst();

	private List<WorldPos> farChunks = new List<WorldPos>();
	private bool loaded;

	static List<WorldPos> NearestFirst()
	{
		List<WorldPos> list = new List<WorldPos>();
		for(int x = -radius; x <= radius; x++)
			for(int z = -radius; z <= radius; z++)
				if(x * x + z * z <= radius * radius)
					list.Add(new WorldPos(x, 0, z));

		list.Sort((a, b) => (a.x * a.x + a.z * a.z).CompareTo(b.x * b.x + b.z * b.z));
		return list;
	}

	public void OnUpdate(float deltaTime)
	{
		int playerX = Mathf.FloorToInt(player.position.x / Chunk.chunkSizeX);
		int playerZ = Mathf.FloorToInt(player.position.z / Chunk.chunkSizeZ);

		int created = 0;
		bool allRendered = true;
		foreach(WorldPos offset in offsets)
		{
			int x = (playerX + offset.x) * Chunk.chunkSizeX, z = (playerZ + offset.z) * Chunk.chunkSizeZ;

			Chunk chunk;
			if(!world.chunks.TryGetValue(new WorldPos(x, 0, z), out chunk))
			{
				allRendered = false;
				if(created++ < chunksPerCall)
					world.CreateChunk(x, 0, z);
			}
			else if(!chunk.rendered)
			{
				allRendered = false;
				// World enables a chunk once it is generated.
				if(chunk.enabled)
					chunk.update = true;
			}
		}

		// One chunk width beyond the radius, so a player walking along a chunk edge does not
		// reload the same chunks over and over.
		farChunks.Clear();
		foreach(WorldPos pos in world.chunks.Keys)
		{
			int dx = pos.x / Chunk.chunkSizeX - playerX, dz = pos.z / Chunk.chunkSizeZ - playerZ;
			if(dx * dx + dz * dz > (radius + 1) * (radius + 1))
				farChunks.Add(pos);
		}
		foreach(WorldPos pos in farChunks)
			world.DestroyChunk(pos.x, pos.y, pos.z);

		if(allRendered && !loaded)
		{
			loaded = true;
			Loading.Hide();
		}
	}
}
