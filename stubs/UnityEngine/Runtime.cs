// Engine stand-in (plain): Unity's Time, Debug, Application, Screen, PlayerPrefs (in memory, or kept in a file), Resources,
// scene loading, the yield instructions and the attributes the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Engine services are backed by a shared Host (clock, frame count, current scene, scene
	/// requests, prefabs) or by plain static fields a test can set. PlayerPrefs stays in memory
	/// unless Load has pointed it at a JSON file grouped by int, float and string, which Save
	/// rewrites.
	/// </summary>
	public static class Time
	{
		public static float time { get { return Host.time; } }
		public static float deltaTime { get { return Host.deltaTime; } }
		public static float unscaledDeltaTime { get { return Host.unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return Host.realtime; } }
		/// <summary>
		/// Same value as time here; Unity counts this from the last scene load.
		/// </summary>
		public static float timeSinceLevelLoad { get { return Host.time; } }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1f;
		public static int frameCount { get { return Host.frame; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { LogError(e); }
		/// <summary>
		/// The Draw calls do nothing here; Unity draws these lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 a, Vector3 b) { }
		public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
		public static void DrawRay(Vector3 a, Vector3 d, Color c) { }
		public static bool isDebugBuild { get { return false; } }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static SystemLanguage systemLanguage = DeviceLanguage(Environment.GetEnvironmentVariable("LANG"));
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string temporaryCachePath = Path.Combine(Path.GetTempPath(), "game-cache");
		/// <summary>
		/// Same folder as temporaryCachePath here; Unity keeps persistent data and cache in
		/// separate folders.
		/// </summary>
		public static string persistentDataPath { get { return temporaryCachePath; } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static string version = "1.0";
		public static string loadedLevelName { get { return Host.CurrentScene; } }
		/// <summary>The addresses OpenURL was given, last one last.</summary>
		public static readonly List<string> OpenedURLs = new List<string>();
		public static bool QuitCalled;
		// The device's language: this machine's LANG (ko_KR.UTF-8), else the culture .NET reports.
		internal static SystemLanguage DeviceLanguage(string lang)
		{
			string name = string.IsNullOrEmpty(lang) || lang == "POSIX" || lang.Split('.')[0] == "C" ? CultureInfo.CurrentUICulture.Name : lang.Split('.')[0].Replace('_', '-');
			string code = name.Split('-')[0].ToLowerInvariant();
			if (code == "") return SystemLanguage.English;
			if (code == "zh") return name.Contains("TW") || name.Contains("HK") || name.Contains("Hant") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
			SystemLanguage found;
			try { if (Enum.TryParse(new CultureInfo(code).EnglishName.Split(' ')[0], out found)) return found; }
			catch (CultureNotFoundException) { }
			return SystemLanguage.Unknown;
		}
		/// <summary>
		/// Only records and prints the address; Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) { OpenedURLs.Add(url); Console.WriteLine("OpenURL " + url); }
		/// <summary>
		/// Only sets QuitCalled and prints; Unity closes the player.
		/// </summary>
		public static void Quit() { QuitCalled = true; Console.WriteLine("Application.Quit"); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index < Host.BuildScenes.Count ? Host.BuildScenes[index] : index.ToString()); }
		public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
		/// <summary>
		/// Loads as a single scene here, replacing the current one; Unity adds the scene to those
		/// already open.
		/// </summary>
		public static void LoadLevelAdditive(string name) { SceneManagement.SceneManager.LoadScene(name); }
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static class Screen
	{
		public static int width = 720;
		public static int height = 1280;
		public static float dpi = 320f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }
		// The file the prefs are kept in between starts, as a device keeps them (null: in memory only).
		internal static string file;
		internal static void Load(string path)
		{
			file = path;
			values.Clear();
			if (!File.Exists(path)) return;
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
				foreach (JsonProperty kind in doc.RootElement.EnumerateObject())
					foreach (JsonProperty e in kind.Value.EnumerateObject())
						values[e.Name] = kind.Name == "int" ? e.Value.GetInt32() : kind.Name == "float" ? e.Value.GetSingle() : (object)e.Value.GetString();
		}
		public static void Save()
		{
			if (file == null) return;
			var kinds = new Dictionary<string, SortedDictionary<string, object>> { { "int", new SortedDictionary<string, object>() }, { "float", new SortedDictionary<string, object>() }, { "string", new SortedDictionary<string, object>() } };
			foreach (KeyValuePair<string, object> kv in values) kinds[kv.Value is int ? "int" : kv.Value is float ? "float" : "string"][kv.Key] = kv.Value;
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(kinds, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}
	}

	public class TextAsset : Object
	{
		readonly string content;
		readonly byte[] data;
		public TextAsset() { content = ""; data = new byte[0]; }
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; content = System.Text.Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); }
		public string text { get { return content; } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return content; }
	}

	public static class Resources
	{
		/// <summary>The folder text assets are read from: Resources/ beside the running program.</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			Object asset;
			if (Host.prefabs.TryGetValue(path, out asset) && !ReferenceEquals(asset, null) && type.IsInstanceOfType(asset)) return asset;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
				string file = Path.GetFileName(path);
				if (Directory.Exists(dir))
					foreach (string f in Directory.GetFiles(dir, file + ".*"))
						if (Path.GetFileNameWithoutExtension(f) == file) return new TextAsset(file, File.ReadAllBytes(f));
			}
			return null;
		}
		/// <summary>
		/// Unloads nothing and returns an operation that is already done; Unity frees unused
		/// assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.isDone = true; op.progress = 1f; return op; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation = true;
		public int priority;
	}

	public class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public class WaitForSecondsRealtime : YieldInstruction { internal readonly float seconds; public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public abstract class CustomYieldInstruction : System.Collections.IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public class UnityException : Exception { public UnityException() { } public UnityException(string message) : base(message) { } }
	public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)] public sealed class RequireComponent : Attribute { public Type m_Type0, m_Type1; public RequireComponent(Type t) { m_Type0 = t; } public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public string name; public int buildIndex; }
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Host.RequestScene(sceneName); }
		/// <summary>
		/// The mode is ignored, so Additive also replaces the scene; Unity keeps the open scenes in
		/// Additive mode.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Host.RequestScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Host.RequestScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Host.RequestScene(sceneName); }
		/// <summary>
		/// buildIndex is always 0 here; Unity gives the scene's index in the build settings.
		/// </summary>
		public static Scene GetActiveScene() { return new Scene { name = Host.CurrentScene }; }
	}
}
