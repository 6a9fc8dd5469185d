// Stand-in for the Unity engine's services and built-in components: Time, Screen, Application,
// Debug, PlayerPrefs (kept in a file), Event and keys, Social (logs), Camera, renderers, Sprite,
// audio (a speaker that logs each clip it starts and stops) and particles.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1;

		internal static void advance(float step)
		{
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}

		internal static void reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public static string version { get; set; } = "1.0";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void log(string message, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(message, stackTrace, type);
		}
	}

	public static class Debug
	{
		/// <summary>Whether log lines go to the console; the log event fires either way.</summary>
		public static bool toConsole { get; set; } = true;

		private static void write(object message, string stackTrace, LogType type)
		{
			string text = message == null ? "Null" : message.ToString();
			if (toConsole) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.log(text, stackTrace, type);
		}

		public static void Log(object message) { write(message, "", LogType.Log); }
		public static void LogWarning(object message) { write(message, "", LogType.Warning); }
		public static void LogError(object message) { write(message, "", LogType.Error); }
		public static void LogException(Exception e) { write(e.GetType().Name + ": " + e.Message, e.StackTrace, LogType.Exception); }
	}

	/// <summary>Player settings kept in memory and written to a file in folder on Save.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> _values;
		private static string _folder = Environment.GetEnvironmentVariable("GAME_PREFS_DIR") ?? Path.Combine(Environment.CurrentDirectory, "playerprefs");

		/// <summary>The folder of the prefs file; setting it reads that folder's prefs afresh.</summary>
		public static string folder { get { return _folder; } set { _folder = value; _values = null; } }

		private static string file { get { return Path.Combine(_folder, "playerprefs.txt"); } }

		private static Dictionary<string, object> values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, object>();
				if (!File.Exists(file)) return _values;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string v = Uri.UnescapeDataString(p[2]);
					_values[Uri.UnescapeDataString(p[0])] = p[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
						: p[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>
		/// The file is written only when Save is called, unlike Unity, which also saves player
		/// prefs when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(_folder);
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> kv in values)
			{
				string type = kv.Value is int ? "int" : kv.Value is float ? "float" : "string";
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				lines.Add(Uri.EscapeDataString(kv.Key) + "\t" + type + "\t" + Uri.EscapeDataString(v));
			}
			File.WriteAllLines(file, lines);
		}
	}

	public enum EventType { KeyDown, KeyUp }

	public enum KeyCode { None, Escape }

	public class Event
	{
		public static Event current { get; set; }
		public KeyCode keyCode { get; set; }
		public EventType type { get; set; }
	}

	public static class Social
	{
		public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI requested"); }
		public static void ShowAchievementsUI() { Debug.Log("Social: achievements UI requested"); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;

		/// <summary>The first active, enabled camera in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject root in Engine._roots)
				{
					// The MainCamera tag is not checked, unlike Unity, which returns the first
					// enabled camera tagged MainCamera.
					foreach (Camera c in root.GetComponentsInChildren<Camera>()) if (c.enabled) return c;
				}
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// A plain renderer has a zero-size box at its position, unlike Unity, which sizes the box
		/// from what is drawn.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }

		/// <summary>The sprite's size times the object's world scale.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale;
				Vector3 size = sprite.bounds.size;
				// Rotation is ignored here, unlike Unity, whose bounds box encloses the rotated
				// sprite.
				return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
			}
		}
	}

	public class Sprite : Object
	{
		/// <summary>Size in world units: pixels divided by 100.</summary>
		public Bounds bounds { get; internal set; }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class AudioSource : Behaviour
	{
		private float _startedAt;
		private bool _playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }

		/// <summary>True from Play until the clip's length has passed (for ever when looping) or Stop.</summary>
		public bool isPlaying { get { return _playing && clip != null && (loop || Time.unscaledTime < _startedAt + clip.length); } }

		/// <summary>Starts the clip; the speaker logs "sound: NAME".</summary>
		public void Play() { _playing = true; _startedAt = Time.unscaledTime; if (clip != null) Debug.Log("sound: " + clip.name); }

		/// <summary>Stops; a source that was playing logs "sound stopped: NAME".</summary>
		public void Stop() { if (isPlaying) Debug.Log("sound stopped: " + clip.name); _playing = false; }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true once Play is called, unlike Unity, where it turns false when a
		/// system that does not loop has finished.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class ParticleSystemRenderer : Renderer
	{
	}
}
