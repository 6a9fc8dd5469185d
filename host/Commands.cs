using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The typed commands: tap NAME|ID, drag NAME|ID DX, key escape, wait SECONDS and show. After
	/// each, game time runs on until animations and delayed calls have ended.
	/// </summary>
	public static class Commands
	{
		public const string HELP = "commands: tap NAME|ID, drag NAME|ID DX, key escape, wait SECONDS, show";

		/// <summary>Runs one command line and returns what it prints, then the texts that came and went.</summary>
		public static string run(string line)
		{
			string result = "";
			string shown = passing(() => result = perform(line));
			return result + shown;
		}

		/// <summary>
		/// Runs the action and returns a "shown:" line for each text that appeared on an object new
		/// since its start and is destroyed by its end, named after the outermost object destroyed.
		/// </summary>
		public static string passing(Action action)
		{
			HashSet<GameObject> before = new HashSet<GameObject>(active());
			Dictionary<Text, string> shown = new Dictionary<Text, string>();
			Engine.frameEnded = () => {
				foreach (GameObject go in active())
				{
					Text text = go.GetComponent<Text>();
					if (!before.Contains(go) && text != null && text.text.Length > 0) shown[text] = text.text.Replace("\n", "\\n");
				}
			};
			try { action(); }
			finally { Engine.frameEnded = null; }
			StringBuilder sb = new StringBuilder();
			foreach (var pair in shown)
			{
				if (pair.Key) continue;
				Transform top = pair.Key.transform;
				while (top.parent is Transform parent && !parent.gameObject) top = parent;
				sb.Append("shown: ").Append(top.gameObject.name).Append(" \"").Append(pair.Value).Append("\"\n");
			}
			return sb.ToString();
		}

		private static string perform(string line)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return "";
			string result = "";
			float number = 0;
			bool hasNumber = words.Length > 1 && float.TryParse(words[words.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
			switch (words[0])
			{
				case "tap":
					if (words.Length != 2 || !Engine.tap(find(words[1]))) result = "nothing to tap: " + line + "\n";
					break;
				case "drag":
					if (words.Length != 3 || !hasNumber || !Engine.drag(find(words[1]), number)) result = "nothing to drag: " + line + "\n";
					break;
				case "key":
					if (words.Length == 2 && words[1] == "escape") Engine.key(KeyCode.Escape);
					else result = "unknown key: " + line + "\n";
					break;
				case "wait":
					if (words.Length != 2 || !hasNumber) return HELP + "\n";
					Engine.runFor(number);
					break;
				case "show":
					return show();
				default:
					return HELP + "\n";
			}
			Engine.settle();
			return result;
		}

		/// <summary>The active object with the id, or the newest active object with the name.</summary>
		public static GameObject find(string nameOrId)
		{
			GameObject found = null;
			foreach (GameObject go in active())
			{
				bool match = int.TryParse(nameOrId.TrimStart('#'), out int id) ? go.GetInstanceID() == id : go.name == nameOrId;
				if (match && (found == null || go.GetInstanceID() > found.GetInstanceID())) found = go;
			}
			return found;
		}

		private static List<GameObject> active()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in Engine.roots) foreach (Transform t in root.GetComponentsInChildren<Transform>()) list.Add(t.gameObject);
			return list;
		}

		/// <summary>Every active object with its id, text, sprite and button state, as text.</summary>
		public static string show()
		{
			StringBuilder sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name + "\n");
			foreach (GameObject root in Engine.roots) describe(root.transform, 0, sb);
			return sb.ToString();
		}

		private static void describe(Transform t, int depth, StringBuilder sb)
		{
			GameObject go = t.gameObject;
			if (!go.activeSelf) return;
			sb.Append(new string(' ', depth * 2)).Append(go.name).Append(" #").Append(go.GetInstanceID());
			Text text = go.GetComponent<Text>();
			if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
			Image image = go.GetComponent<Image>();
			if (image != null && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
			SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
			if (renderer != null && renderer.sprite != null) sb.Append(" [").Append(renderer.sprite.name).Append(renderer.enabled ? "]" : " hidden]");
			Button button = go.GetComponent<Button>();
			if (button != null) sb.Append(button.interactable ? " <button>" : " <button off>");
			Toggle toggle = go.GetComponent<Toggle>();
			if (toggle != null) sb.Append(toggle.isOn ? " <toggle on>" : " <toggle off>");
			sb.Append('\n');
			for (int i = 0; i < t.childCount; i++) describe(t.GetChild(i), depth + 1, sb);
		}
	}
}
