using ControlFreak2;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>Job 3: walking, jumping and auto-jump, looking around, swimming, flying, climbing.</summary>
public class PlayerTests
{
	// The start spot (0, 10) stands on flat ground whose top block is at y 15.
	const float Standing = 16.48f;

	static float Walk(GameRun run, int frames)
	{
		float top = run.Fps.transform.position.y;
		CF2Input.SetAxis("Vertical", 1f);
		for (int i = 0; i < frames; i++) {
			run.Frames(1);
			top = Mathf.Max(top, run.Fps.transform.position.y);
		}
		CF2Input.SetAxis("Vertical", 0f);
		run.Frames(1);
		return top;
	}

	[Fact]
	public void WalkingAutoJumpsOntoAStepThenJumpsAndTurns()
	{
		var run = new GameRun().Started();
		Transform me = run.Fps.transform;
		Assert.Equal(new Vector3(0f, Standing, 10f), me.position, new Vec3Near(0.05f));
		run.World.SetBlockFromUser(0, 16, 11, new BlockStoneBrick());
		run.World.SetBlockFromUser(0, 16, 12, new BlockStoneBrick());

		// Pushing forward into a one-block step jumps onto it
		Walk(run, 28);
		run.Until(() => run.Fps.controller.isGrounded, 50, "landed");
		Assert.InRange(me.position.z, 11.5f, 12.5f);
		Assert.Equal(Standing + 1f, me.position.y, 1);

		// Jump rises about 1.25 and lands again
		float top = me.position.y;
		run.Tap("Jump");
		for (int i = 0; i < 60; i++) {
			run.Frames(1);
			top = Mathf.Max(top, me.position.y);
		}
		Assert.InRange(top, Standing + 2f, Standing + 2.5f);
		Assert.True(run.Fps.controller.isGrounded);
		Assert.Equal(Standing + 1f, me.position.y, 1);

		// Mouse X turns the body (2 degrees a unit); walking then goes the new way
		CF2Input.SetAxis("Mouse X", 45f);
		run.Frames(1);
		CF2Input.SetAxis("Mouse X", 0f);
		Assert.Equal(90f, me.eulerAngles.y, 1);
		float z = me.position.z, x = me.position.x;
		Walk(run, 20);
		float full = me.position.x - x;
		Assert.True(full > 1.5f, "walked along +x");
		Assert.Equal(z, me.position.z, 1);
		// Half a push on the stick walks at half the speed
		x = me.position.x;
		CF2Input.SetAxis("Vertical", 0.5f);
		run.Frames(20);
		CF2Input.SetAxis("Vertical", 0f);
		run.Frames(1);
		Assert.Equal(full / 2f, me.position.x - x, 1);

		// Mouse Y tilts the camera, held within straight down
		CF2Input.SetAxis("Mouse Y", -100f);
		run.Frames(1);
		CF2Input.SetAxis("Mouse Y", 0f);
		Assert.Equal(-1f, run.Fps.cam.transform.forward.y, 2);
	}

	[Fact]
	public void NoFallBeforeTheGroundLoadsAndNoAutoJumpUnderAnOverhang()
	{
		var run = new GameRun().Started();
		Transform me = run.Fps.transform;

		// A block at the feet with another at head height above a gap: no auto-jump
		run.World.SetBlockFromUser(0, 16, 11, new BlockStoneBrick());
		run.World.SetBlockFromUser(0, 18, 11, new BlockStoneBrick());
		float top = Walk(run, 20);
		Assert.Equal(Standing, top, 1);
		Assert.InRange(me.position.z, 10f, 10.2f);

		// Over ground that is not loaded yet the player hangs in the air, then lands once it loads
		me.position = new Vector3(-25f, 30f, 105f);
		run.Frames(2);
		Assert.False(Physics.Raycast(me.position, Vector3.down, 100f, 1 << Scenes.VoxelLayer));
		Assert.Equal(30f, me.position.y);
		run.Until(() => run.Fps.controller.isGrounded, 600, "landed on the loaded ground");
		Assert.NotNull(run.World.GetBlock(-25, 5, 105));
	}

	[Fact]
	public void SwimmingFloatsDivesAlongTheViewAndJumpsOut()
	{
		var run = new GameRun().Started();
		Transform me = run.Fps.transform;
		var underwater = Scenes.Get<CameraFilterPack_Light_Water>("Main Camera");
		var drops = Scenes.Get<CameraFilterPack_AAA_WaterDrop>("Main Camera");

		// A lake: falling in, the player floats just under the surface
		me.position = new Vector3(-25f, 14f, -25f);
		run.Until(() => run.Fps.swim, 600, "in the lake");
		float y = me.position.y;
		run.Frames(10);
		Assert.Equal(y, me.position.y);
		Assert.False(underwater.enabled);

		// Looking down and swimming forward dives, with the underwater view
		run.Look(45f, 0f);
		Walk(run, 20);
		Assert.True(me.position.y < y - 1f, "dived");
		Assert.True(me.position.z > -24f, "swam forward");
		Assert.True(underwater.enabled);
		Vector3 under = me.position;

		// Holding Jump rises; near the surface it jumps out of the water
		CF2Input.SetButton("Jump", true);
		run.Until(() => !run.Fps.swim, 200, "out of the water");
		Assert.True(me.position.y >= TerrainGen.waterHeight);
		Assert.False(underwater.enabled);
		Assert.True(drops.enabled);

		// Back under and straight out again: the drops fade once more from the start, over about 1.9 s
		CF2Input.SetButton("Jump", false);
		me.position = under;
		run.Frames(1);
		Assert.False(drops.enabled);
		me.position = new Vector3(0f, Standing, 10f);
		run.Frames(80);
		Assert.True(drops.enabled);
		run.Until(() => !drops.enabled, 20, "drops faded");
	}

	[Fact]
	public void FlyingAfterTheFlyVideoFollowsTheViewAndHovers()
	{
		var run = new GameRun().Started();
		Transform me = run.Fps.transform;

		Advertisement.TestMakeReady(ShowResult.Finished);
		CF2Input.SetButton("Fly", true);
		run.Frames(1);
		Scenes.Answer("YES");
		run.Frames(2);
		Assert.True(run.Fps.fly);

		// Looking up and pushing forward climbs along the view
		run.Look(-45f, 0f);
		Walk(run, 20);
		Assert.True(me.position.y > Standing + 1.2f, "rose");
		Assert.True(me.position.z > 11.2f, "moved forward");

		// No gravity while flying: the player hovers
		float y = me.position.y;
		run.Frames(20);
		Assert.Equal(y, me.position.y);

		// Releasing the fly toggle ends the flight and the player falls back to the ground
		CF2Input.SetButton("Fly", false);
		run.Frames(2);
		Assert.False(run.Fps.fly);
		run.Until(() => run.Fps.controller.isGrounded, 100, "landed");
		Assert.Equal(Standing, me.position.y, 1);
	}

	[Fact]
	public void ClimbingALadderGoesUp()
	{
		var run = new GameRun().Started();
		Transform me = run.Fps.transform;
		for (int y = 16; y <= 18; y++)
			run.World.SetBlockFromUser(0, y, 11, new BlockLadder());
		run.Frames(1);

		CF2Input.SetAxis("Vertical", 1f);
		run.Frames(20);
		Assert.Equal(Standing + 2f, me.position.y, 1);
		Assert.InRange(me.position.z, 9.9f, 10.1f);
		CF2Input.SetAxis("Vertical", 0f);
	}
}

/// <summary>Vectors equal within a tolerance on each axis.</summary>
class Vec3Near : System.Collections.Generic.IEqualityComparer<Vector3>
{
	readonly float tolerance;
	public Vec3Near(float tolerance) { this.tolerance = tolerance; }
	public bool Equals(Vector3 a, Vector3 b) { return Mathf.Abs(a.x - b.x) <= tolerance && Mathf.Abs(a.y - b.y) <= tolerance && Mathf.Abs(a.z - b.z) <= tolerance; }
	public int GetHashCode(Vector3 v) { return 0; }
}
