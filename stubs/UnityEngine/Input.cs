// Stand-in for the Unity engine (Unity is not rebuilt): input, screen, time, random numbers, log and saved preferences.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	/// <summary>
	/// Only Escape exists here; Unity's KeyCode has a value for every key.
	/// </summary>
	public enum KeyCode { Escape }

	// Set by the player (SetMouse, PressKey); edges last one frame.
	public static class Input {
		static bool held, wasHeld;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => button == 0 && held && !wasHeld;
		public static bool GetMouseButton(int button) => button == 0 && held;
		public static bool GetMouseButtonUp(int button) => button == 0 && !held && wasHeld;

		public static void SetMouse(Vector3 position, bool held) {
			mousePosition = position;
			Input.held = held;
		}

		public static void PressKey(KeyCode key) => keys.Add(key);

		internal static void EndFrame() {
			wasHeld = held;
			keys.Clear();
		}

		internal static void Reset() {
			held = wasHeld = false;
			keys.Clear();
			mousePosition = default;
		}
	}

	public static class Screen {
		/// <summary>
		/// A fixed 1080 by 1920 portrait screen; Unity reports the real display or window size.
		/// </summary>
		public static int width => 1080;
		public static int height => 1920;
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; } = 0.02f;
		public static float time { get; internal set; }
	}

	public static class Random {
		static System.Random rng = new System.Random();

		/// <summary>
		/// NextSingle never returns 1, while Unity's Random.value can return 1.0.
		/// </summary>
		public static float value => rng.NextSingle();

		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);

		public static void InitState(int seed) => rng = new System.Random(seed);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Kept in a text file, one "key<TAB>int|string<TAB>value" line each, rewritten on every change.
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, object> values;

		public static string path {
			get => file ??= Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? Path.Combine(Environment.CurrentDirectory, "playerprefs.txt");
			set { file = value; values = null; }
		}

		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

		public static void SetInt(string key, int value) { Values[key] = value; Save(); }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path)) {
						string[] f = line.Split('\t');
						if (f.Length != 3) continue;
						if (f[1] != "int") values[Unescape(f[0])] = Unescape(f[2]);
						else if (int.TryParse(f[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) values[Unescape(f[0])] = n;
					}
				return values;
			}
		}

		static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in values)
				sb.Append(Escape(kv.Key)).Append(kv.Value is int ? "\tint\t" : "\tstring\t").Append(kv.Value is int i ? i.ToString(CultureInfo.InvariantCulture) : Escape((string)kv.Value)).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(dir);
			File.WriteAllText(path, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}
}
