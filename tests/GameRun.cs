// Test helper: starts the game from its loader scene with the example's scene code, in a data
// folder of its own, and drives it frame by frame as a player would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		DataDir = dataDir ?? NewDataDir();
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

	/// <summary>A data folder of its own for a run, not yet created.</summary>
	public static string NewDataDir() { return Path.Combine(Path.GetTempPath(), "dragon-tests", Guid.NewGuid().ToString("N")); }

	public GameManager Manager { get { return Scenes.Manager; } }
	public PlayerController Player { get { return Manager.GetPlayerController(); } }
	public AVFirstPersonController Fps { get { return Player.firstPersonController; } }
	public World World { get { return Scenes.Get<World>("World"); } }
	public List<AVAIController> Dragons { get { return Scenes.Get<CreatureManager>("CreatureManager").ActiveAIControllers; } }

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

	/// <summary>Summons an unlocked dragon through its inventory button and the Summon prompt, and
	/// runs until it has landed and become the target.</summary>
	public AVAIController Summon(Creature.CreatureType type)
	{
		Tap("Inventory");
		Scenes.Click(type.ToString());
		Assert.Equal("Summon Dragon", DialogTitle());
		Scenes.Answer("YES");
		Tap("Inventory");
		AVAIController dragon = Dragons.Single(d => d.creature.Type == type);
		Until(() => Manager.GetTargetPony() == dragon && dragon.transform.position.y < Fps.transform.position.y + 1f, 300, "summoned dragon landed and targeted");
		return dragon;
	}

	/// <summary>The open dialog's title, or null with none open.</summary>
	public static string DialogTitle() { return AVMessageBox.IsShowingDialog() ? Scenes.Get<TMPro.TextMeshProUGUI>("DialogTitle").text : null; }

	public static Dictionary<Creature.CreatureType, GameObject> DragonButtons()
	{
		return Scenes.Read<Dictionary<Creature.CreatureType, GameObject>>(Scenes.Get<InventoryController>("InventoryController"), "ponyButtons");
	}

	public static bool HasChild(Component parent, string name)
	{
		return Enumerable.Range(0, parent.transform.childCount).Any(i => parent.transform.GetChild(i).name == name);
	}

	public static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

	/// <summary>What the game writes to the console (its log lines, opened URLs) while the action runs.</summary>
	public static string Console(Action act)
	{
		var w = new StringWriter();
		TextWriter old = System.Console.Out;
		System.Console.SetOut(w);
		try { act(); } finally { System.Console.SetOut(old); }
		return w.ToString();
	}
}
