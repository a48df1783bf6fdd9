// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, GUI, Debug, PlayerPrefs, Resources, yield instructions, attributes and enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		// Unscaled: the sum of the simulated frames' times.
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale { get; set; } = 1;
		public static int frameCount { get; internal set; }
	}

	public static class Input
	{
		internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; }
		/// <summary>
		/// These are fixed values: it is never the editor and always LinuxPlayer, whichever machine
		/// runs it, whereas Unity reports the real ones.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		// Takes effect at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
	}

	public static class GUI
	{
		// The labels drawn during this frame's OnGUI.
		public static readonly List<string> labels = new List<string>();
		/// <summary>
		/// This draws nothing and ignores position; only the text is kept.
		/// </summary>
		public static void Label(Rect position, string text) { labels.Add(text); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// Kept in a text file (one "type<TAB>key<TAB>value" line a key) at $UNITY_PLAYERPREFS, by default ~/.unity-stand-in/playerprefs.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> cache;

		static string FilePath
		{
			get
			{
				return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".unity-stand-in", "playerprefs");
			}
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (cache != null) return cache;
				cache = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Regex.Unescape(p[1]), v = Regex.Unescape(p[2]);
						cache[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : v;
					}
				return cache;
			}
		}

		internal static void Drop() { cache = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetFloat(string key, float value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Prefs)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
	}

	public static class Resources
	{
		// What Host.RegisterResource gave for the path, else null.
		public static Object Load(string path) { return Engine.resources.TryGetValue(path, out Object o) ? o : null; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
		internal Coroutine() { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		/// <summary>
		/// The menu name is dropped.
		/// </summary>
		public AddComponentMenu(string menuName) { }
	}

	/// <summary>
	/// Only F1 exists, with the value 0, unlike Unity's KeyCode, which has every key and other
	/// numbers.
	/// </summary>
	public enum KeyCode { F1 }
	public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }
	public enum TextureFormat { ARGB32 }
	public enum LightShadows { None, Hard, Soft }
}
