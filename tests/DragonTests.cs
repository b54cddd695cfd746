/*
 * Drives the running game through GameRun and Scenes to check the dragons: summoning, choosing the
 * nearest one as the target, mounting and flying, and the chat screen. Each test starts a fresh
 * run, summons dragons, moves time on with run.Frames or run.Until, then asserts on UI objects
 * found by name and on the dragon's creature data. Say sends one chat line and waits for the reply
 * panel; the two chat tests build on it. Positions are checked with Assert.Equal, so they must
 * match exactly.
 */
using ControlFreak2;
using UnityEngine;
using Xunit;
using static GameRun;

public class DragonTests
{
	[Fact]
	public void SummonedDragonWandersAndIsTargetedWithPanelAndMeter()
	{
		var run = new GameRun().Started();
		Assert.Empty(run.Dragons);
		Vector3 player = run.Fps.transform.position;
		AVAIController dragon = run.Summon(Creature.CreatureType.AquaDragon);
		Assert.IsType<AVDragonController>(dragon);
		Assert.False(string.IsNullOrEmpty(dragon.creature.CreatureName));
		// The dragon must land within 7.1 units of the player, measured between the Flat forms of
		// the two positions.
		Assert.InRange(Vector3.Distance(Flat(dragon.transform.position), Flat(player)), 0f, 7.1f);
		// The target's panel and the happiness meter above it; no ride at zero happiness
		run.Frames(1);
		Assert.True(Scenes.Find("PonyPanel").activeSelf);
		Assert.False(Scenes.Find("MountButton").activeSelf);
		Assert.True(Scenes.Find("Meter").activeSelf);
		Assert.Equal(0f, Scenes.Get<UnityEngine.UI.Image>("MeterFill").fillAmount);
		// Assert.Equal on Vector3 goes through Equals, which compares components exactly rather
		// than with the tolerance of ==, so the meter must sit exactly two units above the dragon.
		Assert.Equal(dragon.transform.position + Vector3.up * 2, Scenes.Find("HappinessMeter").transform.position);
		// It wanders on the ground
		Vector3 landed = dragon.transform.position;
		// Wandering gets 300 frames to carry the dragon more than one unit from where it landed.
		run.Until(() => Vector3.Distance(Flat(dragon.transform.position), Flat(landed)) > 1f, 300, "dragon wandered");
	}

	[Fact]
	public void NearestDragonWithin15IsTargetMountNeedsHalfHappinessAndTargetingStopsWhileMounted()
	{
		var run = new GameRun().Started();
		AVAIController aqua = run.Summon(Creature.CreatureType.AquaDragon);
		Vector3 p = run.Fps.transform.position;
		aqua.transform.position = p + new Vector3(30f, 0f, 0f);
		AVAIController banana = run.Summon(Creature.CreatureType.BananaDragon);
		aqua.transform.position = p + new Vector3(4f, 0f, 0f);
		banana.transform.position = p + new Vector3(0f, 0f, 8f);
		// Aqua at 4 units and banana at 8 are both within 15, so the nearer aqua is the target;
		// once aqua moves to 30, banana at 8 is the only one in range.
		run.Frames(1);
		Assert.Same(aqua, run.Manager.GetTargetPony());
		aqua.transform.position = p + new Vector3(30f, 0f, 0f);
		run.Frames(1);
		Assert.Same(banana, run.Manager.GetTargetPony());
		// None within 15: the target is dropped, and the panel hides the frame after
		banana.transform.position = p + new Vector3(0f, 0f, 16.5f);
		// At 16.5 units none is within 15: the target clears after this frame, but the panel and
		// meter hide only one frame later.
		run.Frames(1);
		Assert.Null(run.Manager.GetTargetPony());
		run.Frames(1);
		Assert.False(Scenes.Find("PonyPanel").activeSelf);
		Assert.False(Scenes.Find("Meter").activeSelf);
		banana.transform.position = p + new Vector3(0f, 0f, 13.5f);
		run.Frames(1);
		Assert.Same(banana, run.Manager.GetTargetPony());

		// Riding takes half happiness
		banana.creature.Happiness = 0.49f;
		// At 0.49, just under half, the ride button stays hidden, and clicking it returns an error
		// string instead of mounting.
		run.Frames(1);
		Assert.False(Scenes.Find("MountButton").activeSelf);
		Assert.Equal("MountButton is not active", Scenes.Click("MountButton"));
		Assert.False(run.Fps.mounted);
		// Exactly 0.5 shows the button, so half happiness is itself enough.
		banana.creature.Happiness = 0.5f;
		run.Frames(1);
		Assert.True(Scenes.Find("MountButton").activeSelf);
		run.Click("MountButton");
		Assert.True(run.Fps.mounted);
		// While mounted no dragon becomes the target, however near
		aqua.transform.position = run.Fps.transform.position + new Vector3(2f, 0f, 0f);
		// Aqua two units from the mounted rider still does not become the target; after
		// dismounting, targeting resumes.
		run.Frames(2);
		Assert.Null(run.Manager.GetTargetPony());
		Assert.False(Scenes.Find("PonyPanel").activeSelf);
		run.Tap("Dismount");
		Assert.False(run.Fps.mounted);
		Assert.NotNull(run.Manager.GetTargetPony());
	}

	[Fact]
	public void MountedDragonFliesTheRiderWithFireButtonUntilDismount()
	{
		var run = new GameRun().Started();
		AVAIController dragon = run.Summon(Creature.CreatureType.AquaDragon);
		dragon.creature.Happiness = 0.5f;
		run.Frames(1);
		run.Click("MountButton");
		Assert.True(run.Fps.mounted);
		Assert.True(run.Fps.fly);
		Assert.True(Scenes.Find("DismountButton").activeSelf);
		Assert.True(Scenes.Find("FireButton").activeSelf);
		Assert.False(Scenes.Find("FlyButton").activeSelf);
		Assert.False(dragon.GetComponent<BoxCollider>().enabled);
		// Look up and fly forward: the rider climbs, the dragon under the rider's camera
		float startY = run.Fps.transform.position.y;
		// Mouse Y at 10 for three frames pitches the view up; then Vertical at 1 for fifty frames
		// flies forward, and the rider must end more than 5 units higher.
		CF2Input.SetAxis("Mouse Y", 10f);
		run.Frames(3);
		CF2Input.SetAxis("Mouse Y", 0f);
		CF2Input.SetAxis("Vertical", 1f);
		run.Frames(50);
		CF2Input.SetAxis("Vertical", 0f);
		run.Frames(1);
		Assert.True(run.Fps.transform.position.y > startY + 5f);
		// The dragon is held exactly 1.5 units below the rider's camera.
		Assert.Equal(run.Fps.cam.transform.position + Vector3.down * 1.5f, dragon.transform.position);

		run.Tap("Dismount");
		Assert.False(run.Fps.mounted);
		Assert.False(run.Fps.fly);
		Assert.False(Scenes.Find("DismountButton").activeSelf);
		Assert.False(Scenes.Find("FireButton").activeSelf);
		Assert.True(Scenes.Find("FlyButton").activeSelf);
		Assert.True(dragon.GetComponent<BoxCollider>().enabled);
		// Both fall back to the ground
		run.Until(() => run.Fps.controller.isGrounded && dragon.transform.position.y < run.Fps.transform.position.y + 1f, 500, "rider and dragon landed");
	}

	/// <summary>Types a line into the chat and returns the dragon's reply, shown a second later.</summary>
	static string Say(GameRun run, string line)
	{
		Transform holder = Scenes.Find("ChatHolder").transform;
		int before = holder.childCount;
		Scenes.Type(line);
		// Fifty-five frames are waited so the reply, shown a second later, has appeared.
		run.Frames(55);
		// Each line adds two panels, the user's and the reply, so the last child is the reply.
		Assert.Equal(before + 2, holder.childCount);
		return holder.GetChild(holder.childCount - 1).GetComponent<ChatPanel>().Text.text;
	}

	[Fact]
	public void ChatScreenShowsTheDragonAndEachLineGetsAReplyAndHappiness()
	{
		var run = new GameRun().Started();
		AVAIController dragon = run.Summon(Creature.CreatureType.BananaDragon);
		run.Click("ChatButton");
		Assert.True(Scenes.Find("ChatScreen").activeSelf);
		Assert.False(Scenes.Find("Controls").activeSelf);
		Assert.False(Scenes.Find("SelectionBar").activeSelf);
		Assert.False(Scenes.Find("PonyInteract").activeSelf);
		Assert.True(dragon.RenderTextureCamera.activeSelf);
		Assert.Equal(dragon.creature.CreatureName.ToUpper(), Scenes.Get<TMPro.TextMeshProUGUI>("PonyName").text);
		Vector3 still = dragon.transform.position;

		Assert.Equal("Roars in greeting", Say(run, "Hello dragon"));
		Transform holder = Scenes.Find("ChatHolder").transform;
		ChatPanel mine = holder.GetChild(0).GetComponent<ChatPanel>(), reply = holder.GetChild(1).GetComponent<ChatPanel>();
		Assert.Equal("USER", mine.Title.text);
		Assert.Equal("Hello dragon", mine.Text.text);
		Assert.Equal(dragon.creature.CreatureName.ToUpper(), reply.Title.text);
		// One line raises happiness from zero to 0.05, and the chat meter shows the same value.
		Assert.Equal(0.05f, dragon.creature.Happiness);
		Assert.Equal(0.05f, Scenes.Get<UnityEngine.UI.Image>("ChatMeterFill").fillAmount);
		Assert.Equal("", Scenes.Get<TMPro.TMP_InputField>("ChatInput").text);
		// An empty line gets nothing
		Scenes.Type("");
		// An empty line adds no panel and no happiness: the holder keeps just the two panels from
		// the first exchange.
		run.Frames(55);
		Assert.Equal(2, holder.childCount);
		Assert.Equal(0.05f, dragon.creature.Happiness);
		// The dragon stays put while chatting
		Assert.Equal(still, dragon.transform.position);

		run.Click("CloseChat");
		Assert.False(Scenes.Find("ChatScreen").activeSelf);
		Assert.True(Scenes.Find("Controls").activeSelf);
		Assert.True(Scenes.Find("SelectionBar").activeSelf);
		Assert.False(dragon.RenderTextureCamera.activeSelf);
		Assert.False(dragon.Chatting);
	}

	[Fact]
	public void ChatKeywordsNarrowBeforeBroadAndHappinessCapsAtOne()
	{
		var run = new GameRun().Started();
		AVAIController dragon = run.Summon(Creature.CreatureType.AquaDragon);
		run.Click("ChatButton");
		// A line with "lovely dragon" gets a different reply from a line with "LOVE", so the
		// narrower phrase is matched before the broader one.
		Assert.Equal("Continues running through the fields with their warlocks blowing in the wind", Say(run, "You are my lovely dragon"));
		Assert.Equal("Loves you platonically", Say(run, "I LOVE you"));
		Assert.Equal("Backs away disapprovingly", Say(run, "oh shit"));
		Assert.Equal("They back away. Why are you being so mean?", Say(run, "I will hit you"));
		// Four lines at 0.05 each give 0.2, checked to five places, so even the unkind lines add
		// happiness.
		Assert.Equal(0.2f, dragon.creature.Happiness, 5);
		// From 0.98 one more line would reach 1.03, which must be capped at 1.
		dragon.creature.Happiness = 0.98f;
		Say(run, "build a house");
		Assert.Equal(1f, dragon.creature.Happiness);
	}
}
