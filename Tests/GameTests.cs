/*
 * xUnit tests that drive the game through Player.Start and Player.Run, then check the printed
 * output or the scene's objects. Open sets the platform and loads the menu. It can point the ad
 * feed elsewhere before the frame that starts the download. Run gathers what one batch of commands
 * printed. All engine state is static, so each test begins by reopening a scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world, as Unity is, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test for each thing the game does, each typing commands into the Player's own scenes.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Nowhere names a file the download cannot read, so the feed fails; Store begins every opened
	/// store link, and the tests add the app's id and query to it.
	/// </summary>
	const string Nowhere = "file:///nowhere/ads.xml", Store = "Opening URL: https://play.google.com/store/apps/details?id=com.sampleapps.";

	// Loads the menu, with the feed at the given address when one is given, and starts it.
	static void Open(RuntimePlatform platform, string feed = null)
	{
		Application.platform = platform;
		Player.Start();
		if (feed != null)
			GameObject.Find("XmlCanvas").GetComponent<XmlDownloaderUnityScript>().xmlUrl = feed;
		PlayerLoop.Frame();
	}

	// Types the commands and returns what the Player printed.
	static string Run(params string[] commands)
	{
		StringWriter output = new StringWriter();
		// Each call gets a fresh writer, so it returns only what its own commands printed.
		Console.SetOut(output);
		foreach (string command in commands)
			Player.Run(command);
		return output.ToString();
	}

	// The menu, with its interstitial closed and its exit dialog open, on a system in the given
	// language.
	static string MenuIn(string lang)
	{
		Environment.SetEnvironmentVariable("LANG", lang);
		Open(RuntimePlatform.Android);
		return Run("key Escape", "key Escape", "screen");
	}

	static int Answer()
	{
		string[] sum = GameObject.Find("ParentalQuestion").GetComponent<Text>().text.Split(' ');
		// Adds the first and third words, so a question written as "3 + 4" gives 7.
		return int.Parse(sum[0]) + int.Parse(sum[2]);
	}

	[Fact]
	public void MenuOpensPianoAndDrums()
	{
		Open(RuntimePlatform.Android);
		// Sent directly, with no frame before the asserts, so they see the scene before the
		// pending load runs.
		GameObject.Find("GameManager").SendMessage("Piano");
		Assert.NotNull(GameObject.Find("LoadingScreen"));
		Assert.Null(GameObject.Find("XmlCanvas"));
		// wait 0.1 runs a single frame, at whose end the load happens.
		Assert.Contains("Loading scene 1", Run("wait 0.1"));
		Assert.Contains("Loading scene 2", Run("load 0", "send GameManager Drums"));
	}

	[Fact]
	public void BackKeyClosesInterstitialThenAsksToExit()
	{
		Open(RuntimePlatform.Android);
		// wait 1 runs 10 frames, in which the feed and its interstitial arrive.
		Run("wait 1", "key Escape");
		Assert.False(ButtonIconScript.interstitialAdsShowing);
		Assert.Null(GameObject.Find("Interstitial"));
		Assert.Null(GameObject.Find("ExitPanel"));
		Run("key Escape");
		Assert.NotNull(GameObject.Find("ExitPanel"));
		Run("send GameManager cancel");
		Assert.Null(GameObject.Find("ExitPanel"));
		Assert.Contains("Quitting", Run("key Escape", "send GameManager exit"));
	}

	[Fact]
	public void MenuFollowsTheDeviceLanguage()
	{
		string lang = Environment.GetEnvironmentVariable("LANG");
		try
		{
			string french = MenuIn("fr_FR.UTF-8");
			Assert.Contains("LocalLogo \"Piano et Batterie\"", french);
			Assert.DoesNotContain("MainLogo", french);
			// The French layout moves both buttons up by 100, from y 50 to 150.
			Assert.Contains("at=(80.0, 150.0)\n  DrumBtn sprite=DrumBtn alpha=1 at=(-80.0, 150.0)", french);
			Assert.Contains("\"Voulez-vous quitter ?\"\n    YesText \"Oui\"\n    NoText \"Non\"", french);

			// Dutch is not in SystemLanguage, so nl gives Unknown, and the menu keeps its English
			// texts and its buttons at y 50.
			string dutch = MenuIn("nl_NL.UTF-8");
			Assert.Contains("MainLogo", dutch);
			Assert.DoesNotContain("LocalLogo", dutch);
			Assert.Contains("at=(80.0, 50.0)", dutch);
			Assert.Contains("\"Do you want to exit?\"\n    YesText \"Yes\"\n    NoText \"No\"", dutch);
		}
		finally
		{
			Environment.SetEnvironmentVariable("LANG", lang);
		}
	}

	[Fact]
	public void PianoKeysPlayAndEveryFifthTapMovesTheCharacterOn()
	{
		Open(RuntimePlatform.Android);
		string tap = Run("load 1", "click 100 120", "screen");
		Assert.Contains("Sound: PianoC", tap);
		Assert.Contains("KeyC playing=KeyCPress", tap);
		// y 400 is above every key, since the keys span y 20 to 220.
		Assert.DoesNotContain("Sound", Run("click 100 400"));
		// With the C tap these make four, so the single tap in each pass is the fifth, tenth and
		// fifteenth, moving Bear from Idle to Dance, Jump and back to Idle, while the four taps
		// after it change nothing.
		Run("click 500 120", "click 500 120", "click 500 120");
		foreach (string clip in new[] { "Dance", "Jump", "Idle" })
		{
			Assert.Contains("Bear playing=Bear" + clip, Run("click 500 120", "screen"));
			Assert.Contains("Bear playing=Bear" + clip, Run(Enumerable.Repeat("click 500 120", 4).Append("screen").ToArray()));
		}
	}

	[Fact]
	public void DrumsPlayOnTapAndReplayWhileHeld()
	{
		Open(RuntimePlatform.Android);
		Assert.Contains("Sound: Snare", Run("load 2", "click 160 120"));
		Assert.DoesNotContain("Sound", Run("click 160 400"));
		// A drag to the same point holds the press on Tom for 11 frames, 1.1 s, against a clip of
		// 0.3 s.
		Assert.True(Regex.Matches(Run("drag 320 120 320 120"), "Sound: Tom").Count >= 3);
	}

	[Fact]
	public void CharacterButtonShowsTheNextAndPreviewsTheOneAfter()
	{
		Open(RuntimePlatform.Android);
		Run("load 1");
		// Bear is active first, so the first change shows Bunny and previews Cat.
		string[] characters = { "Bunny", "Cat", "Bear", "Bunny" };
		for (int i = 0; i < 3; i++)
			Assert.Matches("CharacterParent\n  " + characters[i] + " .*\nCharChangeBtn sprite=" + characters[i + 1], Run("send Camera CharChange", "screen"));
	}

	[Fact]
	public void BackFromAnInstrumentLoadsTheMenu()
	{
		Open(RuntimePlatform.Android);
		Assert.Contains("Loading scene 0", Run("load 1", "key Escape"));
		Assert.Contains("Loading scene 0", Run("load 2", "send Camera Back"));
	}

	[Fact]
	public void LeftSwipeSpinsTheGlobe()
	{
		Open(RuntimePlatform.Android);
		// A 10 px left drag and a rightward drag must leave the globe unturned; only the 100 px
		// left drag below spins it.
		Run("load 2", "drag 600 300 590 300", "drag 500 300 600 300");
		Transform globe = GameObject.Find("Globe").transform;
		Assert.Equal(0, globe.eulerAngles.y);
		Run("drag 600 300 500 300");
		float released = globe.eulerAngles.y;
		Run("wait 0.2");
		Assert.NotEqual(released, globe.eulerAngles.y);
		Run("click 10 10");
		float stopped = globe.eulerAngles.y;
		Run("wait 1");
		Assert.Equal(stopped, globe.eulerAngles.y);
	}

	[Fact]
	public void AnimationEventStopsTheAnimation()
	{
		Open(RuntimePlatform.Android);
		Assert.Contains("KeyC playing", Run("load 1", "click 100 120", "screen"));
		Assert.DoesNotContain("KeyC playing", Run("send KeyC StopAnimation", "screen"));
	}

	[Fact]
	public void BannerRotatesThroughTheFeedOrShowsTheDefault()
	{
		Open(RuntimePlatform.Android);
		Assert.Contains("BottomBar sprite=none alpha=0.6\n      BottomBanner sprite=banner2 alpha=1", Run("wait 1", "screen"));
		Assert.Contains("BottomBanner sprite=banner1", Run("wait 10", "screen"));

		// The Nowhere feed fails to load, so the default banner is shown instead.
		Open(RuntimePlatform.Android, Nowhere);
		Assert.Contains("BottomBanner sprite=DefaultBanner alpha=1", Run("wait 1", "screen"));
	}

	[Fact]
	public void AndroidBannerClickOpensTheLinkWithItsReferrerAndLogsIt()
	{
		Open(RuntimePlatform.Android);
		string click = Run("wait 1", "send BannerAds BannerAdsClicked");
		Assert.Contains(Store + "nurseryrhymes&referrer=utm_source%3DKidsMusic%26utm_medium%3DSmallBannerAds%26utm_content%3DNurseryRhymes%26utm_campaign%3DNurseryRhymes", click);
		Assert.Contains("timing: timingCategory=AdsLoadingIconads, timingInterval=50, campaignSource=KidsMusic", click);
		Assert.Contains("event: eventCategory=Button Action, eventAction=More Apps Small Banner Clicked - Nursery Rhymes", click);
		Assert.Contains("Flurry event: More Apps Small Banner Clicked - Nursery Rhymes", click);

		Open(RuntimePlatform.Android, Nowhere);
		Assert.Contains(Store + "songsforkids&hl=en&referrer=utm_source%3DKidsMusic", Run("wait 1", "send BannerAds BannerAdsClicked"));
	}

	[Fact]
	public void BannerClickOffAndroidAsksTheParentalSum()
	{
		Open(RuntimePlatform.IPhonePlayer);
		Run("wait 1", "send BannerAds BannerAdsClicked");
		int answer = Answer();
		// Each wrong attempt types a value other than the sum (for a sum of 12, first "1" and then
		// "3"), and the field must be empty after it, so the right answer lands in an empty field.
		Assert.DoesNotContain("Opening URL", Run("type ParentalAnswer " + answer / 10, "send BannerAds parental_Submit"));
		Assert.Contains("ParentalAnswer []", Run("type ParentalAnswer " + (answer + 1) % 10, "send BannerAds parental_Submit", "screen"));
		Assert.Contains(Store + "nurseryrhymes&ct=SmallBannerAds-KidsMusic&mt=8", Run("type ParentalAnswer " + answer, "send BannerAds parental_Submit"));
		Assert.Null(GameObject.Find("ParentalGate"));
		Run("send BannerAds BannerAdsClicked", "send BannerAds parental_goback");
		Assert.Null(GameObject.Find("ParentalGate"));
	}

	[Fact]
	public void InterstitialShowsFromTheFeedAndOpensItsLink()
	{
		Open(RuntimePlatform.Android);
		Assert.Contains("Interstitial sprite=interstitial", Run("wait 1", "screen"));
		Assert.DoesNotContain("Interstitial", Run("send XmlCanvas InterstialAdClickedOrClosed false", "screen"));
		Open(RuntimePlatform.Android);
		Assert.Contains(Store + "lullabies\n", Run("wait 1", "send XmlCanvas InterstialAdClickedOrClosed true"));

		Open(RuntimePlatform.IPhonePlayer);
		Assert.DoesNotContain("Opening URL", Run("wait 1", "send XmlCanvas InterstialAdClickedOrClosed true"));
		// Off Android the click only raised the gate; the right answer then opens the
		// interstitial's link.
		Assert.Contains(Store + "lullabies\n", Run("type ParentalAnswer " + Answer(), "send BannerAds parental_Submit"));
	}

	[Fact]
	public void FlurryTestButtonsLogTheirEvents()
	{
		Open(RuntimePlatform.Android);
		// Clicks give screen y from the bottom and GUI.Button flips it, so y 350 and 250 are GUI
		// rows 130 and 230. Each click takes three frames, two in Touch and one in Run, so a timed
		// event begun on one click and ended on the next lasts 0.3 s.
		string flurry = Run("load 3", "click 83 350", "click 240 350", "click 397 350", "click 240 250", "click 83 250", "click 397 250", "key Escape");
		Assert.EndsWith(string.Join("\n", "Loading scene 3",
			"Flurry event: TEST_EVENT_NO_PARAMS_Android",
			"Flurry event: TEST_EVENT_WITH_PARAMS_Android {key0=val0, key1=val1, key2=val2}",
			"Flurry timed event: TEST_EVENT_TIMED_Android",
			"Flurry timed event ended after 0.3 s: TEST_EVENT_TIMED_Android",
			"Flurry timed event: TEST_EVENT_TIMED_Android {key0=val0, key1=val1, key2=val2}",
			"Flurry timed event ended after 0.3 s: TEST_EVENT_TIMED_Android {end_key0=end_val0, end_key1=end_val1, end_key2=end_val2}",
			"Quitting\n"), flurry);
	}
}
