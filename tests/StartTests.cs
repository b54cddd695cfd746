/*
 * Checks that a few frames create the manager, then that loading ends with a chunk collider within
 * 50 units below the player.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void LoaderLoadsMainSceneAndWorldRendersAroundPlayer()
	{
		var run = new GameRun();
		run.Frames(3);
		Assert.NotNull(run.Manager);
		run.Started();
		Assert.False(Loading.Showing);
		RaycastHit hit;
		Assert.True(Physics.Raycast(run.Fps.transform.position, Vector3.down, out hit, 50f));
		Assert.NotNull(hit.collider.GetComponent<CydaTec.Chunk>());
	}
}
