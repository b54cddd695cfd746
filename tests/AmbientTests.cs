/*
 * Tests of the day and night cycle, the clouds and storms, the compass and the audio pool, run
 * against the game through GameRun and the Scenes helpers. Most tests start a game, push input or
 * time forward by whole frames, and then read the scene objects. Some tests reach private state by
 * name through Scenes.Read and Scenes.Set, or by reflection. The cycle test calls OnUpdate itself
 * and the storm test calls Update itself, so their timing does not rest on the frame time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ControlFreak2;
using UnityEngine;
using Xunit;
using static GameRun;

public class AmbientTests
{
	/// <summary>
	/// Allows 0.02 either side, so an expected 1.25 accepts any value from 1.23 to 1.27.
	/// </summary>
	static void Near(float expected, float actual) { Assert.InRange(actual, expected - 0.02f, expected + 0.02f); }

	[Fact]
	public void NightFallsAfterTheDayHoldAndTheSkyTurns()
	{
		var run = new GameRun().Started();
		var light = Scenes.Get<Light>("Directional Light");
		var cam = Scenes.Get<Camera>("Main Camera");
		Transform sky = Scenes.Find("CelestialBody").transform;
		Vector3 sunDir = sky.forward;
		Near(1.25f, light.intensity);
		Near(0.85f, RenderSettings.ambientIntensity);
		Assert.True(cam.backgroundColor.b > 0.9f);

		// The day holds for 120 s: skip that wait, then the 20 s fade into night runs frame by frame
		Scenes.Set(Scenes.Get<DayNightCycle>("DayNightCycle"), "delayCount", 120f);
		// These frames have to cover the whole 20 s fade, because the asserts below expect the
		// full night values.
		run.Frames(1000);
		Near(0.35f, light.intensity);
		Near(0.35f, RenderSettings.ambientIntensity);
		Assert.True(cam.backgroundColor.b < 0.01f);
		// The fog colour has to follow the camera background exactly, not just end up dark.
		Assert.Equal(cam.backgroundColor, RenderSettings.fogColor);
		Assert.Equal(cam.transform.position, sky.position);
		// A dot product from -1 to -0.999 means the sky now faces almost opposite its starting
		// direction, within about 2.6 degrees.
		Assert.InRange(Vector3.Dot(sunDir, sky.forward), -1f, -0.999f);
	}

	[Fact]
	public void DayHoldsTwoMinutesAndNightHalfAMinuteWithTwentySecondFades()
	{
		// The game is not started here; three frames are enough to build the scene, and the cycle
		// is then driven by hand.
		var run = new GameRun();
		run.Frames(3);
		var cycle = Scenes.Get<DayNightCycle>("DayNightCycle");
		var light = Scenes.Get<Light>("Directional Light");
		float t = 0f;
		// Each call moves the shared clock t forward in 0.02 s steps up to the given time, so the
		// calls must come in rising order.
		System.Func<float, float> lightAt = until => {
			for (; t < until; t += 0.02f)
				cycle.OnUpdate(0.02f);
			return light.intensity;
		};
		const float day = 1.25f, night = 0.35f;
		// The checks assume this timeline: day until 120 s, a fade to 140 s, night until 170 s, a
		// fade to 190 s, day until 310 s, then a fade to night by 330 s.
		Near(day, lightAt(119f));
		// Mid-fade values only have to keep 0.2 clear of both ends, which here is the range 0.55
		// to 1.05.
		Assert.InRange(lightAt(130f), night + 0.2f, day - 0.2f);
		Near(night, lightAt(141f));
		Near(night, lightAt(169f));
		Assert.InRange(lightAt(180f), night + 0.2f, day - 0.2f);
		Near(day, lightAt(192f));
		Near(day, lightAt(309f));
		Near(night, lightAt(332f));
	}

	[Fact]
	public void CloudsKeepAroundTheTravellingPlayerWithStormsOfTenRainClouds()
	{
		var run = new GameRun().Started();
		// Reads the controller's private Clouds list, which is the live list, so its later
		// replacements show here.
		var clouds = Scenes.Read<List<GameObject>>(Scenes.Get<CloudController>("CloudController"), "Clouds");
		Assert.Equal(20, clouds.Count);
		Assert.All(clouds, c => Assert.True(c.GetComponent<MeshFilter>().mesh.vertices.Length > 0, c.name + " has no mesh"));

		// The player travels fast: the clouds left behind are replaced ahead, now and then by a storm
		string spawned = "";
		// Each frame moves the player 400 units east and logs whether the newest cloud, the last
		// in the list, is a rain cloud.
		for (int i = 0; i < 150; i++) {
			run.Fps.transform.position += new Vector3(400f, 0f, 0f);
			run.Frames(1);
			spawned += clouds.Last().name.StartsWith("Rain") ? "R" : "c";
		}
		// Together with the next assert, this means a storm shows up as a run of exactly ten rain
		// clouds.
		Assert.Matches("cR{10}c", spawned);
		Assert.DoesNotMatch("R{11}", spawned);

		// The player stands still for these frames, and then every cloud must lie within 150 units
		// on the ground plane and between 30 and 60 high.
		run.Frames(40);
		Vector3 p = run.Fps.transform.position;
		Assert.Equal(20, clouds.Count);
		Assert.All(clouds, c => {
			Assert.InRange(Vector3.Distance(Flat(c.transform.position), Flat(p)), 0f, 150f);
			Assert.InRange(c.transform.position.y, 30f, 60f);
			Assert.True(c.GetComponent<MeshFilter>().mesh.vertices.Length > 0, c.name + " has no mesh");
		});
		// At least one cloud must carry a particle system.
		Assert.Contains(clouds, c => c.GetComponentInChildren<ParticleSystem>() != null);
	}

	/// <summary>A seed after which a replaced cloud's draws (prefab, distance, side offset, height) leave this storm roll.</summary>
	static int SeedForStormRoll(int roll)
	{
		// Tries seeds from 0 upward until the fifth draw, after four Range(0, 2) draws, gives the
		// wanted roll.
		for (int seed = 0; ; seed++) {
			Random.InitState(seed);
			for (int i = 0; i < 4; i++)
				Random.Range(0, 2);
			if (Random.Range(0, 100) == roll)
				return seed;
		}
	}

	[Fact]
	public void AStormStartsOnFiveOfTheHundredStormRolls()
	{
		var run = new GameRun().Started();
		var controller = Scenes.Get<CloudController>("CloudController");
		var clouds = Scenes.Read<List<GameObject>>(controller, "Clouds");
		MethodInfo update = typeof(CloudController).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
		var storms = new List<int>();
		// For each roll, the player jumps 1000 units east so that clouds must be replaced, and the
		// seed is set before Update is called twice through reflection.
		for (int roll = 0; roll < 100; roll++) {
			int seed = SeedForStormRoll(roll);
			run.Fps.transform.position += new Vector3(1000f, 0f, 0f);
			Random.InitState(seed);
			update.Invoke(controller, null);
			update.Invoke(controller, null);
			if (clouds.Last().name.StartsWith("Rain"))
				storms.Add(roll);
			// Puts rainCloudCount back to 10 so that each roll starts from the same state.
			Scenes.Set(controller, "rainCloudCount", 10);
		}
		// Exactly the rolls 0 to 4 start a storm, which is 5 of the 100.
		Assert.Equal(new[] { 0, 1, 2, 3, 4 }, storms);
	}

	[Fact]
	public void CompassNeedlePointsToTheMarkAsThePlayerMovesAndTurns()
	{
		var run = new GameRun().Started();
		var needle = Scenes.Get<RectTransform>("CompassNeedle");
		// At the spawn point, right above the mark, facing north: the needle points straight up
		Assert.Equal(0, System.Math.Round(needle.localRotation.eulerAngles.z) % 360);
		// Walk north, away from the mark at (0, 0, 10): it lies behind
		CF2Input.SetAxis("Vertical", 1f);
		run.Frames(60);
		CF2Input.SetAxis("Vertical", 0f);
		run.Frames(2);
		Assert.True(run.Fps.transform.position.z > 12f);
		// A precision of 0 compares the angles after rounding to whole degrees.
		Assert.Equal(180f, needle.localRotation.eulerAngles.z, 0);
		// Turn right a quarter: the mark is on the left
		CF2Input.SetAxis("Mouse X", 1f);
		run.Frames(45);
		CF2Input.SetAxis("Mouse X", 0f);
		run.Frames(1);
		Assert.Equal(270f, needle.localRotation.eulerAngles.z, 0);
		// Turn to face it: the needle points straight up
		CF2Input.SetAxis("Mouse X", 1f);
		run.Frames(45);
		CF2Input.SetAxis("Mouse X", 0f);
		run.Frames(1);
		Assert.Equal(0, System.Math.Round(needle.localRotation.eulerAngles.z) % 360);
	}

	/// <summary>
	/// The first two AudioSources on the AudioManager are not part of the pool; the second one is
	/// the source that plays rising pitch, as the last test shows.
	/// </summary>
	static AudioSource[] Pool() { return Scenes.Find("AudioManager").GetComponents<AudioSource>().Skip(2).ToArray(); }

	/// <summary>
	/// Matches clips by name prefix, so "Walk" finds any clip whose name begins with Walk.
	/// </summary>
	static bool Playing(string clip) { return Pool().Any(s => s.isPlaying && s.clip.name.StartsWith(clip)); }

	[Fact]
	public void GameSoundsPlayInTheAudioPool()
	{
		var run = new GameRun().Started();
		AudioSource birds = Pool().Single(s => s.clip != null && s.clip.name == "BirdSong");
		Assert.True(birds.isPlaying && birds.loop);
		Assert.Equal(0.3f, birds.volume);

		CF2Input.SetAxis("Vertical", 1f);
		run.Frames(40);
		Assert.True(Playing("Walk"));
		CF2Input.SetAxis("Vertical", 0f);
		run.Frames(2);
		Assert.False(Playing("Walk"));

		run.Look(90f, 0f);
		run.Tap("Dig");
		Assert.True(Playing("Remove"));
		run.Frames(60);
		Assert.True(birds.isPlaying);
	}

	[Fact]
	public void AudioPoolRestartsLoopsKeepsPausedSourcesDropsWhenFullAndRaisesPitch()
	{
		var run = new GameRun().Started();
		run.Frames(20);
		AudioManager audio = AudioManager.Manager;
		AudioSource[] pool = Pool();
		// Each clip is one second long: 44100 samples on one channel at 44100 Hz.
		System.Func<string, AudioClip> clip = name => AudioClip.Create(name, 44100, 1, 44100, false);
		System.Func<AudioClip, AudioSource[]> holding = c => pool.Where(s => s.clip == c).ToArray();

		// A looping clip already in the pool restarts in its own source
		AudioClip wind = clip("Wind");
		audio.PlaySoundLooping(wind, 0.5f);
		// The second call must reuse the wind clip's source and take on its new volume of 0.8.
		audio.PlaySoundLooping(wind, 0.8f);
		AudioSource windSource = Assert.Single(holding(wind));
		Assert.True(windSource.isPlaying && windSource.loop);
		Assert.Equal(0.8f, windSource.volume);

		// A paused source is kept for resuming: the pool (bird song, wind, eight free) drops the ninth clip
		audio.PauseSound(wind);
		Assert.False(windSource.isPlaying);
		// Since the pool holds ten sources, shots 0 to 7 fill the eight free ones and shot 8 finds
		// no source.
		AudioClip[] shots = Enumerable.Range(0, 9).Select(i => clip("Shot" + i)).ToArray();
		foreach (AudioClip c in shots)
			audio.PlaySound(c);
		Assert.All(shots.Take(8), c => Assert.True(Assert.Single(holding(c)).isPlaying));
		Assert.Empty(holding(shots[8]));
		Assert.Same(wind, windSource.clip);
		audio.ResumeSound(wind);
		Assert.True(windSource.isPlaying);

		// Pause all and resume all; stopping clears the loop
		audio.PauseAll();
		Assert.DoesNotContain(pool, s => s.isPlaying);
		audio.ResumeAll();
		Assert.True(windSource.isPlaying && holding(shots[0])[0].isPlaying);
		audio.StopSound(wind);
		Assert.False(windSource.isPlaying || windSource.loop);
		audio.StopAll();
		Assert.DoesNotContain(pool, s => s.isPlaying || s.loop);

		// Quick repeats raise the pitch a semitone each, up to 14 semitones; a pause of 0.8 s resets it
		AudioSource pitched = Scenes.Find("AudioManager").GetComponents<AudioSource>()[1];
		AudioClip pop = clip("Pop");
		audio.PlaySoundWithIncreasingPitch(pop);
		Assert.Equal(1f, pitched.pitch);
		audio.PlaySoundWithIncreasingPitch(pop);
		// One semitone multiplies the pitch by 2^(1/12), about 1.0595, and the check uses three
		// decimals.
		Assert.Equal(Mathf.Pow(2f, 1f / 12f), pitched.pitch, 3);
		// Twenty more calls would reach 22 semitones, but the pitch must stop at 14, which is
		// about 2.245.
		for (int i = 0; i < 20; i++)
			audio.PlaySoundWithIncreasingPitch(pop);
		Assert.Equal(Mathf.Pow(2f, 14f / 12f), pitched.pitch, 3);
		// These 41 frames must add up to more than the 0.8 s pause, so that the pitch resets.
		run.Frames(41);
		audio.PlaySoundWithIncreasingPitch(pop);
		Assert.Equal(1f, pitched.pitch);
	}
}
