/*
 * Fills chunks procedurally, column by column, from Perlin-noise heights. Each column chooses flat
 * land or mountains from a low-frequency noise, raises high land and flattens very high land into
 * a volcano, lowers low land into river floors, then stacks blocks in height bands, puts a plant
 * or tree on the top block and fills the cells above with air or water. ChunkGen builds a whole
 * chunk in one call and may carve a worm-shaped cave. ChunkGenRoutine does the same column work
 * spread over frames, then calls SetBlocksUnmodified and Serialization.Load. The static SetBlock
 * helpers convert world coordinates to chunk-local ones.
 */
using System.Collections;
using UnityEngine;
using CydaTec;

public class TerrainGen
{
	/// <summary>
	/// Columns whose surface is below this get their chunk and column heights raised to it, and
	/// water is placed where y equals it.
	/// </summary>
	public static float waterHeight = 10f;
	/// <summary>
	/// Together with waterHeight this sets the threshold of 7 above which stone is raised in
	/// ChunkColumnGen.
	/// </summary>
	public const int waterHeightAddition = 3;

	private float stoneBaseHeight = 1;
	private float sandHeight = 9;
	private float lowerStoneHeight = 21;
	private float lowerGravelMudHeight = 29;
	private float mudHeight = 35;
	private float gravelMudHeight = 41;
	private float volcanoHeight = 32;
	private float stoneBaseNoise = 0.05f;
	private float stoneBaseNoiseHeight = 4f;
	private float stoneMountainHeight = 100f;
	private float stoneMinHeight = 0;
	private float flatlandFrequency = 0.008f;
	private float treeFrequency = 0.05f;
	private float treeMagnitude = 30f;
	private float mountainFrequency = 0.035f;
	private float dirtBaseHeight = 1;
	private float dirtNoise = 0.04f;
	private float dirtNoiseHeight = 3;

	private int minWormLength = 10;
	private int maxWormLength = 30;

	private int seed = 1337;

	private float wormChance = 0.1f;
	private int minHeightForCave = 15;

	// Trees
	public Structure[] Trees, PineTrees;
	public Structure[] Grass;
	public Structure[] Seaweed;

	/// <summary>
	/// One chunk's width of columns is generated per frame; frameCount belongs to the instance, so
	/// routines running on the same TerrainGen share the count.
	/// </summary>
	private int maxPerFrame = Chunk.chunkSizeX;
	/// <summary>
	/// Columns generated since the last yield.
	/// </summary>
	private int frameCount;

	bool first = true;

	public Chunk ChunkGen(Chunk chunk)
	{
		for (int x = chunk.worldPos.x; x < chunk.worldPos.x + Chunk.chunkSizeX; x++) {
			for (int z = chunk.worldPos.z; z < chunk.worldPos.z + Chunk.chunkSizeZ; z++) {
				chunk = ChunkColumnGen(chunk, x, z);
			}
		}

		// A cave is tried only in chunks reaching height 15 or more, with about a 10% chance.
		if(chunk.maxHeight >= minHeightForCave && Random.Range(0f, 1f) <= wormChance)
			chunk = GenerateWorm(chunk);

		return chunk;
	}

	public IEnumerator ChunkGenRoutine(Chunk chunk, World world)
	{
		for (int x = chunk.worldPos.x; x < chunk.worldPos.x + Chunk.chunkSizeX; x++) {
			for (int z = chunk.worldPos.z; z < chunk.worldPos.z + Chunk.chunkSizeZ; z++) {
				chunk = ChunkColumnGen(chunk, x, z);
				if(++frameCount >= maxPerFrame) {
					frameCount = 0;
					yield return new WaitForEndOfFrame();
				}
			}
		}

		// Runs only after every column of the chunk has been generated; no cave is carved on this
		// path.
		chunk.SetBlocksUnmodified();
		Serialization.Load(chunk);
	}

	public Chunk ChunkColumnGen(Chunk chunk, int x, int z)
	{
		float mountainNoise = GetNoise(x, z, seed, flatlandFrequency, stoneMountainHeight * 0.8f);
	
		float stone = stoneMinHeight;
		bool volcano = false;

		// Flat land
		if(mountainNoise < 0)
		{
			float stoneFlatland = GetNoise(x, z, seed, flatlandFrequency, 16f);
			stone = stoneFlatland;			
		}
		// Mountains
		else
		{
			float stoneFlatland = GetNoise(x, z, seed, flatlandFrequency, 20f);
			// The mountain amplitude shrinks by the flatland value, at least 16: mountainNoise 60
			// with stoneFlatland 12 gives 60 - 16 = 44.
			float stoneMountain = GetNoise(x, z, seed, mountainFrequency, mountainNoise - Mathf.Max(stoneFlatland, 16f));
			stone = Mathf.Max(stoneFlatland - 2f, stoneMountain - 6f);
		}

		// Volcanoes
		if(stone > waterHeight - waterHeightAddition)
		{
			stone *= 1.3f;
			stone -= 1;

			if(stone > volcanoHeight)
			{
				stone = 20;
				volcano = true;
			}

		}
		// River floor
		else if(stone < waterHeight)
		{
			// The floor is lowered by three but kept at 3 or more: stone 5 gives 3 and stone 7
			// gives 4.
			stone = Mathf.Max(stone - 3f, 3f);
		}
			
		int stoneHeight = 0;
		stoneHeight = (int)(stone + stoneBaseHeight);

		// A column below the water still raises maxHeight and its BlockHeights entry to
		// waterHeight, so the water surface counts as its top.
		if(stoneHeight > chunk.maxHeight)
		{
			chunk.maxHeight = stoneHeight;

			if(stoneHeight < waterHeight)
				chunk.maxHeight = (int)waterHeight;
		}

		if(stoneHeight > chunk.BlockHeights[x-chunk.worldPos.x,z-chunk.worldPos.z])
		{
			chunk.BlockHeights[x-chunk.worldPos.x,z-chunk.worldPos.z] = stoneHeight;
						
			if(stoneHeight < waterHeight)
				chunk.BlockHeights[x-chunk.worldPos.x,z-chunk.worldPos.z] = (int)waterHeight;
		}

		// 	TERRAIN GEN

		// Tree
		float treeNoise = 0;
		if(!volcano)
			treeNoise = GetNoise(x, z, seed, treeFrequency, treeMagnitude);

		for (int y = chunk.worldPos.y; y <= chunk.worldPos.y + stoneHeight; y++) {	

			if(y == stoneHeight)
			{
				// Integer range -2 to 1, so band borders shift up to two blocks down or one up per
				// cell.
				int heightNoise = Random.Range(-2, 2);

				// Surface bands: below 9 sand, volcanoes lava (lava smoke when the 0-29 draw is
				// 9), then gravel grass below 21, snow grass below 29, grass below 35, snow grass
				// below 41, snow above.
				if(y < sandHeight)
				{
					SetBlock(x, y, z, new BlockSand(), chunk, true);	
				}
				else if(volcano)
				{
					int hotChance = Random.Range(0, 30);
					if(hotChance == 9)
					{
						SetBlock(x, y, z, new BlockLavaSmoke(), chunk, true);	
					}
					else
					{
						SetBlock(x, y, z, new BlockLava(), chunk, true);	
					}
							
				}
				else if(y < lowerStoneHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockGravelGrass(), chunk, true);	
					float randomChance = Random.Range(0, 1000);
				}
				else if(y < lowerGravelMudHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockSnowGrass(), chunk, true);	
					float randomChance = Random.Range(0, 1000);
				}
				else if(y < mudHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockGrass(), chunk, true);	
					float randomChance = Random.Range(0, 1000);
				}
				else if (y < gravelMudHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockSnowGrass(), chunk, true);	
				}
				else
				{
					SetBlock(x, y, z, new BlockSnow(), chunk, true);	
				}
						
				// TREE GEN
				float treeGen = 8f;
				float waterTreeGen = treeGen - 2;
				float pineGen = waterTreeGen;
				float grassGen = 2f;
				// Plants by surface height: 10 to 34 gets a pine when noise is under 6, otherwise
				// a normal tree up to 14 where the fine noise is at most 0.1; above 41 grass under
				// 2; below 9 grass or seaweed under 6; heights 9 and 35 to 41 get none.
				treeNoise = Mathf.Abs(treeNoise);

				if(!volcano)
				{						
					if(y < mudHeight && y > sandHeight)
					{								
						// PINE TREE
						if(treeNoise < pineGen)
						{
							GenerateTree(x, y+1, z, chunk, pineGen, treeNoise, true, false);
						}
						// NORMAL TREE
						else if(treeNoise <= treeGen + pineGen)
						{
							// Stop overpopulation
							float overPopStopperHighFrequency = GetNoiseFloat(x, z, seed * 2, 0.9f, 1f);
							if(overPopStopperHighFrequency <= 0.1f)
							{
								// The noise is shifted down by the pine range so normal trees pick
								// from the 0 to 8 range.
								GenerateTree(x, y+1, z, chunk, treeGen, treeNoise - pineGen);	
							}
						}
					}
					// GRASS
					else if(y > gravelMudHeight)
					{
						if(treeNoise < grassGen)
						{
							GenerateTree(x, y+1, z, chunk, grassGen, treeNoise, false, true);
						}
					}
					// WATER GRASS
					else if(y < waterHeight - 1 && treeNoise < pineGen)
					{
						GenerateTree(x, y+1, z, chunk, pineGen, treeNoise, false, true);
					}
				}
			}
			// Below stone height
			else if(y < stoneHeight)
			{
				// Cells under the surface follow the same bands with the sub-surface block types.
				int heightNoise = Random.Range(-2, 2);

				if(y < sandHeight)
				{
					SetBlock(x, y, z, new BlockSand(), chunk);	
				}
				else if(volcano)
				{
					SetBlock(x, y, z, new BlockLava(), chunk, true);	
				}
				else if(y < lowerStoneHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockGravel(), chunk, true);	
					float randomChance = Random.Range(0, 1000);
				}
				else if(y < lowerGravelMudHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockRockyEarth(), chunk, true);	
					float randomChance = Random.Range(0, 1000);
				}
				else if(y < mudHeight + heightNoise)
				{
					SetBlock(x, y, z, new Block(), chunk);	
				}
				else if (y < gravelMudHeight + heightNoise)
				{
					SetBlock(x, y, z, new BlockRockyEarth(), chunk);	
				}
				else
				{
					SetBlock(x, y, z, new BlockGravel(), chunk);	
				}
			}
			else if(y == waterHeight)
			{
				SetBlock(x, y, z, new BlockWater(), chunk);				
			}
			else
			{
				SetBlock(x, y, z, new BlockAir(), chunk);	
			}
		}

		// SetBlockNoCheck writes only empty cells, so this fills what the first loop left above a
		// low surface: with stoneHeight 4 it sets air at 5 to 9 and water at 10.
		for(int y = 0; y <= waterHeight; y++)
		{
			if(y == waterHeight)
			{
				SetBlockNoCheck(x, y, z, new BlockWater(), chunk);				
			}
			else
			{
				SetBlockNoCheck(x, y, z, new BlockAir(), chunk);
			}
		}

		return chunk;
	}

	public Chunk GenerateWorm(Chunk chunk)
	{
		// Start cell lies anywhere in the chunk; the worm runs for 10 to 29 steps and carves a box
		// of 1 to 4 cells per side at each.
		float randomX = Random.Range(chunk.worldPos.x, chunk.worldPos.x + Chunk.chunkSizeX);
		float randomZ = Random.Range(chunk.worldPos.z, chunk.worldPos.z + Chunk.chunkSizeZ);
		float randomY = Random.Range(chunk.worldPos.y, chunk.worldPos.y + Chunk.chunkSizeY);

		Vector3 pos = new Vector3(Mathf.FloorToInt(randomX), Mathf.FloorToInt(randomY), Mathf.FloorToInt(randomZ));

		int iterations = Random.Range(minWormLength, maxWormLength);

		for (int i = 0; i < iterations; i++) 
		{

			int width = Random.Range(1, 5);
			int height = Random.Range(1, 5);
			int depth = Random.Range(1, 5);

			for(int x = 0; x < width; x++)
			{
				for(int y = 0; y < height; y++)
				{
					for(int z = 0; z < depth; z++)
					{	
						// Trees are spared: the bark and leaves test reads the carved cell, where it
						// lies in this chunk.
						int cx = Mathf.FloorToInt(pos.x+x) - chunk.worldPos.x, cy = Mathf.FloorToInt(pos.y+y) - chunk.worldPos.y, cz = Mathf.FloorToInt(pos.z+z) - chunk.worldPos.z;
						Block cell = Chunk.InRangeX(cx) && Chunk.InRangeY(cy) && Chunk.InRangeZ(cz) ? chunk.blocks[cx,cy,cz] : null;
						// Local layer 0 is never carved, and a carved cell at local height
						// waterHeight becomes water instead of air.
						if(Mathf.FloorToInt(pos.y+y) - chunk.worldPos.y > 0 && !(cell is BlockBark) && !(cell is BlockLeaves) && pos.y + y > 0)
						{
							if(Mathf.FloorToInt(pos.y+y) - chunk.worldPos.y == waterHeight)
							{
								// SetBlock drops coordinates outside the chunk, so a cave ends at
								// the chunk border.
								SetBlock(Mathf.FloorToInt(pos.x+x), Mathf.FloorToInt(pos.y+y), Mathf.FloorToInt(pos.z+z), new BlockWater(), chunk, true);
							}
							else
							{
								SetBlock(Mathf.FloorToInt(pos.x+x), Mathf.FloorToInt(pos.y+y), Mathf.FloorToInt(pos.z+z), new BlockAir(), chunk, true);
							}
						}
					}
				}
			}

			pos = AVWorm.RandomNextPos(pos);
		}	

		return chunk;
	}

	//	ADVANCED WORLD GEN
	public bool CheckFits(int sizeX, int sizeZ, int x, int y, int z, Chunk chunk)
	{
		// Only x and z are tested: the footprint starting at local x must satisfy 0 <= x <=
		// chunkSizeX - sizeX, and the same for z; y is ignored.
		x -= chunk.worldPos.x;
		y -= chunk.worldPos.y;
		z -= chunk.worldPos.z;

		if(x >= 0 && x <= Chunk.chunkSizeX-sizeX && z >= 0 && z <= Chunk.chunkSizeZ-sizeZ)
		{
			return true;
		}

		return false;
	}

	public void GenerateTree(int x, int y, int z, Chunk chunk, float maxNoise, float treeNoise, bool isPine = false, bool isGrass = false)
	{	
		int treeId = 0;

		Structure tree;
		if(isGrass)
		{
			// Seaweed uses entry 0, except at y <= 7 where a 2-in-200 draw picks the last or
			// second-last entry.
			if(y <= waterHeight)
			{
				treeId = 0;

				if(y <= waterHeight - 3)
				{
					int seaweedChance = Random.Range(0, 200);

					if(seaweedChance <= 1)
					{
						int seahorseChance = Random.Range(0, 2);

						if(seahorseChance == 0)
						{
							treeId = Seaweed.Length-1;
						}
						else
						{
							treeId = Seaweed.Length-2;
						}
					}
				}

				tree = Seaweed[treeId];

			}
			else
			{
				// Noise picks proportionally among all but the last grass entry, e.g. noise 1 of 2
				// with six entries gives round(0.5 * 4) = 2; a 2-in-400 draw picks the last.
				treeId = Mathf.RoundToInt(((treeNoise / maxNoise) * (Grass.Length- 2)));

				int flowerChance = Random.Range(0, 400);

				if(flowerChance <= 1)
				{
					treeId = Grass.Length-1;
				}

				tree = Grass[treeId];
			}
		}
		else if(!isPine)
		{
			// Same scaling over all entries: noise 4 of 8 with five trees gives round(0.5 * 4) =
			// 2.
			treeId = Mathf.RoundToInt(((treeNoise / maxNoise) * (Trees.Length-1)));
			tree = Trees[treeId];
		}
		else
		{
			treeId = Mathf.RoundToInt(((treeNoise / maxNoise) * (PineTrees.Length-1)));
			tree = PineTrees[treeId];
		}

		// Leaves, bark and empty voxels are shifted by tx and tz so the structure centres on the
		// column, while the other block types are placed without the shift; width-1 structures
		// skip CheckFits.
		int tx = tree.width / 2;
		int tz = tree.depth / 2;

		if(tree.width == 1 || CheckFits(tree.width, tree.depth, x - tx, y, z - tz, chunk))
		{
			for(int dy = 0; dy < tree.height; dy++)
			{
				for(int dx = 0; dx < tree.width; dx++)
				{
					for(int dz = 0; dz < tree.depth; dz++)
					{
						int i = tree.CalcIndex(dx, dy, dz);
						if(tree.voxels[i] != null)
						{
							switch(tree.voxels[i].Type)
							{
							case BlockObj.BlockType.Leaves:
								SetBlock(x + dx - tx, y + dy, z + dz - tz, new BlockLeaves(), chunk, true);
								break;
							case BlockObj.BlockType.Bark:
								SetBlock(x + dx - tx, y + dy, z + dz - tz, new BlockBark(), chunk, true);
								break;
							case BlockObj.BlockType.Grass:
								SetBlock(x + dx, y + dy, z + dz, new BlockCrabGrass(), chunk, true);
								break;
							case BlockObj.BlockType.Flower:
								SetBlock(x + dx, y + dy, z + dz, new BlockFlower(), chunk, true);
								break;
							case BlockObj.BlockType.Fairy:
								SetBlock(x + dx, y + dy, z + dz, new BlockFairyFlower(), chunk, true);
								break;

							case BlockObj.BlockType.Seaweed:
								SetBlock(x + dx, y + dy, z + dz, new BlockSeaweed(), chunk, true);
								break;
							case BlockObj.BlockType.SeaweedSeahorse:
								SetBlock(x + dx, y + dy, z + dz, new BlockSeaweedSeahorse(), chunk, true);
								break;
							case BlockObj.BlockType.SeaweedFish:
								SetBlock(x + dx, y + dy, z + dz, new BlockSeaweedFish(), chunk, true);
								break;
							}

							if(y + dy > chunk.maxHeight)
							{
								chunk.maxHeight = y + dy;
							}

							if(y + dy > chunk.BlockHeights[x+dx-chunk.worldPos.x-tx,z+dz-chunk.worldPos.z-tz])
							{
								chunk.BlockHeights[x+dx-chunk.worldPos.x-tx,z+dz-chunk.worldPos.z-tz] = y+dy;
							}
						}
						else
						{
							// Empty voxels only fill null cells with air, so they keep existing
							// terrain.
							SetBlockIfNull(x + dx - tx, y + dy, z + dz - tz, new BlockAir(), chunk, true);
							if(y + dy > chunk.maxHeight)
							{
								chunk.maxHeight = y + dy;
							}

							if(y + dy > chunk.BlockHeights[x+dx-chunk.worldPos.x-tx,z+dz-chunk.worldPos.z-tz])
							{
								chunk.BlockHeights[x+dx-chunk.worldPos.x-tx,z+dz-chunk.worldPos.z-tz] = y+dy;
							}
						}
					}
				}
			}
		}
	}

	// Generate noise
	public static int GetNoise(int x, int z, int seed, float frequency, float amplitude)
	{
		// Deterministic for a given seed and position: x = 0 with seed 1337 and frequency 0.008
		// samples at 10.696, and the result is floored after scaling by the amplitude.
		int height = Mathf.FloorToInt((Mathf.PerlinNoise((seed + x) * frequency, (seed + z) * frequency) * amplitude));
		return height;
	}

	public static float GetNoiseFloat(int x, int z, int seed, float frequency, float amplitude)
	{
		// Unfloored; with frequency 0.9 neighbouring columns differ widely, which thins out normal
		// trees.
		float height = (Mathf.PerlinNoise((seed + x) * frequency, (seed + z) * frequency) * amplitude);
		return height;
	}

	public static void SetBlock(int x, int y, int z, Block block, Chunk chunk, bool replaceBlocks = false)
	{
		// Coordinates outside the chunk are dropped; without replaceBlocks only empty cells are
		// written.
		x -= chunk.worldPos.x;
		y -= chunk.worldPos.y;
		z -= chunk.worldPos.z;

		if(Chunk.InRangeX(x) && Chunk.InRangeY(y) && Chunk.InRangeZ(z))
			if(replaceBlocks || chunk.blocks[x,y,z] == null)
				chunk.SetBlock(x, y, z, block, false);
	}

	public static void SetBlockIfNotInAir(int x, int y, int z, Block block, Chunk chunk, bool replaceBlocks = false)
	{
		x -= chunk.worldPos.x;
		y -= chunk.worldPos.y;
		// Targets the cell one below the given position and writes only when that cell is already
		// filled.
		y--;
		z -= chunk.worldPos.z;
		if(Chunk.InRangeX(x) && Chunk.InRangeY(y) && Chunk.InRangeZ(z))
		{
			Debug.Log("NOT IN AIR 1");
			if(chunk.blocks[x,y,z] != null)
			{
				Debug.Log("NOT IN AIR 2");
				chunk.SetBlock(x, y, z, block, false);
			}
		}
	}

	public static void SetBlockIfNull(int x, int y, int z, Block block, Chunk chunk, bool replaceBlocks = false)
	{
		x -= chunk.worldPos.x;
		y -= chunk.worldPos.y;
		z -= chunk.worldPos.z;
		// Unlike SetBlock, passes true to chunk.SetBlock.
		if(Chunk.InRangeX(x) && Chunk.InRangeY(y) && Chunk.InRangeZ(z))
			if(chunk.blocks[x,y,z] == null)
				chunk.SetBlock(x, y, z, block, true);
	}

	public static void SetBlockNoCheck(int x, int y, int z, Block block, Chunk chunk, bool replaceBlocks = false)
	{
		x -= chunk.worldPos.x;
		y -= chunk.worldPos.y;
		z -= chunk.worldPos.z;

		// Only y is range-checked, so x and z must already lie inside the chunk, as in
		// ChunkColumnGen's loops.
		if(Chunk.InRangeY(y) && chunk.blocks[x,y,z] == null)
			chunk.SetBlock(x, y, z, block, false);
	}
}
