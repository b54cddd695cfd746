/*
 * Exercises the love, egg-hatch and flight rewarded videos. Advertisement.TestMakeReady is armed
 * with a result before the dialog is answered, so the video completes as soon as the answer shows
 * it. Scene objects are looked up by name through Scenes, and the open dialog through DialogTitle.
 * The egg test finds the hatched type by comparing which creature types are unlocked before and
 * after the tap. The flight test writes a small value into the player's remaining flight time, so
 * the countdown's end is reached without waiting ten minutes.
 */
using System.Linq;
using ControlFreak2;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class VideoTests
{
	/// <summary>
	/// The label is empty once a flight has ended.
	/// </summary>
	static string FlyTime() { return Scenes.Get<TMPro.TextMeshProUGUI>("FlyTime").text; }

	[Fact]
	public void LoveVideoGivesTheTargetDragonFullHappiness()
	{
		var run = new GameRun().Started();
		AVAIController dragon = run.Summon(Creature.CreatureType.AquaDragon);
		Assert.False(Scenes.Find("MountButton").activeSelf);
		run.Click("LoveButton");
		Assert.Equal("Dragon Happiness", DialogTitle());
		Assert.True(dragon.Chatting);
		// This must come before the YES answer, because answering is what shows the video.
		Advertisement.TestMakeReady(ShowResult.Finished);
		Scenes.Answer("YES");
		Assert.Equal(1f, dragon.creature.Happiness);
		Assert.False(dragon.Chatting);
		// The mount button only appears after a frame has run with full happiness.
		run.Frames(1);
		Assert.True(Scenes.Find("MountButton").activeSelf);
		Assert.Equal(1f, Scenes.Get<Image>("MeterFill").fillAmount);

		// A Love video not asked for through the menu, with no dragon in reach, changes nothing
		dragon.transform.position += new Vector3(100f, 0f, 0f);
		run.Frames(1);
		Assert.Null(run.Manager.GetTargetPony());
		Advertisement.TestMakeReady(ShowResult.Finished);
		// No assertion follows, so the test only requires that this call completes without an
		// exception.
		PluginInterface.UnityAdsInstance.ShowVideo("Love");
	}

	[Fact]
	public void EggVideoOpensTheEggAndATapHatchesUnlocksAndSummonsALockedDragon()
	{
		var run = new GameRun().Started();
		var locked = System.Enum.GetValues(typeof(Creature.CreatureType)).Cast<Creature.CreatureType>().Where(t => !Serialization.GetCreatureUnlocked(t)).ToList();
		// A fresh run starts with 19 locked types; one hatch leaves 18, as checked after the
		// second tap.
		Assert.Equal(19, locked.Count);
		run.Tap("Inventory");
		run.Click("HatchButton");
		Assert.Equal("Hatch Dragon", DialogTitle());
		Advertisement.TestMakeReady(ShowResult.Finished);
		Scenes.Answer("YES");
		Assert.True(Scenes.Find("EggMenu").activeSelf);
		Assert.False(Scenes.Find("Canvas").activeSelf);
		Assert.False(Scenes.Find("WorldSpaceCanvas").activeSelf);
		Assert.Equal("TAP TO HATCH!", Scenes.Get<TMPro.TextMeshProUGUI>("EggTitle").text);

		run.Click("EggTap");
		// Single throws unless exactly one type became unlocked, so this also asserts that a
		// single dragon hatched.
		Creature.CreatureType hatched = locked.Single(t => Serialization.GetCreatureUnlocked(t));
		AVAIController summoned = run.Dragons.Single();
		Assert.Equal(hatched, summoned.creature.Type);
		Assert.InRange(Vector3.Distance(summoned.transform.position, run.Fps.transform.position), 0f, 15f);
		Assert.Equal(Color.white, DragonButtons()[hatched].GetComponent<RawImage>().color);
		AVAIController shown = Scenes.Find("EggHolder").GetComponentInChildren<AVAIController>();
		Assert.StartsWith(hatched.ToString(), shown.name);
		Assert.Equal(shown.creature.CreatureName + "!", Scenes.Get<TMPro.TextMeshProUGUI>("EggTitle").text);
		// A second tap while it grows hatches nothing more
		run.Click("EggTap");
		Assert.Equal(18, locked.Count(t => !Serialization.GetCreatureUnlocked(t)));
		// It grows in, then the world comes back
		run.Until(() => !Scenes.Find("EggMenu").activeSelf, 400, "egg closed");
		Assert.True(Scenes.Find("Canvas").activeSelf);
		Assert.True(Scenes.Find("WorldSpaceCanvas").activeSelf);
		Assert.True(Scenes.Find("Controls").activeSelf);
		// A destroyed Unity object converts to false, so this checks that the displayed egg dragon
		// was removed.
		Assert.False(shown);
		Assert.Equal("TAP TO HATCH!", Scenes.Get<TMPro.TextMeshProUGUI>("EggTitle").text);
	}

	[Fact]
	public void FlyVideoGivesTenMinutesOfFlightThatCountDownAndEnd()
	{
		var run = new GameRun().Started();
		CF2Input.SetButton("Fly", true);
		run.Frames(1);
		Assert.Equal("Flying", DialogTitle());
		Assert.False(run.Fps.fly);
		Advertisement.TestMakeReady(ShowResult.Finished);
		Scenes.Answer("YES");
		run.Frames(1);
		Assert.True(run.Fps.fly);
		Assert.Equal("10:00", FlyTime());
		// Twenty-five frames move the label down by one second, from 10:00 to 9:59.
		run.Frames(25);
		Assert.Equal("9:59", FlyTime());

		// Near the end of the ten minutes: the game's countdown ends the flight
		Scenes.Set(run.Player, "flyTimeRemaining", 1.5f);
		// With 1.5 seconds left, the label reads 0:01 after two frames.
		run.Frames(2);
		Assert.Equal("0:01", FlyTime());
		run.Until(() => !run.Fps.fly, 100, "flight ended");
		// Ending the flight also releases the Fly button, so the next press below is a fresh one.
		Assert.False(CF2Input.GetButton("Fly"));
		run.Frames(1);
		// The label is cleared one frame after the flight ends, and no dialog opens on its own.
		Assert.Equal("", FlyTime());
		Assert.Null(DialogTitle());
		// No time left: flying again asks for another video
		CF2Input.SetButton("Fly", true);
		run.Frames(1);
		Assert.Equal("Flying", DialogTitle());
		Assert.False(run.Fps.fly);
	}
}
