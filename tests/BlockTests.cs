using System.Linq;
using CydaTec;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>Jobs 4 and 5: digging and placing blocks, and the chunk's rules for edits and meshes.</summary>
public class BlockTests
{
	static void Equip(GameRun run, string block) { run.Player.SetEquippedBlock(Resources.Load<BlockObj>("Blocks/" + block)); }

	static bool HasFace(MeshData data, System.Func<Vector3, bool> on)
	{
		return Enumerable.Range(0, data.vertices.Count / 4).Any(q => data.vertices.Skip(q * 4).Take(4).All(on));
	}

	[Fact]
	public void DiggingRemovesTheBlockInSightLeavingWaterAtTheWaterLevel()
	{
		var run = new GameRun().Started();
		Transform me = run.Fps.transform;
		World world = run.World;

		// Digging straight down from the ground at y 15: each block goes and the player drops one
		run.Look(90f, 0f);
		for (int y = 15; y >= 10; y--) {
			Assert.NotNull(world.GetBlock(0, y, 10));
			run.Tap("Dig");
			run.Until(() => run.Fps.controller.isGrounded && me.position.y < y + 0.6f, 60, "dropped into the dug cell");
			Assert.IsType(y == TerrainGen.waterHeight ? typeof(BlockWater) : typeof(BlockAir), world.GetBlock(0, y, 10));
		}
		Assert.Equal(9.5f + 0.98f, me.position.y, 1);
		Assert.Equal(4, world.chunks[new WorldPos(0, 0, 10)].waterFilter.mesh.vertices.Length);

		// The hole is at the corner of its chunk: the neighbour chunks are rebuilt with the faces now bare
		RaycastHit hit;
		Assert.True(Physics.Raycast(new Vector3(0f, 15f, 10f), Vector3.left, out hit, 2f, 1 << Scenes.VoxelLayer));
		Assert.Equal(-0.5f, hit.point.x, 2);
		Assert.Equal(new WorldPos(-10, 0, 10), hit.collider.GetComponent<Chunk>().worldPos);
		Assert.True(Physics.Raycast(new Vector3(0f, 15f, 10f), Vector3.back, out hit, 2f, 1 << Scenes.VoxelLayer));
		Assert.Equal(9.5f, hit.point.z, 2);
	}

	[Fact]
	public void PlacingPutsTheEquippedBlockOfEachKindWhereThePlayerLooks()
	{
		var run = new GameRun().Started();
		World world = run.World;
		// Looking 45 degrees down aims at the ground two cells ahead, 60 degrees at one cell ahead
		var placements = new[] {
			new { kind = "StoneBrick", yaw = 0f, pitch = 45f, x = 0, z = 12 },
			new { kind = "Stairs", yaw = 0f, pitch = 60f, x = 0, z = 11 },
			new { kind = "Door", yaw = 90f, pitch = 45f, x = 2, z = 10 },
			new { kind = "Torch", yaw = 90f, pitch = 60f, x = 1, z = 10 },
			new { kind = "Fence", yaw = -90f, pitch = 45f, x = -2, z = 10 },
			new { kind = "Glass", yaw = -90f, pitch = 60f, x = -1, z = 10 },
		};
		foreach (var p in placements) {
			Equip(run, p.kind);
			run.Look(p.pitch, p.yaw);
			run.Tap("Place");
			Block placed = world.GetBlock(p.x, 16, p.z);
			Assert.Equal("Block" + p.kind, placed == null ? null : placed.GetType().Name);
		}

		// The door's model and the torch's light join their chunk; the fence is listed for linking
		Chunk chunk = world.chunks[new WorldPos(0, 0, 10)];
		Assert.True(HasChild(chunk, "DOOR"));
		Assert.True(HasChild(chunk, "TORCH LIGHT"));
		Assert.Contains(world.GetBlock(-2, 16, 10), BlockFence.fenceList);
		// The glass is drawn in the transparent mesh and collides: it is now in sight
		Assert.NotEmpty(world.chunks[new WorldPos(-10, 0, 10)].transparentFilter.mesh.vertices);
		RaycastHit hit;
		Assert.True(Scenes.InSight(out hit, 4f));
		Assert.IsType<BlockGlass>(Terrain.GetBlock(hit));
	}

	[Fact]
	public void PlacingRefusesThePlayersOwnCellAndDragons()
	{
		var run = new GameRun().Started();
		World world = run.World;
		Equip(run, "StoneBrick");

		// Straight down the new block would be where the player stands
		run.Look(90f, 0f);
		run.Tap("Place");
		Assert.Null(world.GetBlock(0, 16, 10));
		Assert.Equal(16.48f, run.Fps.transform.position.y, 1);

		// A dragon in sight takes no block (without it the block would go on the ground three ahead)
		Scenes.Get<CreatureManager>("CreatureManager").SpawnCreature(new Vector3(0f, 15.5f, 12.5f), new Creature { Type = Creature.CreatureType.RedDragon });
		run.Look(30f, 0f);
		RaycastHit hit;
		run.Frames(1);
		Assert.True(Scenes.InSight(out hit, 4f));
		Assert.NotNull(hit.transform.GetComponent<AVDragonController>());
		run.Tap("Place");
		for (int z = 11; z <= 13; z++)
			for (int y = 16; y <= 17; y++)
				Assert.Null(world.GetBlock(0, y, z));
	}

	[Fact]
	public void UserEditsStackOnSolidReplaceGrassInPlaceAndCrossChunkEdges()
	{
		var run = new GameRun().Started();
		World world = run.World;
		Chunk chunk = world.chunks[new WorldPos(0, 0, 10)];

		// A solid block onto a solid cell goes one above it and raises the column
		world.SetBlockFromUser(3, 15, 13, new BlockStoneBrick());
		Assert.IsType<BlockGravelGrass>(world.GetBlock(3, 15, 13));
		Assert.IsType<BlockStoneBrick>(world.GetBlock(3, 16, 13));
		Assert.Equal(16, chunk.BlockHeights[3, 3]);

		// Onto grass it replaces the grass in place
		world.SetBlockFromUser(3, 17, 13, new BlockCrabGrass());
		world.SetBlockFromUser(3, 17, 13, new BlockWood());
		Assert.IsType<BlockWood>(world.GetBlock(3, 17, 13));
		Assert.Null(world.GetBlock(3, 18, 13));

		// Air replaces directly and the old block's OnDestroy removes its model; fire replaces
		// directly and keeps the burning block's model
		world.SetBlockFromUser(4, 16, 13, new BlockDoor());
		world.SetBlockFromUser(5, 16, 13, new BlockLadder());
		run.Frames(2);
		Assert.True(HasChild(chunk, "DOOR"));
		Assert.True(HasChild(chunk, "LADDER"));
		world.SetBlockFromUser(4, 16, 13, new BlockAir());
		world.SetBlockFromUser(5, 16, 13, new BlockFire(world.GetBlock(5, 16, 13)));
		run.Frames(2);
		Assert.False(HasChild(chunk, "DOOR"));
		Assert.IsType<BlockAir>(world.GetBlock(4, 16, 13));
		Assert.True(HasChild(chunk, "LADDER"));
		Assert.IsType<BlockFire>(world.GetBlock(5, 16, 13));

		// Water replaces a solid block directly, and a block replaces water in place
		world.SetBlockFromUser(6, 15, 13, new BlockWater());
		Assert.IsType<BlockWater>(world.GetBlock(6, 15, 13));
		world.SetBlockFromUser(6, 15, 13, new BlockSand());
		Assert.IsType<BlockSand>(world.GetBlock(6, 15, 13));
		Assert.Null(world.GetBlock(6, 16, 13));

		// An edit given to a chunk for a cell beyond its edge goes to the neighbour that owns it
		Terrain.SetBlockFromUser(new WorldPos(-1, 16, 13), chunk, new BlockStoneBrick());
		Assert.IsType<BlockStoneBrick>(world.GetBlock(-1, 16, 13));
		Assert.Equal(16, world.chunks[new WorldPos(-10, 0, 10)].BlockHeights[9, 3]);
	}

	[Fact]
	public void MeshesHaveFacesOnlyWhereUncoveredAndTheWaterMeshClearsWithTheLastWater()
	{
		var run = new GameRun().Started();
		World world = run.World;
		Chunk chunk = world.chunks[new WorldPos(0, 0, 10)];

		// A lone cube: six faces, all in the collider
		var cube = new BlockStoneBrick();
		chunk.blocks[5, 30, 5] = cube;
		MeshData data = cube.BlockData(chunk, 5, 30, 5, new MeshData());
		Assert.Equal(24, data.vertices.Count);
		Assert.Equal(36, data.triangles.Count);
		Assert.Equal(24, data.uv.Count);
		Assert.Equal(24, data.colliderVertices.Count);

		// Solid neighbours above and east hide those faces; glass and water beside it do not
		chunk.blocks[5, 31, 5] = new BlockStoneBrick();
		chunk.blocks[6, 30, 5] = new Block();
		chunk.blocks[5, 30, 6] = new BlockGlass();
		chunk.blocks[4, 30, 5] = new BlockWater();
		data = cube.BlockData(chunk, 5, 30, 5, new MeshData());
		Assert.Equal(16, data.vertices.Count);
		Assert.False(HasFace(data, v => v.y == 30.5f), "up face");
		Assert.False(HasFace(data, v => v.x == 5.5f), "east face");
		Assert.True(HasFace(data, v => v.z == 5.5f) && HasFace(data, v => v.x == 4.5f), "faces by glass and water");

		// The neighbour across the chunk's edge counts too
		chunk.blocks[0, 30, 5] = cube;
		world.chunks[new WorldPos(-10, 0, 10)].blocks[9, 30, 5] = new Block();
		data = cube.BlockData(chunk, 0, 30, 5, new MeshData());
		Assert.Equal(20, data.vertices.Count);
		Assert.False(HasFace(data, v => v.x == -0.5f), "west face");

		// Water draws only its surface, never in the collider, and none under a solid block
		var water = new BlockWater();
		data = water.BlockData(chunk, 5, 40, 5, new MeshData());
		Assert.Equal(4, data.vertices.Count);
		Assert.Empty(data.colliderVertices);
		Assert.Empty(water.BlockData(chunk, 5, 30, 5, new MeshData()).vertices);

		// The chunk's water mesh: one water block shows, and removing the last one clears it
		world.SetBlockFromUser(0, 15, 11, new BlockWater());
		run.Frames(1);
		Assert.Equal(4, chunk.waterFilter.mesh.vertices.Length);
		world.SetBlockFromUser(0, 15, 11, new BlockAir());
		run.Frames(1);
		Assert.Empty(chunk.waterFilter.mesh.vertices);
		// Water set in the air above the ground raises its column, so it is drawn too
		world.SetBlockFromUser(7, 20, 13, new BlockWater());
		run.Frames(1);
		Assert.Equal(4, chunk.waterFilter.mesh.vertices.Length);

		// Without a transparent filter, glass still joins the collider
		chunk.transparentFilter = null;
		world.SetBlockFromUser(2, 15, 17, new BlockGlass());
		run.Frames(1);
		RaycastHit hit;
		Assert.True(Physics.Raycast(new Vector3(2f, 20f, 17f), Vector3.down, out hit, 10f, 1 << Scenes.VoxelLayer));
		Assert.Equal(16.5f, hit.point.y, 2);
	}

	[Fact]
	public void AUserEditIsNotUndoneByARebuildStillRunningFromBeforeIt()
	{
		var run = new GameRun().Started();
		World world = run.World;
		Chunk chunk = world.chunks[new WorldPos(10, 0, 10)];
		int top = Enumerable.Range(1, 60).Last(y => world.GetBlock(10, y, 10) != null && !(world.GetBlock(10, y, 10) is BlockAir));
		// A rebuild runs over several frames; its first frame has passed the column at (10, 10)...
		chunk.update = true;
		run.Frames(1);
		// ...when that column's top block is dug: the edit shows at once and stays
		world.SetBlockFromUser(10, top, 10, new BlockAir());
		run.Frames(100);
		RaycastHit hit;
		Assert.True(Physics.Raycast(new Vector3(10f, top + 5f, 10f), Vector3.down, out hit, 60f, 1 << Scenes.VoxelLayer));
		Assert.True(hit.point.y < top - 0.4f, "dug block still in the collider");
	}

	[Fact]
	public void AFenceLinksToANearbyPostAndDropsThePanelsWhenThePostGoes()
	{
		var run = new GameRun().Started();
		World world = run.World;
		Chunk far = world.chunks[new WorldPos(10, 0, 10)];
		world.SetBlockFromUser(8, 16, 13, new BlockFence());
		run.Frames(1);
		Assert.IsType<BlockFence>(world.GetBlock(8, 16, 13));
		int post = far.transparentFilter.mesh.vertices.Length;
		// A post three cells away in the next chunk links to it with two panels
		world.SetBlockFromUser(11, 16, 13, new BlockFence());
		run.Frames(2);
		Assert.IsType<BlockFence>(world.GetBlock(11, 16, 13));
		Assert.Equal(post + 24 + 8, far.transparentFilter.mesh.vertices.Length);
		// The first post goes: the linked chunk is rebuilt without the panels
		world.SetBlockFromUser(8, 16, 13, new BlockAir());
		run.Frames(2);
		Assert.Equal(post + 24, far.transparentFilter.mesh.vertices.Length);
	}
}
