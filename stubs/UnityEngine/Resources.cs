// Stand-in for the Unity engine's Resources: reads the Resources/ folder beside the program.
// A .png is a Sprite (pixels / 100 units), a .wav an AudioClip, a .prefab a GameObject template
// (one object a line, two spaces of indent per level: "Name: Component, Component(key=value)"),
// any other file a TextAsset.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Resources
	{
		private static Dictionary<string, Object> _cache = new Dictionary<string, Object>();

		/// <summary>The folder read; by default Resources/ beside the program.</summary>
		public static string root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			if (_cache.TryGetValue(path, out Object cached)) return cached;
			string dir = Path.GetDirectoryName(Path.Combine(root, path));
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) == name) return _cache[path] = loadFile(file, path);
			}
			return null;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			// Only the first file with the name is tried, so a same-named file of another type
			// gives null. Unity would return the asset of the requested type.
			Object o = Load(path);
			return systemTypeInstance.IsInstanceOfType(o) ? o : null;
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> found = new List<T>();
			string dir = Path.Combine(root, path);
			if (!Directory.Exists(dir)) return found.ToArray();
			List<string> files = new List<string>(Directory.GetFiles(dir));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files)
			{
				if (Load(path + "/" + Path.GetFileNameWithoutExtension(file)) is T t) found.Add(t);
			}
			return found.ToArray();
		}

		private static Object loadFile(string file, string path)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			byte[] bytes = File.ReadAllBytes(file);
			switch (Path.GetExtension(file))
			{
				case ".png":
					// Width and height are the big-endian words at bytes 16 and 20 of the header.
					int w = (bytes[16] << 24) | (bytes[17] << 16) | (bytes[18] << 8) | bytes[19];
					int h = (bytes[20] << 24) | (bytes[21] << 16) | (bytes[22] << 8) | bytes[23];
					return new Sprite { name = name, bounds = new Bounds(Vector3.zero, new Vector3(w / 100f, h / 100f, 0)) };
				case ".wav":
					return new AudioClip { name = name, length = wavLength(bytes) };
				case ".prefab":
					Engine._loadingAsset++;
					try { return parsePrefab(File.ReadAllLines(file)); }
					finally { Engine._loadingAsset--; }
				default:
					return new TextAsset { name = name, text = File.ReadAllText(file) };
			}
		}

		private static float wavLength(byte[] b)
		{
			int byteRate = BitConverter.ToInt32(b, 28);
			for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
			{
				if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') return BitConverter.ToInt32(b, i + 4) / (float)byteRate;
			}
			return 0;
		}

		private static GameObject parsePrefab(string[] lines)
		{
			List<GameObject> stack = new List<GameObject>();
			foreach (string raw in lines)
			{
				if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
				int depth = (raw.Length - raw.TrimStart().Length) / 2;
				string line = raw.Trim();
				int colon = line.IndexOf(':');
				GameObject go = new GameObject(colon < 0 ? line : line.Substring(0, colon));
				if (depth > 0) go.transform.setParentOnly(stack[depth - 1].transform);
				if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
				stack.Add(go);
				if (colon >= 0) foreach (string spec in splitTop(line.Substring(colon + 1))) addComponent(go, spec.Trim());
			}
			return stack[0];
		}

		private static List<string> splitTop(string s)
		{
			List<string> parts = new List<string>();
			int depth = 0, start = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '(') depth++;
				else if (s[i] == ')') depth--;
				else if (s[i] == ',' && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
			}
			parts.Add(s.Substring(start));
			parts.RemoveAll(p => p.Trim().Length == 0);
			return parts;
		}

		private static void addComponent(GameObject go, string spec)
		{
			int open = spec.IndexOf('(');
			string typeName = open < 0 ? spec : spec.Substring(0, open);
			Type type = findType(typeName.Trim()) ?? throw new ArgumentException("Unknown component " + typeName);
			Component c = go.AddComponent(type);
			if (open < 0) return;
			foreach (string arg in splitTop(spec.Substring(open + 1, spec.LastIndexOf(')') - open - 1)))
			{
				int eq = arg.IndexOf('=');
				string key = arg.Substring(0, eq).Trim(), value = arg.Substring(eq + 1).Trim();
				if (key == "active") { go._activeSelf = bool.Parse(value); continue; }
				if (c is Button b && key == "onClick") { b.onClick._persistent.Add(value); continue; }
				if (c is Toggle t && key == "onValueChanged") { t.onValueChanged._persistent.Add(value); continue; }
				PropertyInfo p = type.GetProperty(key) ?? throw new ArgumentException("Unknown property " + key);
				p.SetValue(c, convert(value, p.PropertyType));
			}
		}

		private static object convert(string value, Type type)
		{
			if (type == typeof(string)) return value;
			if (type == typeof(bool)) return bool.Parse(value);
			if (type == typeof(int)) return int.Parse(value, CultureInfo.InvariantCulture);
			if (type == typeof(float)) return float.Parse(value, CultureInfo.InvariantCulture);
			if (type == typeof(Sprite)) return Load(value, typeof(Sprite));
			float[] f = Array.ConvertAll(value.Split(' ', StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
			if (type == typeof(Vector2)) return new Vector2(f[0], f[1]);
			if (type == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
			if (type == typeof(Color)) return new Color(f[0], f[1], f[2], f[3]);
			throw new ArgumentException("Cannot set a " + type.Name + " from a prefab");
		}

		private static Type findType(string name)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (string prefix in new[] { "", "UnityEngine.", "UnityEngine.UI." })
				{
					Type t = asm.GetType(prefix + name);
					if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
				}
			}
			return null;
		}
	}
}
