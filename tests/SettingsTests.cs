/*
 * Drives the settings panel through a started GameRun and checks Unity globals after each click:
 * the camera's far clip plane and AudioListener.volume. Link opening is checked through captured
 * console output. The first test sets the app version through an environment variable and clears
 * it in finally, so the value does not leak into other tests. The second test closes the panel
 * with Escape. It then checks that a video mutes sound only while it plays and afterwards restores
 * the player's own sound choice.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;
using static GameRun;

public class SettingsTests
{
	[Fact]
	public void SettingsSetSoundAndViewDistanceShowTheVersionOpenTheLinksAndGoBack()
	{
		// The Version label and the subject of the contact link are both expected to carry this
		// value.
		Environment.SetEnvironmentVariable("UNITY_APP_VERSION", "2.5");
		try {
			var run = new GameRun().Started();
			var cam = Scenes.Get<Camera>("Main Camera");
			GameObject panel = Scenes.Find("SettingsPanel");
			// A fresh run starts at 1000, the same value High quality sets, so the later High
			// click is checked against it.
			Assert.Equal(1000f, cam.farClipPlane);
			run.Tap("Inventory");
			run.Click("SettingsButton");
			Assert.True(panel.activeSelf);
			Assert.Equal("V:2.5", Scenes.Get<TMPro.TextMeshProUGUI>("Version").text);

			run.Click("SoundOff");
			Assert.Equal(0f, AudioListener.volume);
			run.Click("SoundOn");
			Assert.Equal(1f, AudioListener.volume);
			run.Click("LowQuality");
			Assert.Equal(30f, cam.farClipPlane);
			run.Click("MediumQuality");
			Assert.Equal(60f, cam.farClipPlane);
			run.Click("HighQuality");
			Assert.Equal(1000f, cam.farClipPlane);

			// Console returns what is written while the action runs, and each opened link shows up
			// as an "OpenURL:" line.
			string opened = Console(() => {
				run.Click("ContactUs");
				run.Click("PrivacyPolicy");
				run.Click("TermsOfService");
			});
			Assert.Contains("OpenURL: mailto:support@gamestudio.example?subject=Dragon%20Craft%202.5&body=%20MODEL%20", opened);
			Assert.Contains("OpenURL: https://www.gamestudio.example/privacy.php", opened);
			Assert.Contains("OpenURL: https://www.gamestudio.example/tos.php", opened);

			run.Click("Back");
			Assert.False(panel.activeSelf);
			Assert.True(Scenes.Find("InventoryPanel").activeSelf);
		} finally {
			Environment.SetEnvironmentVariable("UNITY_APP_VERSION", null);
		}
	}

	[Fact]
	public void BackKeyClosesSettingsAndAVideoMutesSoundThenRestoresTheChoice()
	{
		var run = new GameRun().Started();
		run.Tap("Inventory");
		run.Click("SettingsButton");
		Input.HostKeyDown(KeyCode.Escape);
		// The key press is only acted on during a frame, so one frame runs before the panel is
		// checked.
		run.Frames(1);
		Assert.False(Scenes.Find("SettingsPanel").activeSelf);

		run.Tap("Inventory");
		float during = -1f;
		// Records the volume at the moment the video starts; -1 shows the handler never ran.
		PluginInterface.UnityAdsInstance.OnVideoShown += () => during = AudioListener.volume;
		Func<float> watch = () => {
			run.Click("Sand");
			Advertisement.TestMakeReady(ShowResult.Skipped);
			run.Click("DialogYes");
			return AudioListener.volume;
		};
		// After a skipped video the volume is back at 1, but it was 0 while the video played.
		Assert.Equal(1f, watch());
		Assert.Equal(0f, during);

		run.Click("SettingsButton");
		run.Click("SoundOff");
		run.Click("Back");
		// Resetting the marker shows that the second video fired the handler again, rather than
		// leaving a stale 0.
		during = -1f;
		Assert.Equal(0f, watch());
		Assert.Equal(0f, during);
	}
}
