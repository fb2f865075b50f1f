/*
 * The tests open the more-games screen against files served from the WWW_ROOT folder that
 * Game.Start sets. They check what is saved to PlayerPrefs and the game folder, which images open
 * links, and that closing the screen brings the banner back. The second test points WWW_ROOT at a
 * folder it builds itself, to serve a newer version whose image cannot be read.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The more-games screen and its server.</summary>
public class MoreGamesTests
{
	[Fact]
	public void MoreGamesFetchesSavesAndShowsTheServersGamesThenEscapeCloses()
	{
		Game.Start(1);
		Game.Click("TestMoreGames");
		Assert.False(Game.Shown("BannerCanvas"));
		Engine.Run(0.2f);
		// After a fifth of a second, version 3, the config starting with the store link and
		// Featured-BIG.jpg are expected saved, with no engine errors.
		Assert.Equal(3, PlayerPrefs.GetInt("TGMOREGAMES_VERSION"));
		Assert.StartsWith("market://details?id=com.northwindstudio.googleplay.cargotrucks\n", PlayerPrefs.GetString("TGMOREGAMES_CONFIG"));
		Assert.True(File.Exists(Path.Combine(Game.Dir, "Featured-BIG.jpg")));
		Assert.False(File.Exists(Path.Combine(Game.Dir, "Featured-ICON-2.jpg")));
		Assert.Equal(64, Game.Node("Featured-BIG").GetComponent<Image>().sprite.texture.width);
		Assert.Equal(0, Engine.errorCount);

		foreach (string image in new[] { "Featured-BIG", "Featured-MEDIUM-RIGHT", "Featured-ICON-5", "Featured-PELBETEC-LOGO" })
			Game.Click(image);
		// Four images are clicked but exactly two OpenURL lines are expected, in this order: the
		// store link and a mail link.
		Assert.Equal(new[] { "OpenURL: market://details?id=com.northwindstudio.googleplay.cargotrucks", "OpenURL: mailto:games@studio.example" },
			Game.Log.ToString().Split('\n').Where(line => line.StartsWith("OpenURL")));

		Engine.Press(KeyCode.Escape);
		Engine.Frame();
		Assert.False(Game.Shown("TGMoreGames(Clone)"));
		Assert.True(Game.Shown("BannerCanvas"));
	}

	[Fact]
	public void OnlyANewVersionIsFetchedAndOnlyA404IsForgiven()
	{
		Game.Start(1);
		Game.Click("TestMoreGames");
		Engine.Run(0.2f);
		Game.Click("CloseMoreGames");
		Assert.False(Game.Shown("TGMoreGames(Clone)"));
		Assert.True(Game.Shown("BannerCanvas"));
		// With the version unchanged nothing is fetched again, so the deleted image stays missing.
		File.Delete(Path.Combine(Game.Dir, "Featured-BIG.jpg"));
		Game.Click("TestMoreGames");
		Engine.Run(0.2f);
		Assert.False(File.Exists(Path.Combine(Game.Dir, "Featured-BIG.jpg")));
		string config = PlayerPrefs.GetString("TGMOREGAMES_CONFIG");

		string server = Path.Combine(Game.Dir, "server", "android_googleplay");
		// A folder named Featured-BIG.jpg cannot be read as a file, so the WWW stub answers with
		// the exception's message rather than 404. After that failure the saved version is
		// expected to read 0 while the config stays as it was.
		Directory.CreateDirectory(Path.Combine(server, "Featured-BIG.jpg"));
		File.WriteAllText(Path.Combine(server, "version.txt"), "7");
		File.WriteAllText(Path.Combine(server, "config.txt"), string.Join("\n", Enumerable.Repeat("http://www.studio.example", 13)));
		Environment.SetEnvironmentVariable("WWW_ROOT", Path.GetDirectoryName(server));
		Game.Click("CloseMoreGames");
		Game.Click("TestMoreGames");
		Engine.Run(0.2f);
		Assert.Equal(0, PlayerPrefs.GetInt("TGMOREGAMES_VERSION"));
		Assert.Equal(config, PlayerPrefs.GetString("TGMOREGAMES_CONFIG"));
	}
}
