/*
 * Checks what survives from one GameRun to the next sharing the same DataDir: the player's
 * position, dug blocks, a summoned dragon with its happiness, sound and quality settings, and
 * per-chunk edit files. Saves come from Application.Quit, a pause, the 60-second timer pushed
 * forward with Scenes.Set, or a chunk unloading; the next run reads them from PlayerPrefs.json and
 * the voxelGameSaves folder.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ControlFreak2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveTests
{
	[Fact]
	public void QuitSavesEditsDragonsPositionAndSettingsForTheNextRun()
	{
		var first = new GameRun().Started();
		// Walking 40 frames moves the player off the start spot before digging.
		CF2Input.SetAxis("Vertical", 1f);
		first.Frames(40);
		CF2Input.SetAxis("Vertical", 0f);
		first.Frames(5);
		// A pitch of 90 degrees looks straight down, so the block within 3 units is the one
		// underfoot.
		first.Look(90f, 0f);
		RaycastHit hit;
		Assert.True(Scenes.InSight(out hit, 3f));
		WorldPos dug = Terrain.GetBlockPos(hit);
		first.Tap("Dig");
		Assert.IsType<BlockAir>(first.World.GetBlock(dug.x, dug.y, dug.z));

		first.Tap("Inventory");
		first.Click("AquaDragon");
		Scenes.Answer("YES");
		first.Click("SettingsButton");
		first.Click("SoundOff");
		first.Click("LowQuality");
		first.Click("Back");
		first.Tap("Inventory");
		// A hundred frames let the summoned dragon settle before its position is compared.
		first.Frames(100);
		AVAIController dragon = Assert.Single(first.Dragons);
		// Set after the summon and before quitting, so 0.6 is the saved value.
		dragon.creature.Happiness = 0.6f;
		Vector3 player = first.Fps.transform.position;
		Application.Quit();
		// Read after Quit, which is the position that was saved.
		Vector3 dragonAt = dragon.transform.position;

		var second = new GameRun(first.DataDir);
		// The dragon is loaded within ten frames, well before loading finishes.
		second.Until(() => second.Dragons.Count > 0, 10, "saved dragon loaded");
		AVAIController loaded = Assert.Single(second.Dragons);
		Assert.Equal(Creature.CreatureType.AquaDragon, loaded.creature.Type);
		Assert.Equal(0.6f, loaded.creature.Happiness);
		Assert.Same(second.Manager, loaded.gameManager);
		Assert.InRange(Vector3.Distance(loaded.transform.position, dragonAt), 0f, 2f);
		// The player is placed exactly at the saved position at once; after loading it stays
		// within 0.1.
		Assert.Equal(player, second.Fps.transform.position);
		second.Started();
		Assert.IsType<BlockAir>(second.World.GetBlock(dug.x, dug.y, dug.z));
		Assert.InRange(Vector3.Distance(second.Fps.transform.position, player), 0f, 0.1f);
		Assert.True(Scenes.Get<Toggle>("SoundOff").isOn && !Scenes.Get<Toggle>("SoundOn").isOn);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(Scenes.Get<Toggle>("LowQuality").isOn && !Scenes.Get<Toggle>("HighQuality").isOn);
		// Low quality shows as a far clip plane of 30.
		Assert.Equal(30f, Scenes.Get<Camera>("Main Camera").farClipPlane);
	}

	[Fact]
	public void PlayIsSavedOnPauseAndEverySixtySecondsWithoutQuitting()
	{
		var first = new GameRun().Started();
		string prefs = Path.Combine(first.DataDir, "PlayerPrefs.json");
		// Either the prefs file does not exist yet or it holds no player position.
		Assert.False(File.Exists(prefs) && File.ReadAllText(prefs).Contains("Playerworldx"));
		EngineHost.Pause(true);
		EngineHost.Pause(false);
		Assert.Contains("Playerworldx", File.ReadAllText(prefs));

		CF2Input.SetAxis("Horizontal", 1f);
		first.Frames(40);
		CF2Input.SetAxis("Horizontal", 0f);
		first.Frames(5);
		Vector3 player = first.Fps.transform.position;
		// Skip most of the minute of play
		Scenes.Set(first.Manager, "timeSinceLastSave", 59.9f);
		first.Frames(10);
		Assert.Contains("Playerworldx", File.ReadAllText(prefs));

		var second = new GameRun(first.DataDir);
		second.Frames(3);
		// The second run starts where the player stood after moving, which only the timed save
		// wrote.
		Assert.Equal(player, second.Fps.transform.position);
	}

	/// <summary>
	/// One file per chunk under DataDir/voxelGameSaves/world.
	/// </summary>
	static string SaveFolder(GameRun run) { return Path.Combine(run.DataDir, "voxelGameSaves", "world"); }

	[Fact]
	public void ChunkEditsAreSavedWhenItUnloadsAndAppliedWhenItIsGeneratedAgain()
	{
		var run = new GameRun().Started();
		World world = run.World;
		// Three edits in the chunk at (10, 0, 10), beside the start: a dug block, a placed block and a fire
		int z = 12, top = Enumerable.Range(1, 60).Last(y => world.GetBlock(12, y, z) != null && !(world.GetBlock(12, y, z) is BlockAir));
		Block under = world.GetBlock(14, top, z);
		world.SetBlockFromUser(12, top, z, new BlockAir());
		world.SetBlockFromUser(13, top + 5, z, new BlockStoneCobble());
		world.SetBlockFromUser(14, top + 6, z, new BlockFire(new BlockWood()));
		Vector3 home = run.Fps.transform.position;

		// Moving 300 units away unloads the chunk and writes its edits.
		run.Fps.transform.position = home + new Vector3(300f, 20f, 0f);
		run.Until(() => !world.chunks.ContainsKey(new WorldPos(10, 0, 10)), 10, "the chunk unloaded");
		// Only the edited chunk is saved, and only its edited blocks: a fire is saved as air
		string file = Assert.Single(Directory.GetFiles(SaveFolder(run)));
		// File named from the chunk position; local block keys subtract the chunk origin of 10, so
		// world (12, top, 12) is stored as (2, top, 2).
		Assert.Equal("10,0,10.bin", Path.GetFileName(file));
		Save saved;
		using (var stream = File.OpenRead(file))
			saved = (Save)new BinaryFormatter().Deserialize(stream);
		Assert.Equal(3, saved.blocks.Count);
		Assert.IsType<BlockAir>(saved.blocks[new WorldPos(2, top, 2)]);
		Assert.IsType<BlockStoneCobble>(saved.blocks[new WorldPos(3, top + 5, 2)]);
		Assert.IsType<BlockAir>(saved.blocks[new WorldPos(4, top + 6, 2)]);

		// Back above the start; the chunk is generated again and the saved edits are applied to
		// it.
		run.Fps.transform.position = home + Vector3.up * 20f;
		run.Until(() => world.chunks.ContainsKey(new WorldPos(10, 0, 10)) && world.chunks[new WorldPos(10, 0, 10)].rendered, 400, "the chunk generated again");
		Assert.IsType<BlockAir>(world.GetBlock(12, top, z));
		Assert.IsType<BlockStoneCobble>(world.GetBlock(13, top + 5, z));
		Assert.IsType<BlockAir>(world.GetBlock(14, top + 6, z));
		// The block under the fire is untouched by the saved edits.
		Assert.Same(under.GetType(), world.GetBlock(14, top, z).GetType());
	}
}
