// Test helper: starts the game from its loader scene with the example's scene code, in a data
// folder of its own, and drives it frame by frame as a player would.
using System;
using System.IO;
using ControlFreak2;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun
{
	public readonly string DataDir;

	/// <summary>Starts the game; with a data folder of an earlier run, that run's saves are loaded.</summary>
	public GameRun(string dataDir = null)
	{
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "dragon-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataDir);
		HouseAdServer.Start();
		EngineHost.Reset();
		// The game's own static state that a real process would start with
		Loading.Showing = true;
		DetectFocus.focused = true;
		BlockFire.FireList.Clear();
		BlockFence.fenceList.Clear();
		Scenes.Register();
		EngineHost.LoadScene(Scenes.LoaderScene);
	}

	public GameManager Manager { get { return Scenes.Manager; } }
	public PlayerController Player { get { return Manager.GetPlayerController(); } }
	public AVFirstPersonController Fps { get { return Player.firstPersonController; } }
	public World World { get { return Scenes.Get<World>("World"); } }

	public void Frames(int n)
	{
		for (int i = 0; i < n && EngineHost.Running; i++)
			EngineHost.Frame();
	}

	/// <summary>Runs frames until the condition holds; fails the test after max frames.</summary>
	public void Until(Func<bool> done, int max = 2000, string what = "condition")
	{
		for (int i = 0; i < max; i++) {
			if (Manager != null && done())
				return;
			EngineHost.Frame();
		}
		Assert.Fail("not reached within " + max + " frames: " + what);
	}

	/// <summary>Runs until the world around the player is rendered and the loading panel is gone,
	/// and the player has landed from the start height, then closes the inventory (open at start) so the player's controls act.</summary>
	public GameRun Started()
	{
		Until(() => !Scenes.Find("LoadingPanel").activeSelf && Fps.controller.isGrounded, 3000, "loading panel hidden, player landed");
		if (Scenes.Find("InventoryPanel").activeSelf)
			Tap("Inventory");
		return this;
	}

	/// <summary>Presses a touch button for one frame.</summary>
	public void Tap(string button)
	{
		CF2Input.SetButton(button, true);
		EngineHost.Frame();
		CF2Input.SetButton(button, false);
		EngineHost.Frame();
	}

	public void Click(string name) { Scenes.Click(name); EngineHost.Frame(); }

	/// <summary>Turns the view by setting the camera pitch and body yaw directly (degrees).</summary>
	public void Look(float pitch, float yaw)
	{
		Fps.transform.localRotation = Quaternion.Euler(0f, yaw, 0f);
		Fps.cam.transform.localRotation = Quaternion.Euler(pitch, 0f, 0f);
		// MouseLook keeps its own pitch and sets the camera from it every frame
		Fps.mouseLook.Init(Fps.transform, Fps.cam.transform);
	}
}
