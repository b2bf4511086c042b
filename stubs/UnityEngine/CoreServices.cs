// Stand-in for Unity: Time, Input, Debug, Application, scenes, Resources and asset bundles, set and fed by the host.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = unscaledTime = 0;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	/// <summary>Input as the host sets it: keys, buttons and axes held, and the mouse.</summary>
	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;

		/// <summary>Host: holds or releases a key ("key:Escape"), a button ("button:Fire1") or a mouse button ("mouse:0").</summary>
		public static void Set(string control, bool down)
		{
			if (down) held.Add(control);
			else held.Remove(control);
		}

		public static void SetAxis(string name, float value) { axes[name] = value; }

		static bool Down(string c) { return held.Contains(c) && !heldBefore.Contains(c); }
		static bool Up(string c) { return !held.Contains(c) && heldBefore.Contains(c); }

		public static bool GetKey(KeyCode key) { return held.Contains("key:" + key); }
		public static bool GetKeyDown(KeyCode key) { return Down("key:" + key); }
		public static bool GetKeyUp(KeyCode key) { return Up("key:" + key); }
		public static bool GetButton(string name) { return held.Contains("button:" + name); }
		public static bool GetButtonUp(string name) { return Up("button:" + name); }
		public static bool GetMouseButtonDown(int button) { return Down("mouse:" + button); }

		public static float GetAxis(string name)
		{
			float v;
			return axes.TryGetValue(name, out v) ? v : 0f;
		}

		internal static void EndFrame()
		{
			heldBefore.Clear();
			heldBefore.UnionWith(held);
		}

		internal static void Reset()
		{
			held.Clear();
			heldBefore.Clear();
			axes.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public static class Debug
	{
		/// <summary>Where the log goes; the host leaves it on standard output.</summary>
		public static Action<string> sink = Console.WriteLine;

		public static void Log(object message) { sink(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { sink("Error: " + message); }
		public static void LogException(Exception e) { Engine.Report(e); }
	}

	public static class Application
	{
		internal static bool quitRequested;

		/// <summary>The folder named by the environment variable GAME_DATA_DIR, else "data" in the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Directory.GetCurrentDirectory(), "data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static bool isPlaying { get { return true; } }

		/// <summary>Set once a script has asked to quit; the host then ends.</summary>
		public static bool isQuitting { get { return quitRequested; } }

		public static void Quit() { quitRequested = true; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		/// <summary>Host: makes an asset loadable under a path.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path)
		{
			Object o;
			return assets.TryGetValue(path, out o) ? o : null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object o = Load(path);
			return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
	}

	public class AssetBundle : Object
	{
		internal static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
		readonly Dictionary<string, Object> contents = new Dictionary<string, Object>();

		/// <summary>Host: registers a bundle that LoadFromFile finds under this path.</summary>
		public static AssetBundle Register(string path, Dictionary<string, Object> contents)
		{
			var bundle = new AssetBundle { name = Path.GetFileName(path) };
			foreach (var pair in contents) bundle.contents[pair.Key] = pair.Value;
			return bundles[path] = bundle;
		}

		public static AssetBundle LoadFromFile(string path)
		{
			AssetBundle b;
			return bundles.TryGetValue(path, out b) && !b.loaded ? b.Loaded() : null;
		}

		bool loaded;

		AssetBundle Loaded() { loaded = true; return this; }

		public T LoadAsset<T>(string name) where T : Object
		{
			Object o;
			return contents.TryGetValue(name, out o) ? o as T : null;
		}

		public void Unload(bool unloadAllLoadedObjects) { loaded = false; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
		public bool IsValid() { return name != null; }
	}

	public static class SceneManager
	{
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static Scene active;
		static int? pending;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Host: registers a scene's builder; the order of registration is the build index.</summary>
		public static void Register(string name, Action build) { scenes.Add((name, build)); }

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string name) { LoadScene(scenes.FindIndex(s => s.name == name)); }

		/// <summary>Inside a frame the load happens when the frame ends, as in Unity; outside one, at once.</summary>
		public static void LoadScene(int index)
		{
			if (index < 0 || index >= scenes.Count) { Debug.LogError("Scene " + index + " couldn't be loaded"); return; }
			pending = index;
			if (!Engine.inFrame) LoadPending();
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			int index = pending.Value;
			pending = null;
			Engine.UnloadScene();
			active = new Scene { name = scenes[index].name, buildIndex = index };
			Engine.Build(scenes[index].build);
			sceneLoaded?.Invoke(active, LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			scenes.Clear();
			active = default(Scene);
			pending = null;
			sceneLoaded = null;
		}
	}
}
