using System;
using System.Collections.Generic;
using System.Linq;
using CydaTec;
using UnityEngine;
using Xunit;

/// <summary>Job 2: world generation through World and TerrainGen, and the rules it rests on.</summary>
public class WorldTests
{
	static readonly Type[] Ground = { typeof(Block), typeof(BlockSand), typeof(BlockGravel), typeof(BlockGravelGrass), typeof(BlockRockyEarth),
		typeof(BlockSnowGrass), typeof(BlockGrass), typeof(BlockSnow), typeof(BlockLava), typeof(BlockLavaSmoke) };
	static readonly Type[] Seaweed = { typeof(BlockSeaweed), typeof(BlockSeaweedFish), typeof(BlockSeaweedSeahorse) };
	static readonly Type[] Tree = { typeof(BlockBark), typeof(BlockLeaves), typeof(BlockAir) };

	static bool IsGround(Block b) { return b != null && Ground.Contains(b.GetType()); }

	/// <summary>The band a cell of a column's ground takes where the jitter of the band borders can't reach it.</summary>
	static Type Band(int y, bool top)
	{
		if (y < 9) return typeof(BlockSand);
		if (y < 19) return top ? typeof(BlockGravelGrass) : typeof(BlockGravel);
		if (y >= 23 && y < 27) return top ? typeof(BlockSnowGrass) : typeof(BlockRockyEarth);
		if (y >= 31 && y < 33) return top ? typeof(BlockGrass) : typeof(Block);
		return null;
	}

	/// <summary>Checks every column of a generated chunk and counts the block types seen.</summary>
	static void CheckColumns(Chunk chunk, Dictionary<Type, int> seen)
	{
		for (int x = 0; x < Chunk.chunkSizeX; x++)
			for (int z = 0; z < Chunk.chunkSizeZ; z++) {
				string at = " at " + (chunk.worldPos.x + x) + "," + (chunk.worldPos.z + z);
				int top = 0;
				while (IsGround(chunk.blocks[x, top + 1, z]))
					top++;
				Block topBlock = chunk.blocks[x, top, z];
				bool volcano = topBlock is BlockLava || topBlock is BlockLavaSmoke;
				for (int y = 0; y <= top; y++) {
					Type band = volcano && y >= 9 ? typeof(BlockLava) : Band(y, y == top && !volcano);
					Assert.True(band == null || chunk.blocks[x, y, z].GetType() == band || y == top && volcano, chunk.blocks[x, y, z].GetType().Name + " at y " + y + at);
				}
				if (volcano)
					Assert.True(top == 21, "volcano top " + top + at);
				Assert.True(chunk.BlockHeights[x, z] >= Math.Max(top, (int)TerrainGen.waterHeight), "height" + at);
				// Above the ground: seaweed on it and air up to the water surface where the ground is
				// lower, trees above that, then nothing
				for (int y = top + 1; y < Chunk.chunkSizeY; y++) {
					Block b = chunk.blocks[x, y, z];
					Type t = b == null ? null : b.GetType();
					if (y == TerrainGen.waterHeight && top < y)
						Assert.True(t == typeof(BlockWater), "water surface" + at);
					else if (y > TerrainGen.waterHeight)
						Assert.True(t == null || Tree.Contains(t), t + " at y " + y + at);
					else if (t != null && t != typeof(BlockAir))
						Assert.True(Seaweed.Contains(t) && y <= top + 2, t.Name + " at y " + y + at);
					else
						Assert.True(t == null || y < TerrainGen.waterHeight, "air at y " + y + at);
				}
				foreach (Block b in Enumerable.Range(0, Chunk.chunkSizeY).Select(y => chunk.blocks[x, y, z]).Where(b => b != null)) {
					int n;
					seen.TryGetValue(b.GetType(), out n);
					seen[b.GetType()] = n + 1;
				}
			}
	}

	static Dictionary<Type, int> CheckLoadedChunks(GameRun run)
	{
		var seen = new Dictionary<Type, int>();
		foreach (Chunk chunk in run.World.chunks.Values.Where(c => c.enabled))
			CheckColumns(chunk, seen);
		return seen;
	}

	[Fact]
	public void ChunksAroundThePlayerGenerateBandsWaterVolcanoesTreesAndSeaweed()
	{
		var run = new GameRun().Started();
		var seen = CheckLoadedChunks(run);
		foreach (Type t in new[] { typeof(BlockGravelGrass), typeof(BlockSnowGrass), typeof(BlockGrass), typeof(Block), typeof(BlockLava), typeof(BlockBark), typeof(BlockLeaves) })
			Assert.True(seen.ContainsKey(t), t.Name);

		// By a lake, where the ground lies under the water level
		run.Fps.transform.position = new Vector3(-25f, 30f, -25f);
		Chunk lake;
		run.Until(() => run.World.chunks.TryGetValue(new WorldPos(-30, 0, -30), out lake) && lake.enabled, 600, "chunk in the lake");
		seen = CheckLoadedChunks(run);
		Assert.True(seen.ContainsKey(typeof(BlockWater)));
		Assert.True(seen.ContainsKey(typeof(BlockSeaweed)));
	}

	static Chunk NewChunk()
	{
		var go = new GameObject("TestChunk");
		go.SetActive(false);
		return go.AddComponent<Chunk>();
	}

	static TerrainGen Generator(GameRun run) { return Scenes.Read<TerrainGen>(run.World, "terrainGen"); }

	[Fact]
	public void ChunkGenCarvesCavesUnderTheGroundButNotTheFloorOrTheWaterSurface()
	{
		var run = new GameRun().Started();
		TerrainGen gen = Generator(run);

		// One chunk in ten gets a cave: its cells below the column tops are carved to air
		Chunk chunk = null;
		int carved = 0;
		for (int i = 0; i < 50 && carved == 0; i++) {
			chunk = gen.ChunkGen(NewChunk());
			for (int x = 0; x < Chunk.chunkSizeX; x++)
				for (int z = 0; z < Chunk.chunkSizeZ; z++)
					for (int y = 0; y < chunk.BlockHeights[x, z]; y++) {
						if (chunk.blocks[x, y, z] is BlockAir)
							carved++;
						Assert.True(y > 0 || chunk.blocks[x, y, z] is BlockSand, "floor kept");
						Assert.True(y != TerrainGen.waterHeight || !(chunk.blocks[x, y, z] is BlockAir), "water surface kept whole");
					}
		}
		Assert.True(carved > 0, "a cave was carved");
	}

	[Fact]
	public void CaveWormSparesTreesAtTheCellItCarves()
	{
		var run = new GameRun().Started();
		// Trees everywhere but in the corner cells that the box offsets of a carve step index
		Chunk chunk = NewChunk();
		for (int x = 0; x < Chunk.chunkSizeX; x++)
			for (int y = 0; y < Chunk.chunkSizeY; y++)
				for (int z = 0; z < Chunk.chunkSizeZ; z++)
					chunk.blocks[x, y, z] = x < 4 && y < 4 && z < 4 ? new Block() : (y % 2 == 0 ? (Block)new BlockBark() : new BlockLeaves());
		for (int i = 0; i < 5; i++)
			Generator(run).GenerateWorm(chunk);
		for (int x = 0; x < Chunk.chunkSizeX; x++)
			for (int y = 0; y < Chunk.chunkSizeY; y++)
				for (int z = 0; z < Chunk.chunkSizeZ; z++)
					Assert.True(x < 4 && y < 4 && z < 4 || chunk.blocks[x, y, z] is BlockBark || chunk.blocks[x, y, z] is BlockLeaves, "carved " + x + "," + y + "," + z);
	}

	[Fact]
	public void TreesArePlacedWhereTheyFitTheirChunkAndRaiseItsHeights()
	{
		var run = new GameRun().Started();
		TerrainGen gen = Generator(run);
		Chunk chunk = run.World.chunks[new WorldPos(0, 0, 10)];
		int ground = chunk.BlockHeights[5, 5];
		Assert.Null(chunk.blocks[5, ground + 1, 5]);

		// A small oak (3 wide, 5 high) in the middle: a bark trunk, leaves round its top; its empty
		// cells fill only empty cells, so a block already there stays
		chunk.blocks[4, ground + 1, 4] = new BlockStoneBrick();
		gen.GenerateTree(5, ground + 1, 15, chunk, 8f, 0f);
		Assert.IsType<BlockBark>(chunk.blocks[5, ground + 1, 5]);
		Assert.IsType<BlockStoneBrick>(chunk.blocks[4, ground + 1, 4]);
		Assert.IsType<BlockAir>(chunk.blocks[6, ground + 1, 6]);
		Assert.True(Enumerable.Range(ground + 2, 4).Any(y => chunk.blocks[4, y, 5] is BlockLeaves), "leaves");
		Assert.Equal(ground + 5, chunk.BlockHeights[5, 5]);
		Assert.Equal(ground + 5, chunk.BlockHeights[4, 6]);
		Assert.True(chunk.maxHeight >= ground + 5);

		// A large oak (5 wide) one column from the chunk's edge does not fit and is not placed
		int ground2 = chunk.BlockHeights[1, 8];
		gen.GenerateTree(1, ground2 + 1, 18, chunk, 8f, 8f);
		Assert.Null(chunk.blocks[1, ground2 + 1, 8]);
		Assert.Equal(ground2, chunk.BlockHeights[1, 8]);
	}

	[Fact]
	public void ChunkGenerationYieldsOnceARowOfColumns()
	{
		var run = new GameRun().Started();
		run.World.CreateChunk(40, 0, 10);
		Chunk chunk = run.World.chunks[new WorldPos(40, 0, 10)];
		int start = Time.frameCount;
		run.Until(() => chunk.enabled, 200, "generated");
		// 100 columns, 10 a frame
		Assert.InRange(Time.frameCount - start, 9, 15);
	}
}
