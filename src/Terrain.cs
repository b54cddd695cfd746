/*
 * Static helpers that turn raycast hits into integer block coordinates and read, place or ignite
 * blocks through the world of the chunk that was hit. Blocks are centred on integer coordinates,
 * so GetBlockPos rounds each axis. The hit-based overload first moves a point lying exactly on a
 * block face half a unit along the normal, inward for the hit block or outward for the adjacent
 * cell. Callers that place blocks on behalf of the user refuse heights at or below zero.
 */
using UnityEngine;
using CydaTec;

public static class Terrain 
{
	public static WorldPos GetBlockPos(Vector3 pos)
	{
		return new WorldPos(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y), Mathf.RoundToInt(pos.z));
	}

	public static WorldPos GetBlockPos(RaycastHit hit, bool adjacent = false)
	{
		Vector3 pos = new Vector3(MoveWithinBlock(hit.point.x, hit.normal.x, adjacent),
			MoveWithinBlock(hit.point.y, hit.normal.y, adjacent), 
			MoveWithinBlock(hit.point.z, hit.normal.z, adjacent));
		return GetBlockPos(pos);
	}

	static float MoveWithinBlock(float pos, float norm, bool adjacent = false)
	{
		// Example: a hit at x = 3.5 with normal x = 1 becomes 3.0 (block 3) normally, or 4.0
		// (block 4) when adjacent; -2.5 gives a difference of -0.5 and is handled the same way.
		if(pos - (int)pos == 0.5f || pos - (int)pos == -0.5f)
		{
			if(adjacent)
				pos += (norm / 2);
			else
				pos -= (norm / 2);
		}

		return pos;
	}

	public static bool SetBlock(RaycastHit hit, Block block, bool adjacent = false)
	{
		// Returns false when the collider itself carries no Chunk; the user variant looks in
		// parents and GetBlock in children instead.
		Chunk chunk = hit.collider.GetComponent<Chunk>();
		if(chunk == null)
			return false;

		WorldPos pos = GetBlockPos(hit, adjacent);

		chunk.world.SetBlock(pos.x, pos.y, pos.z, block, false);
		return true;
	}

	public static bool SetBlockFromUser(RaycastHit hit, Block block, bool adjacent = false)
	{
		Chunk chunk = hit.collider.GetComponentInParent<Chunk>();
		if(chunk == null)
			return false;

		WorldPos pos = GetBlockPos(hit, adjacent);
		// Protect user from falling into the void
		if(pos.y <= 0)
			return true; 

		chunk.world.SetBlockFromUser(pos.x, pos.y, pos.z, block);
		return true;
	}

	public static bool SetBlockFromUser(WorldPos pos, Chunk chunk, Block block, bool adjacent = false)
	{
		if(chunk == null)
			return false;

		// Protect user from falling into the void
		if(pos.y <= 0)
			return true; 

		// Keeps the chunk's height bounds in step with placed blocks; a column outside this chunk,
		// where fire spreads across its edge, is left to the chunk that owns it.
		if(pos.y > chunk.maxHeight)
			chunk.maxHeight = pos.y;

		// BlockHeights is indexed by chunk-local x and z, so both offsets are range-checked before
		// use.
		if(Chunk.InRangeX(pos.x - chunk.worldPos.x) && Chunk.InRangeZ(pos.z - chunk.worldPos.z) && pos.y > chunk.BlockHeights[pos.x - chunk.worldPos.x, pos.z - chunk.worldPos.z])
			chunk.BlockHeights[pos.x - chunk.worldPos.x, pos.z - chunk.worldPos.z] = pos.y;
		
		chunk.world.SetBlockFromUser(pos.x, pos.y, pos.z, block);
		return true;
	}

	public static Block GetBlock(RaycastHit hit, bool adjacent = false)
	{
		Chunk chunk = hit.collider.GetComponentInChildren<Chunk>();
		if(chunk == null)
			return null;

		WorldPos pos = GetBlockPos(hit, adjacent);
		return chunk.world.GetBlock(pos.x, pos.y, pos.z);
	}

	public static void IgniteNeighbours(WorldPos pos, Chunk chunk)
	{
		// Sides 0 to 5 step to -x, +x, -y, +y, -z and +z.
		for(int side = 0; side < 6; side++)
		{
			int adjacentX = pos.x;
			int adjacentY = pos.y;
			int adjacentZ = pos.z;
			switch(side)
			{
			case 0:
				adjacentX--;
				break;
			case 1:
				adjacentX++;
				break;
			case 2:
				adjacentY--;
				break;
			case 3:
				adjacentY++;
				break;
			case 4:
				adjacentZ--;
				break;
			case 5:
				adjacentZ++;
				break;
			}

			if(adjacentY > 0 && chunk != null)
			{
				Block block = chunk.world.GetBlock(adjacentX, adjacentY, adjacentZ);
				if(block != null && block.IsFlammable())
				{
					// Values 0 to 99 are drawn and 0 to 30 pass, so each flammable neighbour
					// catches fire with 31% chance; the fire block receives the block it replaces.
					int randomInt = Random.Range(0, 100);
					if(randomInt <= 30)
					{
						Terrain.SetBlockFromUser(
							new WorldPos(adjacentX, adjacentY, adjacentZ), chunk,
							new BlockFire(block));
					}
				}
			}
		}
	}
}
