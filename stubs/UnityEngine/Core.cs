// Stand-in for the Unity engine: values (vectors, colours, rects), Mathf, Debug, PlayerPrefs,
// Application, Screen, SystemInfo, QualitySettings, Input, AudioListener, Caching, Resources and
// the script attributes. Values a device would report are plain properties the host can set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 size { get { return new Vector2(width, height); } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }

		/// <summary>
		/// Compares exactly; Unity's Color == treats colours within a tiny distance as equal.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public override bool Equals(object other) { return other is Color c && c == this; }
		public override int GetHashCode() { return (r, g, b, a).GetHashCode(); }
		public override string ToString() { return string.Format("RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static bool Approximately(float a, float b) { return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), 1E-45f * 8); }
		public static int Clamp(int value, int min, int max) { return Math.Min(Math.Max(value, min), max); }
		public static float Clamp01(float value) { return Math.Min(Math.Max(value, 0), 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Debug
	{
		/// <summary>True, as in the editor.</summary>
		public static bool isDebugBuild { get { return true; } }

		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message)
		{
			Engine.errorCount++;
			Console.WriteLine("Error: " + message);
		}

		public static void LogException(Exception exception)
		{
			Engine.errorCount++;
			Console.WriteLine("Exception: " + exception);
		}
	}

	/// <summary>Keys saved as JSON in Application.persistentDataPath/PlayerPrefs.json.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		internal static void Unload() { store = null; }

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; }

		public static void DeleteAll() { store = new Store(); }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}

	/// <summary>
	/// The members' numbers differ from Unity's, so only the names carry over.
	/// </summary>
	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer, WSAPlayerX86, WSAPlayerX64, WSAPlayerARM }

	public enum ThreadPriority { Low, BelowNormal, Normal, High }

	public static class Application
	{
		/// <summary>Set by the host.</summary>
		public static string dataPath { get; set; } = ".";
		/// <summary>Set by the host.</summary>
		public static string persistentDataPath { get; set; } = ".";
		public static string productName { get; set; } = string.Empty;
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		/// <summary>The host only plays; there is no edit mode.</summary>
		public static bool isPlaying { get { return true; } }
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// <summary>
		/// Prints the URL; Unity opens it in a browser or app.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>Device figures, set by the host.</summary>
	public static class SystemInfo
	{
		public static int systemMemorySize { get; set; } = 4096;
		public static int graphicsMemorySize { get; set; } = 1024;
		public static int processorCount { get; set; } = 4;
	}

	public enum AnisotropicFiltering { Disable, Enable, ForceEnable }

	/// <summary>Seven levels, 0 to 6.</summary>
	public static class QualitySettings
	{
		static int level;

		public static float shadowDistance { get; set; } = 40;
		public static int masterTextureLimit { get; set; }
		public static AnisotropicFiltering anisotropicFiltering { get; set; } = AnisotropicFiltering.Enable;
		public static int antiAliasing { get; set; } = 2;

		public static int GetQualityLevel() { return level; }

		/// <summary>
		/// applyExpensiveChanges is ignored and only the level changes. In Unity a new level also
		/// brings that level's shadow, texture, anisotropic and anti-aliasing settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			if (index >= 0 && index <= 6)
				level = index;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		/// <summary>A key is down in the frame it is pressed, and held until the host releases it.</summary>
		public static bool GetKey(KeyCode key) { return Engine.keys.Contains(key) || Engine.held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	public static class Caching
	{
		/// <summary>
		/// Deletes nothing and reports success; Unity's CleanCache clears the asset bundle cache.
		/// </summary>
		public static bool CleanCache() { return true; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}

	public static class Resources
	{
		/// <summary>A prefab the host registered, else a file under Application.dataPath/Resources as a TextAsset.</summary>
		public static Object Load(string path)
		{
			if (Engine.resources.TryGetValue(path, out Object found))
				return found;
			string dir = Path.Combine(Application.dataPath, "Resources", Path.GetDirectoryName(path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
			if (file == null)
				return null;
			return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
		}

		public static T Load<T>(string path) where T : Object { return Load(path) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found = Load(path);
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.All)]
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is discarded; in Unity the attribute makes AddComponent add the required
		/// component too.
		/// </summary>
		public RequireComponent(Type requiredComponent) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }
}
