using System.Linq;
using CydaTec;
using ControlFreak2;
using UnityEngine;
using Xunit;
using static GameRun;

/// <summary>Job 6: setting a flammable block alight from a mounted dragon; fire spreads and burns out.</summary>
public class FireTests
{
	static bool Burning(World world, int x, int y, int z) { return world.GetBlock(x, y, z) is BlockFire; }

	[Fact]
	public void MountedPlayerSetsWoodAlightWithFireAndItSpreadsAndBurnsOut()
	{
		var run = new GameRun().Started();
		World world = run.World;
		// A happy dragon beside the player becomes the target and can be ridden
		Scenes.Get<CreatureManager>("CreatureManager").SpawnCreature(new Vector3(2f, 15.5f, 10f),
			new Creature { Type = Creature.CreatureType.RedDragon, Happiness = 0.6f });
		run.Until(() => Scenes.Find("MountButton").activeInHierarchy, 50, "ride button shown");
		run.Click("MountButton");
		Assert.True(run.Fps.mounted);
		Assert.True(Scenes.Find("FireButton").activeSelf);

		// Fire held at the ground does nothing: it does not burn
		run.Look(80f, 0f);
		CF2Input.SetButton("Fire", true);
		run.Frames(30);
		Assert.Empty(BlockFire.FireList);

		// A heap of wood 3 by 3 and 4 high ahead, partly in the next chunk west; the player flies
		// over it and looks down at its middle
		for (int y = 16; y <= 19; y++)
			for (int x = -1; x <= 1; x++)
				for (int z = 12; z <= 14; z++)
					world.SetBlockFromUser(x, y, z, new BlockWood());
		run.Fps.transform.position = new Vector3(0f, 21.5f, 13f);
		run.Look(90f, 0f);

		// Fire held at the wood for half a second sets it alight; while held it lights the wood
		// below each block that burns away, until the fire spreads sideways
		run.Until(() => Burning(world, 0, 19, 13), 30, "wood alight");
		Chunk chunk = world.chunks[new WorldPos(0, 0, 10)];
		Assert.True(HasChild(chunk, "FIRE"));
		run.Until(() => Enumerable.Range(16, 4).Any(y => Burning(world, 1, y, 13) || Burning(world, -1, y, 13) || Burning(world, 0, y, 12) || Burning(world, 0, y, 14)), 800, "fire spread");
		CF2Input.SetButton("Fire", false);

		// Then everything burns out, to air
		run.Until(() => BlockFire.FireList.Count == 0, 3000, "burnt out");
		Assert.IsType<BlockAir>(world.GetBlock(0, 19, 13));
		Assert.Contains(Enumerable.Range(16, 4), y => world.GetBlock(1, y, 13) is BlockAir || world.GetBlock(-1, y, 13) is BlockAir
			|| world.GetBlock(0, y, 12) is BlockAir || world.GetBlock(0, y, 14) is BlockAir);
		run.Frames(1);
		Assert.False(HasChild(chunk, "FIRE"));
	}

	[Fact]
	public void FiresBurnOutTogetherAfterThreeSecondsToAirOrWaterAndAreNotRelit()
	{
		var run = new GameRun().Started();
		World world = run.World;
		// Two pieces of wood side by side above the ground, and one at the water level underground
		world.SetBlockFromUser(3, 16, 13, new BlockWood());
		world.SetBlockFromUser(4, 16, 13, new BlockWood());
		world.SetBlockFromUser(6, 10, 13, new BlockAir());
		world.SetBlockFromUser(6, 10, 13, new BlockWood());
		run.Frames(1);
		foreach (int[] c in new[] { new[] { 3, 16, 13 }, new[] { 4, 16, 13 }, new[] { 6, 10, 13 } })
			world.SetBlockFromUser(c[0], c[1], c[2], new BlockFire(world.GetBlock(c[0], c[1], c[2])));
		Assert.Equal(3, BlockFire.FireList.Count);

		// Each second a fire tries its neighbours, but a burning block is not lit again
		run.Frames(145);
		Assert.Equal(3, BlockFire.FireList.Count);
		Assert.True(Burning(world, 3, 16, 13) && Burning(world, 4, 16, 13) && Burning(world, 6, 10, 13));

		// After three seconds all three burn out in the same frame: to air, and to water at the water level
		run.Until(() => !Burning(world, 3, 16, 13), 10, "first fire out");
		Assert.IsType<BlockAir>(world.GetBlock(3, 16, 13));
		Assert.IsType<BlockAir>(world.GetBlock(4, 16, 13));
		Assert.IsType<BlockWater>(world.GetBlock(6, 10, 13));
		Assert.Empty(BlockFire.FireList);
	}
}
