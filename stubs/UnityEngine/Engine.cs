// Stand-in for the Unity engine: the player loop (simulated time, Start/Update, coroutines,
// Invoke, end-of-frame destruction), scenes and their loading, and the host's API (Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>The host's side of the engine: scene list, prefabs, frames, keys.</summary>
	public static class Engine
	{
		/// <summary>Simulated seconds per frame.</summary>
		public const float FrameStep = 0.02f;

		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due, repeat;
		}

		internal static List<Component> components = new List<Component>();
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invokes = new List<Invocation>();
		internal static List<Object> destroyQueue = new List<Object>();
		static List<Tuple<float, Action>> scheduled = new List<Tuple<float, Action>>();
		static Stack<List<GameObject>> builds = new Stack<List<GameObject>>();
		static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static AsyncOperation loading;
		static int pendingScene = -1;
		internal static Scene activeScene;
		internal static int frame;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Errors and exceptions logged since the last Reset.</summary>
		public static int errorCount;

		/// <summary>Clears every object, scene, prefab, timer and setting, as a fresh start of the player.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToList())
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			components.Clear(); objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear();
			scheduled.Clear(); builds.Clear(); scenes.Clear(); resources.Clear(); keys.Clear(); held.Clear();
			loading = null; pendingScene = -1; activeScene = default(Scene); frame = 0; errorCount = 0;
			Time.Reset();
			SceneManager.sceneLoaded = null;
			AudioListener.pause = false;
			PlayerPrefs.Unload();
			QualitySettings.SetQualityLevel(0, true);
			Social.Active = null;
			GooglePlayGames.PlayGamesPlatform.Reset();
			Heyzap.HZAds.Reset();
			Unibill.Unibiller.Reset();
			NoodlePermissionGranter.PermissionRequestCallback = null;
		}

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

		/// <summary>A prefab: each Instantiate of it runs the builder.</summary>
		public static GameObject Prefab(string name, Func<GameObject> build) { return new GameObject(name, build); }

		/// <summary>Makes a prefab loadable by Resources.Load(path).</summary>
		public static GameObject AddResource(string path, Func<GameObject> build)
		{
			GameObject prefab = Prefab(path, build);
			resources[path] = prefab;
			return prefab;
		}

		/// <summary>Loads a scene of the build list at once (the player's first scene).</summary>
		public static void LoadScene(int index) { SwitchScene(index); }

		/// <summary>The active objects at the top of the hierarchy, oldest first.</summary>
		public static GameObject[] RootObjects()
		{
			return objects.Where(o => o.transform.parent == null && o.activeSelf).ToArray();
		}

		/// <summary>The key is held down during the next frame.</summary>
		public static void Press(KeyCode key) { keys.Add(key); }

		/// <summary>The key goes down in the next frame and stays held until Release.</summary>
		public static void Hold(KeyCode key) { keys.Add(key); held.Add(key); }

		public static void Release(KeyCode key) { held.Remove(key); }

		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds / FrameStep); i++)
				Frame();
		}

		public static void Frame()
		{
			frame++;
			Time.Advance(FrameStep);
			if (loading != null && loading.isDone)
			{
				int index = loading.scene;
				loading = null;
				SwitchScene(index);
			}
			if (loading != null)
			{
				if (loading.progress >= 0.9f)
				{
					loading.progress = 1;
					loading.isDone = true;
				}
				else
				{
					// Progress climbs 0.3, 0.6 and 0.9 over three frames, is set to 1 and marked
					// done on the next, and the scene switches one frame after that. Unity's
					// progress follows the real loading instead of this fixed schedule.
					loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
				}
			}
			foreach (var s in scheduled.Where(s => s.Item1 <= Time.realtimeSinceStartup).ToList())
			{
				scheduled.Remove(s);
				Guard(s.Item2);
			}
			for (List<MonoBehaviour> fresh; (fresh = Live().Where(mb => !mb.started).ToList()).Count > 0; )
			{
				foreach (MonoBehaviour mb in fresh.Where(mb => mb.onEnabled))
				{
					mb.started = true;
					Send(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in Live().Where(mb => mb.started).ToList())
			{
				if (mb.onEnabled)
					Send(mb, "Update");
			}
			foreach (Invocation inv in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(inv))
					continue;
				if (inv.repeat > 0)
					inv.due += inv.repeat;
				else
					invokes.Remove(inv);
				Send(inv.owner, inv.method, true);
			}
			Resume(false);
			Resume(true);
			foreach (Object obj in destroyQueue.ToList())
				DestroyNow(obj);
			destroyQueue.Clear();
			keys.Clear();
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				SwitchScene(index);
			}
		}

		static IEnumerable<MonoBehaviour> Live()
		{
			return components.OfType<MonoBehaviour>().Where(mb => !mb.destroyed && mb.onEnabled);
		}

		internal static void Schedule(float realSeconds, Action action)
		{
			scheduled.Add(Tuple.Create(Time.realtimeSinceStartup + realSeconds, action));
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			if (builds.Count > 0)
			{
				go.pending = true;
				builds.Peek().Add(go);
			}
		}

		/// <summary>Runs a builder; the objects it makes wake up together once it returns.</summary>
		internal static GameObject Build(Func<GameObject> builder)
		{
			builds.Push(new List<GameObject>());
			GameObject root;
			List<GameObject> made;
			try
			{
				root = builder();
			}
			finally
			{
				made = builds.Pop();
			}
			foreach (GameObject go in made)
				go.pending = false;
			foreach (GameObject go in made)
			{
				foreach (Component c in go.components.ToList())
					c.Refresh();
			}
			return root;
		}

		internal static void Refresh(GameObject go)
		{
			foreach (Component c in go.components.ToList())
				c.Refresh();
			foreach (Transform child in go.transform.children.ToList())
				Refresh(child.gameObject);
		}

		internal static void Send(MonoBehaviour target, string message, bool required = false)
		{
			string key = target.GetType().FullName + "." + message;
			if (!methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = method;
			}
			if (method == null)
			{
				if (required)
					Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + message + " couldn't be called.");
				return;
			}
			Guard(() =>
			{
				try
				{
					// The method's return value is dropped, so a Start declared as IEnumerator
					// never runs its body here. Unity starts such a Start as a coroutine.
					method.Invoke(target, null);
				}
				catch (TargetInvocationException e)
				{
					System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			});
		}

		/// <summary>Runs host or script code; an exception is logged and play goes on, as in the player.</summary>
		public static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved = false;
				Guard(() => moved = top.MoveNext());
				if (!moved)
				{
					co.stack.Pop();
					co.done = co.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					co.stack.Push(nested);
					continue;
				}
				co.waiting = top.Current;
				co.frame = frame;
				co.atEndOfFrame = endOfFrame;
				return;
			}
		}

		static bool endOfFrame;

		static void Resume(bool atEnd)
		{
			endOfFrame = atEnd;
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || !co.owner)
				{
					coroutines.Remove(co);
					continue;
				}
				bool ready;
				if (co.waiting is WaitForEndOfFrame)
					ready = atEnd && (co.frame < frame || !co.atEndOfFrame);
				else if (co.waiting is YieldInstruction wait)
					ready = !atEnd && co.frame < frame && !wait.keepWaiting;
				else
					ready = !atEnd && co.frame < frame;
				if (ready)
					Step(co);
				if (co.done)
					coroutines.Remove(co);
			}
			endOfFrame = false;
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj)
				return;
			GameObject go = obj as GameObject;
			if (go == null)
			{
				if (obj is Component component)
					Kill(component);
				else
					obj.destroyed = true;
				return;
			}
			foreach (Transform child in go.transform.children.ToList())
				DestroyNow(child.gameObject);
			foreach (Component c in go.components.ToList())
				Kill(c);
			if (go.transform.parent != null)
				go.transform.parent.children.Remove(go.transform);
			objects.Remove(go);
			go.destroyed = true;
			go.transform.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c.destroyed || c is Transform)
				return;
			if (c is MonoBehaviour mb)
			{
				if (mb.onEnabled)
				{
					mb.onEnabled = false;
					Send(mb, "OnDisable");
				}
				if (mb.awoken)
					Send(mb, "OnDestroy");
				coroutines.RemoveAll(co => co.owner == mb);
				invokes.RemoveAll(i => i.owner == mb);
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
			components.Remove(c);
		}

		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }

		internal static int SceneCount { get { return scenes.Count; } }

		internal static void Pend(int index) { pendingScene = index; }

		static void SwitchScene(int index)
		{
			foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad).ToList())
				DestroyNow(go);
			activeScene = new Scene { name = scenes[index].Key };
			Build(() => { scenes[index].Value(); return null; });
			Debug.Log("Scene loaded: " + activeScene.name);
			if (SceneManager.sceneLoaded != null)
				Guard(() => SceneManager.sceneLoaded(activeScene, LoadSceneMode.Single));
		}
	}

	public static class Time
	{
		static float _timeScale = 1;

		public static float timeScale { get { return _timeScale; } set { _timeScale = value; } }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float time { get; private set; }

		/// <summary>
		/// Every frame advances by the same fixed step, so deltaTime and realtimeSinceStartup
		/// follow simulated frames; in Unity they follow the wall clock and the real frame length.
		/// With timeScale 0.5, deltaTime is 0.01 while unscaledDeltaTime stays 0.02.
		/// </summary>
		internal static void Advance(float step)
		{
			unscaledDeltaTime = step;
			deltaTime = step * _timeScale;
			realtimeSinceStartup += step;
			time += deltaTime;
		}

		internal static void Reset()
		{
			_timeScale = 1;
			deltaTime = unscaledDeltaTime = realtimeSinceStartup = time = 0;
		}
	}

	public class YieldInstruction
	{
		internal virtual bool keepWaiting { get { return false; } }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class WaitForSecondsRealtime : YieldInstruction
	{
		readonly float until;

		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }

		internal override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waiting;
		internal int frame;
		internal bool done, atEndOfFrame;

		internal override bool keepWaiting { get { return !done; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal int scene;

		public float progress { get; internal set; }
		public bool isDone { get; internal set; }

		internal override bool keepWaiting { get { return !isDone; } }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		/// <summary>
		/// This is a plain field, so assigning to it replaces every handler and any code can invoke
		/// it. In Unity sceneLoaded is an event, which outside code can only add handlers to or
		/// remove them from.
		/// </summary>
		public static Action<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>One scene is loaded at a time.</summary>
		public static int sceneCount { get { return 1; } }

		/// <summary>The scene changes at the end of the frame.</summary>
		public static void LoadScene(string sceneName)
		{
			int index = Engine.SceneIndex(sceneName);
			if (index < 0)
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			else
				Engine.Pend(index);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			int index = Engine.SceneIndex(sceneName);
			if (index < 0)
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			return LoadSceneAsync(index);
		}

		/// <summary>Progress rises over a few frames; the scene changes as the frame after it is done begins.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.SceneCount)
			{
				Debug.LogError("Scene with build index " + sceneBuildIndex + " couldn't be loaded");
				return null;
			}
			// A new call replaces any load still in progress, so only the latest scene arrives;
			// Unity queues each load.
			Engine.loading = new AsyncOperation { scene = sceneBuildIndex };
			return Engine.loading;
		}
	}
}
