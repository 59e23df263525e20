// Stand-in for the Unity engine: Time, Application, Debug, Resources, PlayerPrefs, Screen, LayerMask, Gizmos and QualitySettings, for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public const float step = 1f / 30f;
		public static float time { get; private set; }
		/// <summary>
		/// Unlike Unity, where deltaTime is the measured length of the last frame, here every frame
		/// lasts the fixed step of 1/30 s, scaled by timeScale.
		/// </summary>
		public static float deltaTime { get { return step * timeScale; } }
		public static float fixedDeltaTime = step;
		/// <summary>
		/// Advances one fixed step per frame instead of following the wall clock as Unity does.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1;
		public static int frameCount { get; private set; }

		internal static void Reset()
		{
			time = 0;
			realtimeSinceStartup = 0;
			timeScale = 1;
			frameCount = 0;
		}
		internal static void BeginFrame()
		{
			frameCount++;
			time += deltaTime;
			realtimeSinceStartup += step;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, FlashPlayer = 15
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get; private set; }
		public int priority;
		internal void Complete()
		{
			isDone = true;
			progress = 1;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		/// <summary>
		/// Always true here, while Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isLoadingLevel { get { return Engine.isLoading; } }
		/// <summary>
		/// Fixed to LinuxPlayer whatever the host runs on; Unity reports the real platform.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static void LoadLevel(int index) { Engine.RequestLoad(index, false, null); }
		public static void LoadLevel(string name) { Engine.RequestLoad(IndexOf(name), false, null); }
		public static AsyncOperation LoadLevelAsync(string name) { return Async(IndexOf(name), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Async(IndexOf(name), true); }

		static int IndexOf(string name) { return Array.IndexOf(Engine.levelNames, name); }
		static AsyncOperation Async(int index, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestLoad(index, additive, op);
			return op;
		}

		/// <summary>
		/// Only logs the address; Unity opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		public static void Quit() { Engine.Quit(); }
	}

	public static class Debug
	{
		/// <summary>Where the game's log goes; the host and tests may point it elsewhere.</summary>
		public static Action<string> output = Console.WriteLine;
		public static void Log(object message) { output(Convert.ToString(message, CultureInfo.InvariantCulture)); }
		/// <summary>
		/// The context object is dropped; Unity uses it to highlight the object in the editor.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { output("Warning: " + message); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { output("Error: " + message); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { output("Exception: " + e); }
	}

	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	/// <summary>Assets the host registers by path; TextAssets not registered are read from Resources/&lt;path&gt;.txt.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static void Register(string path, Object asset)
		{
			if(asset is GameObject)
				Engine.MarkPrefab((GameObject)asset);
			else if(asset is Component)
				Engine.MarkPrefab(((Component)asset).gameObject);
			assets[path] = asset;
		}
		internal static void Clear() { assets.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object asset;
			if(assets.TryGetValue(path, out asset) && asset)
			{
				if(type.IsInstanceOfType(asset))
					return asset;
				GameObject go = asset is Component ? ((Component)asset).gameObject : asset as GameObject;
				if(go != null && typeof(Component).IsAssignableFrom(type))
					return go.GetComponent(type);
				if(go != null && type == typeof(GameObject))
					return go;
				return null;
			}
			string file = Path.Combine(folder, path + ".txt");
			if(type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
			{
				TextAsset text = new TextAsset(File.ReadAllText(file));
				text.name = Path.GetFileName(path);
				assets[path] = text;
				return text;
			}
			return null;
		}
	}

	/// <summary>Preferences kept in a file in the working folder.</summary>
	public static class PlayerPrefs
	{
		public static string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				if(values == null || loadedFrom != file)
				{
					values = new Dictionary<string, string>();
					loadedFrom = file;
					if(File.Exists(file))
						foreach(string line in File.ReadAllLines(file))
						{
							int tab = line.IndexOf('\t');
							if(tab > 0)
								values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
				}
				return values;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			System.Text.StringBuilder b = new System.Text.StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				if(s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else
					b.Append(s[i]);
			}
			return b.ToString();
		}

		static void Set(string key, string value)
		{
			Values[key] = value;
			// Writes the file on every change, whereas Unity keeps changes in memory until Save or
			// quitting.
			Save();
		}
		public static void Save()
		{
			File.WriteAllLines(file, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static void SetString(string key, string value) { Set(key, value); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key)
		{
			if(Values.Remove(key))
				Save();
		}
		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		/// <summary>
		/// Writable fields with a fixed 960x540 default; in Unity these are read-only and report
		/// the real window.
		/// </summary>
		public static int width = 960;
		public static int height = 540;
		public static bool showCursor = true;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions
		{
			get
			{
				return new[] { new Resolution { width = 960, height = 540, refreshRate = 60 }, new Resolution { width = 1280, height = 720, refreshRate = 60 },
					new Resolution { width = 1920, height = 1080, refreshRate = 60 } };
			}
		}
	}

	public struct LayerMask
	{
		/// <summary>Layer names of the project's settings; the host may name the user layers.</summary>
		public static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? names[layer] : string.Empty; }
	}

	/// <summary>Gizmos are drawn only in the editor's scene view; the stand-in has none, so they draw nothing.</summary>
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
	}

	public static class QualitySettings
	{
		public static readonly string[] names = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static int level = 3;
		public static int GetQualityLevel() { return level; }
		public static void SetQualityLevel(int index) { level = Mathf.Clamp(index, 0, names.Length - 1); }
	}
}
