/*
 * The tests start the game with no engine time and then step it frame by frame or for set seconds.
 * Device answers come from environment variables and from static figures on SystemInfo, Screen and
 * TGBuildConfig written before time runs. Because those statics outlive a test, the quality test
 * puts them back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Start-up, the permission gate, the loading scene and automatic quality.</summary>
public class SceneTests
{
	[Fact]
	public void StartUpGoesThroughTheLoadingSceneToTheDemoWithOneTGTools()
	{
		Game.Start(0);
		List<string> shown = new List<string>();
		bool bannerDuringLoading = false;
		string version = null;
		// Frames are stepped one at a time so each distinct non-empty percentage is recorded once,
		// along with whether the banner was up and the version text at that moment. A hundred
		// frames are expected to finish loading.
		for (int frame = 0; frame < 100; frame++)
		{
			Engine.Frame();
			if (Game.Shown("Percentage") && Game.Text("Percentage") != "" && !shown.Contains(Game.Text("Percentage")))
			{
				shown.Add(Game.Text("Percentage"));
				bannerDuringLoading |= Game.Shown("BannerCanvas");
				version = Game.Text("Version");
			}
		}
		Assert.Equal(new[] { "0%", "30%", "60%", "90%", "100%" }, shown);
		Assert.False(bannerDuringLoading);
		Assert.Equal("V1.0.5 (10514) Q5", version);
		Assert.True(Game.Shown("TestShowBanner"));
		Assert.True(Game.Logged("Heyzap: banner shown"), Game.Log.ToString());
		Assert.Equal(30, Application.targetFrameRate);
		TGTools tools = Assert.Single(UnityEngine.Object.FindObjectsOfType<TGTools>());

		// Reloading the scene must keep the very same TGTools instance and never create a second
		// one.
		Game.Click("TestReloadScene");
		Engine.Run(1);
		Assert.True(Game.Shown("TestShowBanner"));
		Assert.Same(tools, Assert.Single(UnityEngine.Object.FindObjectsOfType<TGTools>()));
		Assert.Equal(0, Engine.errorCount);
	}

	/// <summary>
	/// SPLIT_ANDROID_BINARY is set after Start, because Start resets it to false. Start(0) has run
	/// no time, so the gate still sees the new value.
	/// </summary>
	static void StartGate(string answer)
	{
		Game.Start(0, "NOODLE_PERMISSION=" + answer);
		TGBuildConfig.SPLIT_ANDROID_BINARY = true;
		Engine.Run(0.1f);
	}

	[Fact]
	public void GrantedPermissionOpensTheLoadingScene()
	{
		StartGate("granted");
		Assert.True(Game.Logged("NoodlePermissionGranter: asks for WRITE_EXTERNAL_STORAGE"));
		Assert.True(Game.Shown("LoadingCanvas"));
	}

	[Fact]
	public void DeniedPermissionShowsTheAskDialogAndAsksAgain()
	{
		StartGate("denied");
		Assert.True(Game.Shown("AskPermissionDialog") && Game.Shown("Warning"));
		Assert.False(Game.Shown("OpenSettingsDialog"));

		// The answer is changed before AskAgain so the second request comes back granted.
		Environment.SetEnvironmentVariable("NOODLE_PERMISSION", "granted");
		Game.Click("AskAgain");
		Engine.Run(0.1f);
		Assert.True(Game.Shown("LoadingCanvas"));
	}

	[Fact]
	public void ForeverDeniedPermissionOpensTheSettingsAndAsksASecondLater()
	{
		StartGate("forever_denied");
		Assert.True(Game.Shown("OpenSettingsDialog") && Game.Shown("Warning"));
		Assert.False(Game.Shown("AskPermissionDialog"));

		Environment.SetEnvironmentVariable("NOODLE_PERMISSION", "granted");
		Game.Click("OpenSettings");
		Assert.True(Game.Logged("AndroidJava: android.content.Intent.new(android.settings.APPLICATION_DETAILS_SETTINGS"));
		Assert.True(Game.Logged(".startActivity(android.content.Intent)"));
		// Nothing loads within 0.9 seconds of opening the settings. Another 0.2 seconds, passing
		// one second, brings the repeated request, which is now granted.
		Engine.Run(0.9f);
		Assert.False(Game.Shown("LoadingCanvas"));
		Engine.Run(0.2f);
		Assert.True(Game.Shown("LoadingCanvas"));
	}

	[Fact]
	public void SceneChangeShowsTheFeaturedGameFromTheSavedConfig()
	{
		Game.Start(1);
		// The loading art and a config whose first line is the featured link are in place before
		// the reload. The 0.04 seconds run afterwards are expected to fall while the loading
		// screen is still up.
		File.Copy(Path.Combine(Scenes.Root, "stubs", "moregames", "android_googleplay", "Featured-LOADING.jpg"), Path.Combine(Game.Dir, "Featured-LOADING.jpg"));
		PlayerPrefs.SetString("TGMOREGAMES_CONFIG", "market://details?id=featured\nhttp://www.studio.example");
		Game.Click("TestReloadScene");
		Engine.Run(0.04f);

		Sprite featured = Game.Node("FeaturedGame").GetComponent<Image>().sprite;
		// The copied art is expected to decode 48 by 80 pixels.
		Assert.Equal(48, featured.texture.width);
		Assert.Equal(80, featured.texture.height);
		Game.Click("FeaturedGame");
		Assert.True(Game.Logged("OpenURL: market://details?id=featured"));
		Engine.Run(1);
		Assert.True(Game.Shown("TestShowBanner"));
	}

	[Fact]
	public void FeaturedGameNeedsANamedSceneAndALink()
	{
		Game.Start(1);
		// An empty first line gives no link, so the featured button is expected to be disabled.
		PlayerPrefs.SetString("TGMOREGAMES_CONFIG", "\nhttp://www.studio.example");
		Game.Click("TestReloadScene");
		Engine.Run(0.04f);
		Assert.False(Game.Node("FeaturedGame").GetComponent<Button>().enabled);

		Engine.Run(1);
		// Even with showFeaturedGame set, loading LoadingScene on its own must not show the
		// featured game.
		TGLoadingScene.showFeaturedGame = true;
		UnityEngine.SceneManagement.SceneManager.LoadScene("LoadingScene");
		Engine.Run(0.04f);
		Assert.False(Game.Shown("FeaturedGame"));
	}

	/// <summary>Quality a LoadingScene picks when it wakes at level 6 on the device.</summary>
	static int AutoQuality(int memory, int graphicsMemory, int cpus, int width, int height)
	{
		// These figures are static and stay set after the call. The level is read after the
		// component has been added and destroyed.
		SystemInfo.systemMemorySize = memory;
		SystemInfo.graphicsMemorySize = graphicsMemory;
		SystemInfo.processorCount = cpus;
		Screen.width = width;
		Screen.height = height;
		QualitySettings.SetQualityLevel(6, true);
		GameObject scene = new GameObject("LoadingScene");
		scene.AddComponent<TGLoadingScene>();
		UnityEngine.Object.DestroyImmediate(scene);
		return QualitySettings.GetQualityLevel();
	}

	[Fact]
	public void AutomaticQualityFollowsMemoryCpusAndScreenSize()
	{
		Game.Start(0);
		try
		{
			Assert.Equal(5, AutoQuality(4096, 1024, 4, 1080, 1920));
			Assert.Equal(2, AutoQuality(1536, 512, 2, 720, 1280));
			Assert.Equal(1, AutoQuality(1024, 256, 8, 480, 800));
			Assert.Equal(0, AutoQuality(512, 256, 1, 240, 320));
			Assert.Equal(3, AutoQuality(2048, 1024, 4, 640, 960));

			// With logging that throws on SystemInfo lines, the smallest device gets 3 instead of
			// its usual 0 and one engine error is counted.
			Console.SetOut(new FailingLog());
			Assert.Equal(3, AutoQuality(512, 256, 1, 240, 320));
			Assert.Equal(1, Engine.errorCount);
		}
		finally
		{
			// Puts back the first case's large-device figures for later tests.
			AutoQuality(4096, 1024, 4, 1080, 1920);
		}
	}

	/// <summary>A device whose figures cannot be read: logging them fails.</summary>
	class FailingLog : StringWriter
	{
		public override void WriteLine(string value)
		{
			// Only lines starting with SystemInfo fail, and the rest are written as usual.
			if (value.StartsWith("SystemInfo"))
				throw new InvalidOperationException("no device figures");
			base.WriteLine(value);
		}
	}
}
