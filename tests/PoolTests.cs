/*
 * Exercises ObjectPool<string> on its own with no running game, and checks that a block model
 * picks its texture atlas offset when it is instantiated.
 */
using System;
using UnityEngine;
using Xunit;

public class PoolTests
{
	[Fact]
	public void ObjectPoolHoldsInactiveObjectsUpToItsSizeFirstInFirstOut()
	{
		var pool = new ObjectPool<string> { PoolSize = 2 };
		pool.Start();
		// With size 2 the add that fills the pool returns true, the first returns false and a
		// third is refused.
		Assert.False(pool.AddToPool("a"));
		Assert.True(pool.AddToPool("b"));
		Assert.False(pool.CanAdd());
		Assert.False(pool.AddToPool("c"));
		// Objects come back first in, first out, and an empty pool gives null.
		Assert.Equal("a", pool.GetNextFromPool());
		Assert.True(pool.CanAdd());
		Assert.Equal("b", pool.GetNextFromPool());
		Assert.Null(pool.GetNextFromPool());
	}

	[Fact]
	public void PoolIsAtLeastMaxSpawnGrowsWhenForcedAndTakesByPositionOrAtRandom()
	{
		var pool = new ObjectPool<string> { MaxSpawn = 3, PoolSize = 1 };
		pool.Start();
		// Start raises PoolSize to MaxSpawn when it is smaller, 1 becoming 3.
		Assert.Equal(3, pool.PoolSize);
		pool.AddToPool("a");
		pool.AddToPool("b");
		Assert.True(pool.AddToPool("c"));
		// ForceAddToPool goes past a full pool and grows PoolSize from 3 to 4.
		pool.ForceAddToPool("d");
		Assert.Equal(4, pool.PoolSize);
		Assert.False(pool.CanAdd());

		// Taking by index removes that entry and keeps the others in order; an index past the end
		// throws.
		Assert.Equal("c", pool.GetFromPool(2));
		Assert.Equal(new[] { "a", "b", "d" }, pool.InactiveList);
		Assert.True(pool.CanAdd());
		Assert.ThrowsAny<ArgumentOutOfRangeException>(() => pool.GetFromPool(3));

		string taken = pool.GetRandomFromPool();
		Assert.Contains(taken, new[] { "a", "b", "d" });
		Assert.DoesNotContain(taken, pool.InactiveList);
		Assert.Equal(2, pool.InactiveList.Count);
		pool.GetRandomFromPool();
		pool.GetRandomFromPool();
		Assert.Null(pool.GetRandomFromPool());
	}

	[Fact]
	public void BlockModelPicksItsAtlasCellWhenItIsCreated()
	{
		// No GameRun here, so the engine state is cleared by hand.
		EngineHost.Reset();
		GameObject model = EngineHost.CreatePrefab("Model");
		var mover = model.AddComponent<BlockMatMover>();
		Scenes.Set(mover, "renderer", model.AddComponent<MeshRenderer>());
		Scenes.Set(mover, "XPos", 3);
		Scenes.Set(mover, "YPos", 12);
		// The private fields are set on the model first, since the offset is chosen as the copy is
		// created.
		GameObject block = UnityEngine.Object.Instantiate(model);
		Vector2 offset = block.GetComponent<MeshRenderer>().material.GetTextureOffset("_MainTex");
		Assert.Equal(0.3f, offset.x, 4);
		Assert.Equal(-0.2f, offset.y, 4);
	}
}
