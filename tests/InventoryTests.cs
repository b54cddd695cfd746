/*
 * Drives the inventory as a player would: each test starts a fresh game in its own data folder,
 * taps the Inventory touch button to open or close the panel, clicks block, slot and dragon
 * buttons by name and answers the dialogs they raise. The checks read the inventory controller's
 * private button dictionaries and block array through Scenes.Read, so they see the same objects
 * the game updates. Block unlocking follows the count of watched videos kept by Serialization, and
 * Advertisement.TestMakeReady decides how the next offered video ends.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class InventoryTests
{
	/// <summary>
	/// Read again on each call from the controller's private "blockButtons" field, keyed by block
	/// type.
	/// </summary>
	static Dictionary<BlockObj.BlockType, GameObject> BlockButtons()
	{
		return Scenes.Read<Dictionary<BlockObj.BlockType, GameObject>>(Scenes.Get<InventoryController>("InventoryController"), "blockButtons");
	}

	/// <summary>
	/// The index becomes part of a scene object name, e.g. 2 finds "Slot2", the same name the tests
	/// click.
	/// </summary>
	static BlockUIItem Slot(int i) { return Scenes.Get<BlockUIItem>("Slot" + i); }

	/// <summary>The videos still needed as the button's badge shows it, or null with no badge.</summary>
	static string Badge(BlockObj.BlockType type)
	{
		// A type with no button throws from the dictionary lookup; the badge text is taken from
		// the first TextMeshProUGUI found under the button, but only while VideoIcon/VideoBadge is
		// active.
		GameObject button = BlockButtons()[type];
		return button.transform.Find("VideoIcon/VideoBadge").gameObject.activeSelf ? button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text : null;
	}

	[Fact]
	public void InventoryOpensShowsBlocksByCategoryAndEquipsTheChosenBlockIntoTheSelectedSlot()
	{
		// Started has already closed the inventory that is open at start, so the play controls are
		// showing.
		var run = new GameRun().Started();
		Assert.False(Scenes.Find("InventoryPanel").activeSelf);
		Assert.True(Scenes.Find("PlayerInteraction").activeSelf);
		// The first four blocks (no videos needed) fill the slots; the first is equipped
		Assert.Equal(new[] { "Glass", "GrassBlock", "StoneBrick", "Wood" }, Enumerable.Range(0, 4).Select(i => Slot(i).CurrentBlock.Type.ToString()));
		Assert.Equal(BlockObj.BlockType.Glass, run.Player.EquippedBlockType);

		// Opening the inventory swaps the panels: InventoryPanel on, PlayerInteraction off.
		run.Tap("Inventory");
		Assert.True(Scenes.Find("InventoryPanel").activeSelf);
		Assert.False(Scenes.Find("PlayerInteraction").activeSelf);
		var buttons = BlockButtons();
		// One button for each BlockObj asset under the Blocks resources folder.
		Assert.Equal(Resources.LoadAll<BlockObj>("Blocks").Length, buttons.Count);
		Assert.Equal("BasicBlocks", buttons[BlockObj.BlockType.GrassBlock].transform.parent.name);
		Assert.Equal("FlowerBlocks", buttons[BlockObj.BlockType.Rose].transform.parent.name);
		Assert.Equal("HouseBlocks", buttons[BlockObj.BlockType.Door].transform.parent.name);
		Assert.Equal("SpecialBlocks", buttons[BlockObj.BlockType.Gem].transform.parent.name);
		// Lock badges: the videos still needed; unlocked blocks have none and a full icon
		Assert.Null(Badge(BlockObj.BlockType.Wood));
		Assert.Equal(Color.white, buttons[BlockObj.BlockType.Wood].GetComponent<RawImage>().color);
		// With no videos watched the badge shows each block's full need: Door needs 1 video, Bark
		// 12; locked icons keep their texture at half alpha.
		Assert.Equal("1", Badge(BlockObj.BlockType.Door));
		Assert.Equal("12", Badge(BlockObj.BlockType.Bark));
		Assert.Equal(0.5f, buttons[BlockObj.BlockType.Door].GetComponent<RawImage>().color.a);
		Assert.NotNull(buttons[BlockObj.BlockType.Door].GetComponent<RawImage>().texture);

		// Slot 2 chosen, then a block: it goes into slot 2 and is equipped
		run.Click("Slot2");
		Assert.Equal(BlockObj.BlockType.StoneBrick, run.Player.EquippedBlockType);
		run.Click("Wood");
		Assert.Equal(BlockObj.BlockType.Wood, Slot(2).CurrentBlock.Type);
		Assert.Equal(BlockObj.BlockType.Glass, Slot(0).CurrentBlock.Type);
		Assert.Equal(BlockObj.BlockType.Wood, run.Player.EquippedBlockType);
		// A locked block offers a video instead; declined, nothing changes
		run.Click("Door");
		Assert.Equal("Free Blocks", DialogTitle());
		Scenes.Answer("NO");
		Assert.Null(DialogTitle());
		Assert.Equal(BlockObj.BlockType.Wood, Slot(2).CurrentBlock.Type);
		Assert.Equal(BlockObj.BlockType.Wood, run.Player.EquippedBlockType);

		run.Tap("Inventory");
		Assert.False(Scenes.Find("InventoryPanel").activeSelf);
		Assert.True(Scenes.Find("PlayerInteraction").activeSelf);
		// Slots also equip with the inventory closed.
		run.Click("Slot0");
		Assert.Equal(BlockObj.BlockType.Glass, run.Player.EquippedBlockType);
	}

	[Fact]
	public void InventorySetupCompletesWithEarthAndEveryDragonButtonAnswers()
	{
		var run = new GameRun().Started();
		var dragons = DragonButtons();
		// One button for each CreatureType value, so the dragon with no prefab has one too.
		Assert.Equal(System.Enum.GetValues(typeof(Creature.CreatureType)).Length, dragons.Count);
		Assert.NotNull(Slot(0).CurrentBlock);
		run.Tap("Inventory");
		foreach (var pair in dragons) {
			bool unlocked = Serialization.GetCreatureUnlocked(pair.Key);
			Assert.Equal(unlocked ? Color.white : Color.black, pair.Value.GetComponent<RawImage>().color);
			Scenes.Click(pair.Key.ToString());
			Assert.Equal(unlocked ? "Summon Dragon" : "Hatch Dragon", DialogTitle());
			// Unlocked dragons are summoned; the hatch offer for locked ones is declined.
			Scenes.Answer(unlocked ? "YES" : "NO");
			Assert.Null(DialogTitle());
		}
		// Earth has no prefab: summoning it places nothing; the two unlocked dragons came
		run.Frames(1);
		Assert.Equal(new[] { Creature.CreatureType.AquaDragon, Creature.CreatureType.BananaDragon },
			run.Dragons.Select(d => d.creature.Type).OrderBy(t => t));
	}

	[Fact]
	public void EachVoxelVideoUnlocksTheBlocksNeedingAtMostTheVideosWatched()
	{
		var run = new GameRun().Started();
		// Kept as one array across the loop, so CheckIfUnlocked reflects each new count of watched
		// videos.
		BlockObj[] blocks = Scenes.Read<BlockObj[]>(Scenes.Get<InventoryController>("InventoryController"), "blockObjs");
		Assert.Equal(4, blocks.Count(b => b.CheckIfUnlocked()));
		run.Tap("Inventory");
		for (int watched = 1; watched <= 2; watched++) {
			// Each offer needs its own ready video that ends as finished.
			Advertisement.TestMakeReady(ShowResult.Finished);
			// Door unlocks after the first video and would then equip at once, so the second offer
			// uses Rose.
			run.Click(watched == 1 ? "Door" : "Rose");
			Assert.Equal("Free Blocks", DialogTitle());
			Scenes.Answer("YES");
			Assert.Equal("Congratulations!", DialogTitle());
			Scenes.Answer("OK");
			Assert.Equal(watched, Serialization.GetVideosWatched());
			// Four more a video; a block unlocks when its videos needed reach the count watched
			Assert.Equal(4 * (watched + 1), blocks.Count(b => b.CheckIfUnlocked()));
			Assert.All(blocks, b => Assert.Equal(b.VideosToUnlock <= watched, b.CheckIfUnlocked()));
			// The badge shows what is still needed: Bark, needing 12, shows "10" after two videos.
			Assert.All(blocks, b => Assert.Equal(b.VideosToUnlock <= watched ? null : (b.VideosToUnlock - watched).ToString(), Badge(b.Type)));
		}
		Assert.Equal(Color.white, BlockButtons()[BlockObj.BlockType.Door].GetComponent<RawImage>().color);
		// An unlocked block is now equipped at once
		run.Click("Door");
		Assert.Null(DialogTitle());
		Assert.Equal(BlockObj.BlockType.Door, run.Player.EquippedBlockType);
	}
}
