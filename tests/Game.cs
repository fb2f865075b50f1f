using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's build on a fresh device, as the example host does.</summary>
static class Game
{
	static readonly string[] settings = { "HEYZAP_FILL", "HEYZAP_VIDEO", "NOODLE_PERMISSION", "PLAYGAMES_SIGN_IN", "PLAYGAMES_SPEND_PROBABILITY" };

	static readonly TGInAppPurchase[] catalogue = TGInApps.INAPPS.Select(Copy).ToArray();

	public static StringWriter Log;
	public static string Dir;

	/// <summary>A first start on a new device with settings ("NAME=value"), run for some seconds.</summary>
	public static void Start(float seconds = 1, params string[] with)
	{
		Dir = Path.Combine(Path.GetTempPath(), "tgtools-tests", Guid.NewGuid().ToString("N"));
		foreach (string name in settings)
			Environment.SetEnvironmentVariable(name, null);
		Environment.SetEnvironmentVariable("WWW_ROOT", Path.Combine(Scenes.Root, "stubs", "moregames"));
		foreach (string setting in with)
			Environment.SetEnvironmentVariable(setting.Split('=')[0], setting.Split('=')[1]);
		TGBuildConfig.SPLIT_ANDROID_BINARY = false;
		TGBuildConfig.BUILD_TYPE = TGBuildType.Free;
		Restart(seconds);
	}

	/// <summary>The player starts again on the same device.</summary>
	public static void Restart(float seconds = 1)
	{
		TGInApps.INAPPS = catalogue.Select(Copy).ToArray();
		TGLoadingScene.nextSceneName = string.Empty;
		TGLoadingScene.showFeaturedGame = false;
		Set(typeof(TGTools), "oldTimeScale", 1f);
		Set(typeof(TGMoreGames), "moreGamesCanvas", null);
		Set(typeof(TGMoreGames), "moreGamesShowing", false);
		Console.SetOut(Log = new StringWriter());
		Scenes.Setup(Dir);
		Engine.LoadScene(0);
		Engine.Run(seconds);
	}

	static TGInAppPurchase Copy(TGInAppPurchase inapp)
	{
		return (TGInAppPurchase)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(inapp, null);
	}

	/// <summary>Statics hold over between starts of the same process; a new start of the player has them fresh.</summary>
	static void Set(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	public static void Click(string name) { Assert.True(Program.Click(name), "no active button " + name); }

	/// <summary>The active object NAME (or PARENT/NAME), or null.</summary>
	public static GameObject Node(string path)
	{
		string[] names = path.Split('/');
		GameObject found = Program.Node(names[0]);
		foreach (string name in names.Skip(1))
			found = found == null ? null : Program.Node(name, found.transform);
		return found;
	}

	public static bool Shown(string name) { return Node(name) != null; }

	/// <summary>The text of the active object NAME (Text or UIBitmapFont).</summary>
	public static string Text(string name)
	{
		GameObject node = Node(name);
		return node.GetComponent<Text>() != null ? node.GetComponent<Text>().text : node.GetComponent<UIBitmapFont>().text;
	}

	public static bool Logged(string line) { return Log.ToString().Contains(line); }

	public static TGInAppPurchase InApp(string bundle) { return TGInApps.INAPPS.First(i => i.bundle == bundle); }
}
