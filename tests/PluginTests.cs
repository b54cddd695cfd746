/*
 * Tests the plugin layer from outside the game: rating and interstitial prompts when the inventory
 * closes, the quit dialog, reminders logged on pause and quit, rewarded videos, keys read from a
 * resource, house adverts fetched from the local HouseAdServer and cached under the data folder,
 * and scrambled secure preferences. Much of it is checked through console output captured with
 * GameRun.Console, because those log lines are what the plugins leave behind. Timers are pushed
 * forward with Scenes.Set instead of running minutes of frames.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static GameRun;

public class PluginTests
{
	[Fact]
	public void ClosingTheInventoryAsksForARatingOnceThenShowsInterstitialsAndBackOffersToQuit()
	{
		var run = new GameRun().Started();
		var inventory = Scenes.Get<InventoryController>("InventoryController");
		GameObject badge = Scenes.Find("ExclamationMark");
		// Five minutes of play, the inventory open on NEWS: the news badge waits for it to close
		run.Tap("Inventory");
		Scenes.Click("NewsTab");
		// All three timers set to 300 seconds, the five minutes of play.
		foreach (string timer in new[] { "timeSinceRate", "timeSinceInterstital", "timeSinceNews" })
			Scenes.Set(inventory, timer, 300f);
		run.Frames(1);
		// While the inventory is open the news badge stays hidden even though its timer has
		// passed.
		Assert.False(badge.activeSelf);

		// Closing shows the badge and starts the rating prompt, "Having Fun?" followed by "Rate
		// Me!".
		run.Tap("Inventory");
		Assert.True(badge.activeSelf);
		Assert.Equal("Having Fun?", DialogTitle());
		Scenes.Answer("YES");
		Assert.Equal("Rate Me!", DialogTitle());
		Scenes.Answer("YES");
		Assert.Null(DialogTitle());
		Assert.True(Serialization.GetRated());
		// The rating prompt took this close, so the interstitial timer was not reset.
		Assert.True(Scenes.Read<float>(inventory, "timeSinceInterstital") >= 300f);

		run.Tap("Inventory");
		Assert.False(badge.activeSelf);
		// Reopening hides the badge and the NEWS tab is still the one selected.
		Assert.True(Scenes.Get<Toggle>("NewsTab").isOn);
		// With the game already rated, this close raises no dialog and shows an interstitial,
		// which resets its timer below one second.
		Scenes.Set(inventory, "timeSinceRate", 300f);
		run.Tap("Inventory");
		Assert.Null(DialogTitle());
		Assert.True(Scenes.Read<float>(inventory, "timeSinceInterstital") < 1f);

		// Escape is turned into the back action, which asks "Quit?"; NO leaves the engine running
		// and YES stops it.
		Input.HostKeyDown(KeyCode.Escape);
		run.Frames(1);
		Assert.Equal("Quit?", DialogTitle());
		Scenes.Answer("NO");
		run.Frames(1);
		Assert.True(EngineHost.Running);
		Input.HostKeyDown(KeyCode.Escape);
		run.Frames(1);
		Scenes.Answer("YES");
		Assert.False(EngineHost.Running);
	}

	[Fact]
	public void StartClearsRemindersAndLogsThePageViewAndPauseOrQuitSetsOneReminder()
	{
		// Not started yet, so the start-up log lines fall inside the captured output.
		var run = new GameRun();
		string start = Console(() => run.Started());
		Assert.Contains("AV game services awake", start);
		Assert.Contains("AV google analytics awake", start);
		Assert.DoesNotContain("AV SET NOTIFICATION", start);

		// A pause lasting one frame logs the reminder being set and the native notification call.
		string paused = Console(() => { EngineHost.Pause(true); run.Frames(1); EngineHost.Pause(false); });
		Assert.Contains("AV SET NOTIFICATION", paused);
		Assert.Contains("Call Native Notification code", paused);
		// Paused and resumed with no frame between, then quit, the set-reminder line does not
		// appear.
		Assert.DoesNotContain("AV SET NOTIFICATION", Console(() => { EngineHost.Pause(true); EngineHost.Pause(false); Application.Quit(); }));

		// A fresh run quitting straight away does reach the native notification code.
		new GameRun().Started();
		Assert.Contains("Call Native Notification code", Console(() => Application.Quit()));
	}

	[Fact]
	public void RewardedVideoRewardsOnlyAFinishedVideoAndSaysWhenNoneIsReady()
	{
		var run = new GameRun();
		Assert.Contains("AV admob awake", Console(() => run.Started()));
		run.Tap("Inventory");
		// Clicks the locked Sand block, checks the video offer and returns only what answering YES
		// writes to the console.
		Func<string> offer = () => {
			run.Click("Sand");
			Assert.Equal("Free Blocks", DialogTitle());
			return Console(() => Scenes.Answer("YES"));
		};
		// With no video made ready the offer ends in a "Video Ads" dialog saying none is
		// available.
		offer();
		Assert.Equal("Video Ads", DialogTitle());
		Assert.Equal("No Videos available, please try again later", Scenes.Get<TMPro.TextMeshProUGUI>("DialogMessage").text);
		Scenes.Answer("OK");

		// Failed and skipped videos are each logged, and neither adds to the watched count.
		Advertisement.TestMakeReady(ShowResult.Failed);
		Assert.Contains("Ad Failed", offer());
		Advertisement.TestMakeReady(ShowResult.Skipped);
		Assert.Contains("Ad Skipped", offer());
		Assert.Null(DialogTitle());
		Assert.Equal(0, Serialization.GetVideosWatched());

		Advertisement.TestMakeReady(ShowResult.Finished);
		offer();
		Assert.Equal("Congratulations!", DialogTitle());
		Assert.Equal(1, Serialization.GetVideosWatched());

		// What is destroyed, for example by a change of scene, no longer listens for videos
		var gone = new MonoBehaviour[] { Scenes.Get<PonyMenu>("PonyMenu"), Scenes.Get<InventoryController>("InventoryController"),
			Scenes.Get<SettingsController>("SettingsController"), run.Player };
		// Destroying these objects must remove their handlers from the ad manager's events.
		foreach (MonoBehaviour b in gone)
			UnityEngine.Object.Destroy(b.gameObject);
		// One frame so the deferred Destroy has taken effect.
		run.Frames(1);
		PluginInterface.UnityAdsManager ads = PluginInterface.UnityAdsInstance;
		// Null events are dropped before GetInvocationList; the check collects every handler's
		// target and none may be a destroyed component.
		Assert.Empty(new Delegate[] { ads.OnVideoWatched, ads.NoVideoAvailable, ads.OnVideoShown, ads.OnVideoDismissed }
			.Where(d => d != null).SelectMany(d => d.GetInvocationList()).Select(d => d.Target).Intersect(gone));
	}

	[Fact]
	public void KeysComeFromTheKeysResourceAndAMissingPathThrows()
	{
		// Keys are looked up by a "Section/Name" path in the keys resource.
		Assert.Equal("placeholder-admob-banner", PluginInterface.GetKey("AdMob/AndroidBannerKey"));
		Assert.Equal("http://127.0.0.1:8917/houseads.xml", PluginInterface.GetKey("HouseAds/AndroidLink"));
		Assert.Equal(new[] { "inventory", "inventoryFallBack" }, PluginInterface.GetArray("HouseAds/AndroidSlots").Select(t => (string)t));
		Assert.Equal("com.example.voxeldragons", PluginInterface.GetPackageName());
		// Either a missing name or a missing section throws.
		Assert.ThrowsAny<Exception>(() => PluginInterface.GetKey("AdMob/AndroidMissingKey"));
		Assert.ThrowsAny<Exception>(() => PluginInterface.GetKey("Missing/AndroidKey"));
	}

	static bool AllImages(params string[] slots)
	{
		// True once each slot has an advert returned by GetAdvertAtSlot, which UntilImages treats
		// as its image being present.
		return slots.All(s => PluginInterface.HouseAdInstance.GetAdvertAtSlot(s) != null);
	}

	/// <summary>Runs frames until these slots' adverts have images; the downloads take real time, so frames are paced.</summary>
	static string UntilImages(GameRun run, params string[] slots)
	{
		// A 20-second wall-clock cap; the one-millisecond sleep gives the download threads time
		// between frames.
		var clock = System.Diagnostics.Stopwatch.StartNew();
		string log = Console(() => {
			while (!AllImages(slots) && clock.Elapsed.TotalSeconds < 20) {
				run.Frames(1);
				System.Threading.Thread.Sleep(1);
			}
		});
		// The failure message carries the captured log to show what the downloads reported.
		Assert.True(AllImages(slots), "adverts and images not downloaded:\n" + log);
		return log;
	}

	[Fact]
	public void HouseAdsAreDownloadedCachedAndHandedOutInTurnBySlot()
	{
		// The cache holds an XML with no advert in it yet
		string cache = Path.Combine(NewDataDir(), "HouseAds");
		Directory.CreateDirectory(cache);
		File.WriteAllText(Path.Combine(cache, "advertCache.xml"), "<ads></ads>");
		// The run gets the parent folder so the cache sits at DataDir/HouseAds.
		var first = new GameRun(Path.GetDirectoryName(cache)).Started();
		UntilImages(first, "inventory1", "inventory2", "inventoryFallBack");
		Assert.True(File.Exists(Path.Combine(cache, "advertCache.xml")));
		// Images are cached as slot id plus update time plus ".png"; inventory1 served with time 1
		// gives "inventory11.png". Sorted ordinally for a stable comparison.
		Assert.Equal(new[] { "inventory11.png", "inventory21.png", "inventoryFallBack1.png" },
			Directory.GetFiles(cache, "*.png").Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));

		PluginInterface.AVHouseAdManager ads = PluginInterface.HouseAdInstance;
		// Asking for "inventory" hands out inventory2 and inventory1 in turn; inventoryFallBack is
		// not part of that turn.
		Assert.Equal(new[] { "inventory2", "inventory1", "inventory2" }, Enumerable.Range(0, 3).Select(i => ads.GetAdFromSlot("inventory").slotId));
		AVHouseAd fallback = ads.GetAdFromSlot("inventoryFallBack");
		Assert.Equal("inventoryFallBack", fallback.slotId);
		Assert.True(fallback.HD && fallback.active);
		Assert.Equal(64, fallback.image.width);

		// The next start has the adverts and their images from the cache at once
		var second = new GameRun(first.DataDir);
		second.Frames(3);
		Assert.True(AllImages("inventory1", "inventory2", "inventoryFallBack"));
	}

	[Fact]
	public void DownloadedAdvertsMergeIntoTheCachedOnesAndImagesStayInTheCacheFolder()
	{
		string dir = NewDataDir();
		// The "outside" slot id begins with "../" so its image path would leave the cache folder.
		string cache = Path.Combine(dir, "HouseAds"), outside = "../" + Guid.NewGuid().ToString("N");
		Directory.CreateDirectory(cache);
		string img = HouseAdServer.BaseUrl + "inventory2.png";
		// Cached entries: broken points at an image the server lacks, inventory1 is older than the
		// served one, inventory3 is no longer served, inventory2 has the served time, banner is
		// inactive.
		File.WriteAllText(Path.Combine(cache, "advertCache.xml"), "<ads>" +
			"<ad updatetime=\"1\" slotid=\"broken\" imgurl=\"" + HouseAdServer.BaseUrl + "missing.png\" active=\"1\" />" +
			"<ad updatetime=\"0\" slotid=\"inventory1\" adurl=\"old\" imgurl=\"" + img + "\" active=\"1\" />" +
			"<ad updatetime=\"5\" slotid=\"inventory3\" adurl=\"gone\" imgurl=\"" + img + "\" active=\"1\" />" +
			"<ad updatetime=\"1\" slotid=\"inventory2\" adurl=\"cached\" imgurl=\"" + img + "\" active=\"1\" />" +
			"<ad updatetime=\"1\" slotid=\"" + outside + "\" imgurl=\"" + img + "\" active=\"1\" />" +
			"<ad updatetime=\"1\" slotid=\"banner\" imgurl=\"" + img + "\" active=\"0\" /></ads>");
		// A cached image of 20 pixels or less is not used
		File.WriteAllBytes(Path.Combine(cache, "inventory35.png"), new Texture2D(10, 10).EncodeToPNG());

		var run = new GameRun(dir);
		string log = Console(() => run.Started());
		log += UntilImages(run, "inventory1", "inventory2", "inventory3", "inventoryFallBack", outside);
		PluginInterface.AVHouseAdManager ads = PluginInterface.HouseAdInstance;
		// A newer time replaces the cached advert, the same time keeps it, and one no longer served stays
		Assert.Equal(HouseAdServer.BaseUrl, ads.GetAdvertAtSlot("inventory1").adURL);
		Assert.Equal("cached", ads.GetAdvertAtSlot("inventory2").adURL);
		Assert.Equal("gone", ads.GetAdvertAtSlot("inventory3").adURL);
		Assert.Equal(48, ads.GetAdvertAtSlot("inventory3").image.width);
		Texture2D saved = new Texture2D(1, 1);
		saved.LoadImage(File.ReadAllBytes(Path.Combine(cache, "inventory35.png")));
		Assert.Equal(48, saved.width);
		// An inactive advert gets no image; a default advert is handed out only where a slot has no other
		Assert.Null(ads.GetAdvertAtSlot("banner"));
		// Passing true returns the advert even without an image; marking inventory3 as default
		// takes it out of the turn but not out of its own slot.
		ads.GetAdvertAtSlot("inventory3", true).defaultAd = true;
		Assert.Equal(new[] { "inventory2", "inventory1", "inventory2" }, Enumerable.Range(0, 3).Select(i => ads.GetAdFromSlot("inventory").slotId));
		Assert.Equal("inventory3", ads.GetAdFromSlot("inventory3").slotId);
		Assert.Null(ads.GetAdFromSlot("nothing"));
		// An image that can't be downloaded is tried once, not again on every frame
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(log, "Image Download error"));
		// A slot id leading out of the cache folder: its image is used but not written there
		Assert.Contains("image cache path outside cache folder", log);
		Assert.False(File.Exists(Path.Combine(cache, outside + "1.png")));
	}

	[Fact]
	public void SecurePrefsKeepValuesUnderScrambledKeysAcrossRunsAndRejectATamperedNumber()
	{
		var first = new GameRun().Started();
		Serialization.SetIntSecure("gems", 4242);
		Serialization.SetBoolSecure("vip", true);
		Serialization.SetStringSecure("nick", "Ember");
		// Quitting writes PlayerPrefs.json into the data folder.
		Application.Quit();
		string file = Path.Combine(first.DataDir, "PlayerPrefs.json");
		string text = File.ReadAllText(file);
		// Neither the key names nor the quoted text "4242" appear in the file.
		Assert.DoesNotContain("vip", text);
		Assert.DoesNotContain("nick", text);
		Assert.DoesNotContain("\"4242\"", text);

		// The next run reads the prefs on construction, so Started is not needed.
		new GameRun(first.DataDir);
		Assert.Equal(4242, Serialization.GetIntSecure("gems", -1));
		Assert.True(Serialization.GetBoolSecure("vip", false));
		Assert.Equal("Ember", Serialization.GetStringSecure("nick", null));
		// Keys never set give back the default passed in.
		Assert.Equal(7, Serialization.GetIntSecure("coins", 7));
		Assert.False(Serialization.GetBoolSecure("admin", false));

		// The player edits the saved number: it is rejected
		JObject prefs = JObject.Parse(text);
		((JProperty)prefs["ints"].Children().Single(p => (int)((JProperty)p).Value == 4242)).Value = 9999;
		File.WriteAllText(file, prefs.ToString());
		new GameRun(first.DataDir);
		Assert.Equal(-1, Serialization.GetIntSecure("gems", -1));
	}
}
