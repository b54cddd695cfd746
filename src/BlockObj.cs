/*
 * Holds one inventory entry as a Unity asset: a block type, a tab, a count of watched videos and a
 * model. CheckIfUnlocked compares that count with what Serialization reports. GetEquippedBlock
 * turns the type into a block that can be placed. CreateMenuIcon renders the model once into its
 * own texture for a menu image. The three methods share no state, so they may be called in any
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A block the inventory offers: its type, inventory tab, the videos needed to unlock it and the
/// model held in the hand and drawn as its menu icon.
/// </summary>
public class BlockObj : ScriptableObject {
	/// <summary>
	/// Unity stores a chosen enum value as its number, so inserting a member ahead of others
	/// changes the type that existing assets hold.
	/// </summary>
	public enum BlockType {
		None,
		Air, GrassBlock, Gravel, GravelGrass, Sand, Snow, SnowGrass, RockyEarth, StoneCobble, SandCobble,
		Wood, Obsidian, Water, Lava, LavaSmoke,
		Bluebell, Corn, Daffodil, Daisy, Rose, Wheat,
		Brick, StoneBrick, SandBrick, Crate, Crosshatch, Wool, Glass, Fence, Ladder, Stairs, Roof, HalfRoof,
		Torch, TorchWall, Trapdoor, Door, DoorBlue, DoorGreen, DoorPink, DoorPurple, DoorYellow,
		Gem, Metal, Multicolour, Scale, Sparkle, Rainbow, Poop,
		// Structure types, placed by TerrainGen (Grass is the crab grass tuft)
		Leaves, Bark, Grass, Flower, Fairy, Seaweed, SeaweedSeahorse, SeaweedFish
	}

	public enum BlockCategory { Basic, Flower, House, Pony }

	public BlockType Type;
	public BlockCategory Category;
	/// <summary>
	/// For example, 3 unlocks the block once the watched count reaches 3. CheckIfUnlocked asks
	/// again on every call and caches nothing.
	/// </summary>
	public int VideosToUnlock;
	public GameObject Model;

	public bool CheckIfUnlocked() {
		return VideosToUnlock <= Serialization.GetVideosWatched ();
	}

	/// <summary>
	/// Each call builds a new instance, so placed blocks never share fields such as changed or
	/// isFire.
	/// </summary>
	public Block GetEquippedBlock() {
		switch (Type) {
		case BlockType.GrassBlock: return new BlockGrass ();
		case BlockType.Gravel: return new BlockGravel ();
		case BlockType.GravelGrass: return new BlockGravelGrass ();
		case BlockType.Sand: return new BlockSand ();
		case BlockType.Snow: return new BlockSnow ();
		case BlockType.SnowGrass: return new BlockSnowGrass ();
		case BlockType.RockyEarth: return new BlockRockyEarth ();
		case BlockType.StoneCobble: return new BlockStoneCobble ();
		case BlockType.SandCobble: return new BlockSandCobble ();
		case BlockType.Wood: return new BlockWood ();
		case BlockType.Obsidian: return new BlockObsidian ();
		case BlockType.Water: return new BlockWater ();
		case BlockType.Lava: return new BlockLava ();
		case BlockType.LavaSmoke: return new BlockLavaSmoke ();
		case BlockType.Bluebell: return new BlockBluebell ();
		case BlockType.Corn: return new BlockCorn ();
		case BlockType.Daffodil: return new BlockDaffodil ();
		case BlockType.Daisy: return new BlockDaisy ();
		case BlockType.Rose: return new BlockRose ();
		case BlockType.Wheat: return new BlockWheat ();
		case BlockType.StoneBrick: return new BlockStoneBrick ();
		case BlockType.SandBrick: return new BlockSandBrick ();
		case BlockType.Crate: return new BlockCrate ();
		case BlockType.Glass: return new BlockGlass ();
		case BlockType.Fence: return new BlockFence ();
		case BlockType.Ladder: return new BlockLadder ();
		case BlockType.Stairs: return new BlockStairs ();
		case BlockType.Roof: return new BlockRoof ();
		case BlockType.HalfRoof: return new BlockHalfRoof ();
		case BlockType.Torch: return new BlockTorch ();
		case BlockType.TorchWall: return new BlockTorchWall ();
		case BlockType.Trapdoor: return new BlockTrapdoor ();
		case BlockType.Door: return new BlockDoor ();
		case BlockType.DoorBlue: return new BlockDoorBlue ();
		case BlockType.DoorGreen: return new BlockDoorGreen ();
		case BlockType.DoorPink: return new BlockDoorPink ();
		case BlockType.DoorPurple: return new BlockDoorPurple ();
		case BlockType.DoorYellow: return new BlockDoorYellow ();
		case BlockType.Rainbow: return new BlockRainbow ();
		case BlockType.Poop: return new BlockPoop ();
		// Blocks that take the first of their six atlas tiles
		case BlockType.Sparkle: return new BlockSparkle (6, 2);
		case BlockType.Brick: return new BlockBrick (6, 9);
		case BlockType.Crosshatch: return new BlockCrosshatch (6, 10);
		case BlockType.Wool: return new BlockWool (6, 11);
		case BlockType.Metal: return new BlockMetal (6, 12);
		case BlockType.Gem: return new BlockGem (6, 13);
		case BlockType.Scale: return new BlockScale (6, 15);
		case BlockType.Multicolour: return new BlockMulticolour (6, 20);
		case BlockType.Leaves: return new BlockLeaves ();
		case BlockType.Bark: return new BlockBark ();
		case BlockType.Grass: return new BlockCrabGrass ();
		case BlockType.Flower: return new BlockFlower ();
		case BlockType.Fairy: return new BlockFairyFlower ();
		case BlockType.Seaweed: return new BlockSeaweed ();
		case BlockType.SeaweedSeahorse: return new BlockSeaweedSeahorse ();
		case BlockType.SeaweedFish: return new BlockSeaweedFish ();
		// Only None and Air have no case of their own, so an unset entry gives empty space rather
		// than null.
		default: return new BlockAir ();
		}
	}

	/// <summary>
	/// Renders the model far above the world into a new texture, as CreatureManager does for the
	/// dragons, and hands the texture to the image.
	/// </summary>
	public RawImage CreateMenuIcon(Camera renderCam, RawImage rawImage) {
		// The copy is put 2000 units up, out of sight of the world, and turned 150 degrees about
		// y. The caller's camera must already aim there, because this method never moves it.
		GameObject go = Instantiate (Model, Vector3.up * 2000, Quaternion.Euler (new Vector3 (0, 150, 0)));

		// Each call makes a new 256 by 256 texture with a 16-bit depth buffer, which the camera
		// and the image then both refer to.
		RenderTexture rt = new RenderTexture (256, 256, 16, RenderTextureFormat.ARGB32);
		rt.Create ();
		// The camera keeps this target after the call, so any later render by it also draws into
		// this texture unless the caller changes it.
		renderCam.targetTexture = rt;
		// Render draws one frame at once, so the model only has to exist until this returns.
		renderCam.Render ();

		// DestroyImmediate removes the copy now rather than at the end of the frame, so no later
		// camera sees it.
		DestroyImmediate (go);

		rawImage.texture = rt;
		return rawImage;
	}
}
