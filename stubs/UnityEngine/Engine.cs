// Plain stand-in of the Unity engine (Unity is not rebuilt): time, input, screen, application,
// saved preferences, resources and logging. Rendering, audio and physics are in Plain.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; private set; }
		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			realtimeSinceStartup += seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f; timeScale = 1f; frameCount = 0; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
		public static Vector3 acceleration;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		internal static void Set(KeyCode key, bool down)
		{
			if (down && held.Add(key)) pressed.Add(key);
			if (!down) held.Remove(key);
		}
		internal static void EndFrame() { pressed.Clear(); }
		internal static void Reset() { held.Clear(); EndFrame(); acceleration = Vector3.zero; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size that stays as set; Unity reports the real screen or window size and does
		/// not let callers set it.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed amounts in megabytes; Unity reads both from the device.
		/// </summary>
		public static int systemMemorySize = 2048;
		public static int graphicsMemorySize = 512;
	}

	public enum RuntimePlatform { WindowsEditor = 7, WindowsPlayer = 2, OSXEditor = 0, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName = "";
		public static bool isPlaying = true;
		/// <summary>
		/// The machine's temporary folder; in Unity this is a folder kept for the app.
		/// </summary>
		public static string persistentDataPath = Path.GetTempPath();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		/// <summary>The scene loads at the end of the frame; scenes are not written, so it brings no objects.</summary>
		public static void LoadLevel(string name) { pendingLevel = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			pendingLevel = name;
			pendingOperation = new AsyncOperation();
			return pendingOperation;
		}
		public static void Quit() { Host.Quit(); }
		internal static void Reset() { platform = RuntimePlatform.Android; loadedLevelName = ""; pendingLevel = null; pendingOperation = null; }
	}

	public static class Debug
	{
		public static bool isDebugBuild;
		/// <summary>Where logging goes; nothing when null.</summary>
		public static TextWriter output;
		/// <summary>
		/// Warnings and errors are written just like plain messages, with no level mark; Unity's
		/// console keeps the three apart.
		/// </summary>
		public static void Log(object message) { output?.WriteLine(message); }
		public static void LogWarning(object message) { output?.WriteLine(message); }
		public static void LogError(object message) { output?.WriteLine(message); }
		/// <summary>
		/// Draws nothing; Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	/// <summary>Saved preferences, kept in a file in a settable folder.</summary>
	public static class PlayerPrefs
	{
		static string dir = AppContext.BaseDirectory;
		static Dictionary<string, JsonElement> values;
		public static string folder { get { return dir; } set { dir = value; values = null; } }
		static string FilePath { get { return Path.Combine(dir, "playerprefs.json"); } }
		static Dictionary<string, JsonElement> Values
		{
			get
			{
				if (values == null)
					values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				return values;
			}
		}
		static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			return Values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	/// <summary>Text files come from the Resources folder beside the build; other assets are what the host registered, else blank placeholders.</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		static TextAsset LoadText(string path)
		{
			string file = Path.Combine(Root, path + ".txt");
			if (!File.Exists(file)) return null;
			return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
		}
		public static Object Load(string path)
		{
			return registered.TryGetValue(path, out Object o) ? o : LoadText(path);
		}
		public static Object Load(string path, Type type)
		{
			if (registered.TryGetValue(path, out Object o)) return o;
			if (type == typeof(TextAsset)) return LoadText(path);
			if (type == typeof(GameObject)) return Host.CreatePrefab(Path.GetFileName(path));
			var blank = (Object)Activator.CreateInstance(type, true);
			blank.name = Path.GetFileName(path);
			return blank;
		}
		public static Object[] LoadAll(string path, Type type)
		{
			string prefix = path.TrimEnd('/') + "/";
			var list = registered.Where(p => p.Key.StartsWith(prefix) && type.IsInstanceOfType(p.Value))
				.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value).ToList();
			string dir = Path.Combine(Root, path);
			if (type.IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir, "*.txt").OrderBy(f => f, StringComparer.Ordinal))
					list.Add(LoadText(path + "/" + Path.GetFileNameWithoutExtension(f)));
			return list.ToArray();
		}
		/// <summary>
		/// Frees nothing and is done at once; in Unity the returned operation finishes over later
		/// frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}
}
