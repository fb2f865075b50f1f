// The host: starts the player on scene 0 and takes commands from standard input, one a line:
// click NAME, key NAME, wait SECONDS, show. Settings: PERSISTENT_DATA_PATH (the player's files),
// WWW_ROOT (the folder that answers web requests; stubs/moregames unless set, empty for none).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public static int Main(string[] args)
	{
		// An unset or empty PERSISTENT_DATA_PATH falls back to a tgtools-example folder under the
		// system temp folder, so runs without the setting all use that one folder.
		string persistent = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		if (string.IsNullOrEmpty(persistent))
			persistent = Path.Combine(Path.GetTempPath(), "tgtools-example");
		// Only null is tested, so a WWW_ROOT set to an empty string stays empty rather than being
		// replaced by the stubs/moregames default.
		if (Environment.GetEnvironmentVariable("WWW_ROOT") == null)
			Environment.SetEnvironmentVariable("WWW_ROOT", Path.Combine(Scenes.Root, "stubs", "moregames"));
		// Setup resets the engine and registers the scenes and prefabs, so it has to run before
		// LoadScene(0).
		Scenes.Setup(persistent);
		Engine.LoadScene(0);
		for (string line; (line = Console.ReadLine()) != null; )
		{
			// Blank lines and lines whose first character is # are skipped. The # test is made
			// before trimming, so an indented "  # note" is still run and is reported as an
			// unknown command.
			if (line.Trim().Length > 0 && !line.StartsWith("#"))
				Command(line.Trim());
		}
		// Program saves preferences once, after standard input ends.
		PlayerPrefs.Save();
		return 0;
	}

	public static void Command(string line)
	{
		Console.WriteLine("> " + line);
		// Splits at the first space only, so names may hold spaces: "click Buy Button" gives the
		// verb click and the name "Buy Button". A bare verb leaves the argument empty.
		string[] words = line.Split(new[] { ' ' }, 2);
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		KeyCode key;
		float seconds;
		if (words[0] == "click")
			Click(argument);
		else if (words[0] == "key" && Enum.TryParse(argument, true, out key))
		{
			// One frame follows the press so that scripts can see the key in the frame it goes
			// down.
			Engine.Press(key);
			Engine.Frame();
		}
		else if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			Engine.Run(seconds);
		else if (words[0] == "show")
			Show();
		else
			Console.WriteLine("Unknown command: " + line + " (click NAME, key NAME, wait SECONDS, show)");
	}

	/// <summary>Clicks the active button on the object NAME.</summary>
	public static bool Click(string name)
	{
		GameObject node = Node(name);
		Button button = node == null ? null : node.GetComponent<Button>();
		// A click needs the object and every ancestor active (Node skips inactive ones), and the
		// component enabled and interactable. Otherwise no listener runs and false is returned.
		if (button == null || !button.enabled || !button.interactable)
		{
			Console.WriteLine("No active button named " + name);
			return false;
		}
		Engine.Guard(button.onClick.Invoke);
		return true;
	}

	/// <summary>The first active object named NAME, among all or below one.</summary>
	public static GameObject Node(string name, Transform under = null)
	{
		// Depth-first search in child order, over the root objects or over the children of under.
		// An inactive object is skipped together with everything below it, and under itself is
		// neither matched nor checked for activity.
		foreach (Transform node in under == null ? Engine.RootObjects().Select(root => root.transform) : Enumerable.Range(0, under.childCount).Select(under.GetChild))
		{
			if (!node.gameObject.activeSelf)
				continue;
			// A matching object is returned without looking below it. Otherwise its subtree is
			// searched before its next sibling, so the first match in that order wins.
			GameObject found = node.name == name ? node.gameObject : Node(name, node);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>Prints the active objects, indented, with their texts.</summary>
	public static void Show()
	{
		Console.WriteLine("[timeScale " + Time.timeScale + (AudioListener.pause ? ", audio paused]" : "]"));
		foreach (GameObject root in Engine.RootObjects())
			Show(root.transform, 0);
	}

	static void Show(Transform node, int depth)
	{
		if (!node.gameObject.activeSelf)
			return;
		// Two spaces of indent per level: a child of a root is printed after two spaces, a
		// grandchild after four.
		string line = new string(' ', depth * 2) + node.name;
		Text text = node.GetComponent<Text>();
		UIBitmapFont font = node.GetComponent<UIBitmapFont>();
		Image image = node.GetComponent<Image>();
		Button button = node.GetComponent<Button>();
		RectTransform rect = node as RectTransform;
		if (text != null)
			line += " \"" + text.text.Replace("\n", "\\n") + "\"";
		if (font != null)
			line += " \"" + font.text.Replace("\n", "\\n") + "\"";
		// Only partly filled images show their fill, rounded to two places: 0.3333 prints as "fill
		// 0.33".
		if (image != null && image.fillAmount < 1)
			line += " fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture);
		// Sizes are shown only for textures not named Placeholder, which leaves out the blank
		// sprites that Scenes builds.
		if (image != null && image.sprite != null && image.sprite.texture.name != "Placeholder")
			line += " image " + image.sprite.texture.width + "x" + image.sprite.texture.height;
		if (button != null)
			line += button.interactable ? " [button]" : " [button, not interactable]";
		// Printed only when either axis of offsetMax is non-zero.
		if (rect != null && (rect.offsetMax.x != 0 || rect.offsetMax.y != 0))
			line += " offsetMax " + rect.offsetMax;
		Console.WriteLine(line);
		// A bitmap-font node ends the branch: its text is printed and its children are not listed.
		if (font != null)
			return;
		for (int i = 0; i < node.childCount; i++)
			Show(node.GetChild(i), depth + 1);
	}
}
