/*
 * Each test begins with Game.Start on a fresh device folder, passing NAME=value environment
 * settings such as HEYZAP_FILL or HEYZAP_VIDEO for that run. It then drives the game by clicking
 * named buttons and advancing engine time, and checks what is shown, logged, saved to PlayerPrefs
 * or held in Time.timeScale and AudioListener.pause. The top offset of the safe area is how the
 * tests measure the room kept for a banner.
 */
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Banner, house banner, interstitial, rewarded video, ad-free period, test suite.</summary>
public class AdsTests
{
	/// <summary>
	/// Reads offsetMax.y of the SafeArea RectTransform. The tests expect -75 with a network banner,
	/// -32 with the house banner and 0 with none, so the negative value is the room left for the
	/// banner.
	/// </summary>
	static float SafeAreaTop { get { return ((RectTransform)Game.Node("SafeArea").transform).offsetMax.y; } }

	[Fact]
	public void NetworkBannerShowsAndHidesAndTheCanvasMakesRoomForIt()
	{
		Game.Start(1);
		Assert.True(Game.Shown("CloseAdsButton"));
		Assert.False(Game.Shown("HouseBanner"));
		Assert.Equal(-75, SafeAreaTop);

		// Hiding ads is checked without running any engine time, so the banner canvas and its
		// margin must go at once.
		Game.Click("TestHideAds");
		Assert.False(Game.Shown("BannerCanvas"));
		Assert.Equal(0, SafeAreaTop);

		Game.Click("TestShowBanner");
		Engine.Run(0.5f);
		Assert.True(Game.Shown("CloseAdsButton"));
		Assert.Equal(-75, SafeAreaTop);
	}

	[Fact]
	public void WithoutFillTheHouseBannerShowsItsArtAndOpensTheFirstLink()
	{
		// Start(0, ...) runs no engine time, so the art and config are in place before anything
		// looks for them. The folder is created first because File.Copy needs it to exist.
		Game.Start(0, "HEYZAP_FILL=0");
		Directory.CreateDirectory(Game.Dir);
		File.Copy(Path.Combine(Scenes.Root, "stubs", "moregames", "android_googleplay", "Featured-BANNER.jpg"), Path.Combine(Game.Dir, "Featured-BANNER.jpg"));
		// The saved config is newline-separated, and the click below expects the house banner to
		// open its first line.
		PlayerPrefs.SetString("TGMOREGAMES_CONFIG", "market://details?id=house\nhttp://www.studio.example");
		Engine.Run(1);

		Assert.True(Game.Shown("HouseBanner") && Game.Shown("CloseAdsButton"));
		// The copied art is expected to decode 64 pixels wide, and the house banner keeps 32 units
		// rather than the network banner's 75.
		Assert.Equal(64, Game.Node("HouseBanner").GetComponent<Image>().sprite.texture.width);
		Assert.Equal(-32, SafeAreaTop);
		Game.Click("HouseBanner");
		Assert.True(Game.Logged("OpenURL: market://details?id=house"));
	}

	[Fact]
	public void InterstitialThenTheRemoveAdsOfferPausesTheGame()
	{
		Game.Start(1);
		// The first interstitial is expected to be logged as shown with no InterstitialCanvas. The
		// request made after the offer closes shows that canvas instead.
		Game.Click("TestShowInterstitial");
		Assert.True(Game.Logged("Heyzap: interstitial shown"));
		Assert.False(Game.Shown("InterstitialCanvas"));
		Engine.Run(1.1f);
		Assert.True(Game.Shown("RemoveAdsCanvas"));
		Assert.Equal("$2.99", Game.Text("RemoveAdsPrice"));
		Assert.True(Game.Node("WatchVideo").GetComponent<Button>().interactable);
		// A timeScale of 0 is how the test sees that the remove-ads offer pauses the game, and
		// closing the offer must restore 1.
		Assert.Equal(0, Time.timeScale);

		Game.Click("CloseRemoveAds");
		Assert.Equal(1, Time.timeScale);
		Game.Click("TestShowInterstitial");
		Assert.True(Game.Shown("InterstitialCanvas"));
		Engine.Run(1.1f);
		Game.Click("CloseRemoveAds");
		// Right after the second offer closes no interstitial is available, and 40 seconds of
		// engine time make one available again.
		Assert.False(TGTools.Ads.InterstitialAvailable());
		Engine.Run(40);
		Assert.True(TGTools.Ads.InterstitialAvailable());
	}

	[Fact]
	public void NoInterstitialForAPlayerLikelyToSpend()
	{
		// With a spend probability of 0.9, spendProbability is expected true, so ShowInterstitial
		// must refuse, and after the offer delay nothing may be logged or shown.
		Game.Start(5, "PLAYGAMES_SPEND_PROBABILITY=0.9");
		Assert.True(TGTools.Social.spendProbability);
		Assert.False(TGTools.Ads.ShowInterstitial());
		Engine.Run(1.1f);
		Assert.False(Game.Logged("interstitial shown"));
		Assert.False(Game.Shown("RemoveAdsCanvas"));
	}

	[Fact]
	public void RewardedVideoPausesAndMutesWhilePlayingThenRewards()
	{
		Game.Start(1);
		Game.Click("TestShowRewarded");
		// A tenth of a second in, the video is playing, so game time and audio are both paused.
		// Two more seconds let it finish, restore both and write the reward text.
		Engine.Run(0.1f);
		Assert.Equal(0, Time.timeScale);
		Assert.True(AudioListener.pause);
		Engine.Run(2);
		Assert.Equal(1, Time.timeScale);
		Assert.False(AudioListener.pause);
		Assert.Equal("Completed", Game.Text("RewardText"));
	}

	[Fact]
	public void IncompleteVideoGivesNothingAndDropsTheAdFreeRequest()
	{
		Game.Start(1, "HEYZAP_VIDEO=incomplete");
		Game.Click("CloseAdsButton");
		Game.Click("WatchVideo");
		Engine.Run(2.2f);
		Assert.Equal(string.Empty, Game.Text("RewardText"));
		Assert.Equal(1, Time.timeScale);

		// Clearing the setting lets later videos complete. A normal rewarded video must then
		// reward but leave REMOVE_ADS_TIMEOUT at "0", which shows the failed offer's ad-free
		// request was not kept.
		System.Environment.SetEnvironmentVariable("HEYZAP_VIDEO", null);
		Engine.Run(40);
		Game.Click("TestShowRewarded");
		Engine.Run(2.2f);
		Assert.Equal("Completed", Game.Text("RewardText"));
		Assert.Equal("0", PlayerPrefs.GetString("REMOVE_ADS_TIMEOUT"));
	}

	[Fact]
	public void OfferVideoGivesAnAdFreePeriodThenTheBannerReturns()
	{
		Game.Start(1);
		// A one-second ad-free period lets the banner's return be seen within the test.
		TGTools.Ads.bannerTimeOutSeconds = 1;
		Game.Click("CloseAdsButton");
		Game.Click("WatchVideo");
		Engine.Run(2.2f);
		Assert.NotEqual("0", PlayerPrefs.GetString("REMOVE_ADS_TIMEOUT"));
		Assert.Equal(string.Empty, Game.Text("RewardText"));
		Assert.False(Game.Shown("BannerCanvas") || Game.Shown("RemoveAdsCanvas"));
		Game.Click("TestShowBanner");
		Assert.False(Game.Shown("BannerCanvas"));

		// Real time, not engine time, is slept past the one-second period before the engine runs,
		// and the banner is expected back only then.
		Thread.Sleep(1100);
		Engine.Run(2);
		Assert.True(Game.Shown("BannerCanvas"));
	}

	[Fact]
	public void TestSuiteOpensInADebugBuild()
	{
		Game.Start(1);
		// In this build the test-suite button is expected only to log that the mediation test
		// suite opened.
		Game.Click("TestShowDashboard");
		Assert.True(Game.Logged("Heyzap: mediation test suite opened"));
	}
}
