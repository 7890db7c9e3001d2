using System;
using System.Globalization;
using System.Linq;
using System.Text;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
	/// <summary>
	/// The start: registers the three scenes, loads scene 0, then plays the engine's part one typed
	/// command a line.
	/// </summary>
	public static class Program
	{
		const string Usage = "usage: example [--endpoint URL] [--playtesting] [--prefs FILE]";

		public static int Main(string[] args)
		{
			var options = new Options();
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--playtesting") options.Playtesting = true;
				else if (args[i] == "--endpoint" && i + 1 < args.Length) options.Endpoint = args[++i];
				else if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.FilePath = args[++i];
				else
				{
					Console.Error.WriteLine(Usage);
					return 2;
				}
			}
			Scenes.Register(options);
			EngineHost.LoadScene(0);
			Console.WriteLine("commands: wait SECONDS | press ACTION [joystick] | hold ACTION VALUE | click NAME | hover NAME | move up|down|left|right | mouse X Y | show");
			string line;
			while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
			{
				if (Console.IsInputRedirected) Console.WriteLine("> " + line);
				string error = Host.Execute(line);
				if (error != null) Console.WriteLine("error: " + error);
			}
			PlayerPrefs.Save();
			return 0;
		}
	}

	/// <summary>The typed commands; each input command runs one frame after it.</summary>
	public static class Host
	{
		/// <summary>Returns the error line, or null.</summary>
		public static string Execute(string line)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return null;
			string rest = string.Join(" ", words.Skip(1));
			float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN).ToArray();
			switch (words[0])
			{
				case "wait":
					if (numbers.Length != 1 || !(numbers[0] >= 0)) return "wait takes a number of seconds";
					EngineHost.Run(numbers[0]);
					return null;
				case "press":
					bool joystick = words.Length > 2 && words.Last() == "joystick";
					if (words.Length < 2) return "press takes an action";
					ReInput.Press(string.Join(" ", words.Skip(1).Take(words.Length - (joystick ? 2 : 1))), joystick ? ControllerType.Joystick : ControllerType.Keyboard);
					break;
				case "hold":
					if (words.Length < 3 || float.IsNaN(numbers.Last())) return "hold takes an action and a value";
					ReInput.Hold(string.Join(" ", words.Skip(1).Take(words.Length - 2)), numbers.Last(), ControllerType.Keyboard);
					break;
				case "click":
				case "hover":
					GameObject target = Find(rest);
					if (target == null) return "no active object named " + rest;
					if (!(words[0] == "click" ? EventSystem.Click(target) : EventSystem.Hover(target))) return "the event system is off";
					break;
				case "move":
					if (!new[] { "up", "down", "left", "right" }.Contains(rest)) return "move takes up, down, left or right";
					if (!EventSystem.Navigate(rest)) return "nothing to move to " + rest;
					break;
				case "mouse":
					if (numbers.Length != 2 || numbers.Any(float.IsNaN)) return "mouse takes X and Y";
					Input.mousePosition = new Vector3(numbers[0], numbers[1], 0);
					break;
				case "show":
					var text = new StringBuilder();
					foreach (GameObject root in EngineHost.Roots.Where(r => r.activeSelf)) Show(root, 0, text);
					GameObject selected = EventSystem.current?.currentSelectedGameObject;
					text.Append("selected: " + (selected ? selected.name : "nothing") + ", system cursor " + (Cursor.visible ? "shown" : "hidden"));
					Console.WriteLine(text);
					return null;
				default:
					return "unknown command: " + words[0];
			}
			EngineHost.Frame();
			return null;
		}

		/// <summary>The last active object, in tree order, with that name or showing that text.</summary>
		public static GameObject Find(string name)
		{
			GameObject found = null;
			foreach (GameObject root in EngineHost.Roots) Find(root, name, ref found);
			return found;
		}

		static void Find(GameObject go, string name, ref GameObject found)
		{
			if (!go.activeSelf) return;
			if (go.name == name || go.GetComponent<TMP_Text>()?.text == name) found = go;
			foreach (Transform child in go.transform) Find(child.gameObject, name, ref found);
		}

		static void Show(GameObject go, int depth, StringBuilder text)
		{
			text.Append(new string(' ', depth * 2) + go.name);
			if (go.GetComponent<TMP_Text>() is TMP_Text label) text.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
			Sprite sprite = go.GetComponent<Image>()?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
			if (sprite) text.Append(" [" + sprite.name + "]");
			if (go.GetComponent<CanvasGroup>() is CanvasGroup group) text.Append(" alpha=" + group.alpha.ToString(CultureInfo.InvariantCulture));
			Vector3 at = go.transform.position;
			if (!(go.transform is RectTransform) || at.x != 0 || at.y != 0 || at.z != 0) text.Append(" at " + at);
			if (go.GetComponent<Animator>() is Animator animator && animator.State != "") text.Append(" <" + animator.State + ">");
			foreach (Behaviour off in go.GetComponents<Behaviour>().Where(b => !b.enabled))
				text.Append(" (" + off.GetType().Name + " off)");
			if (EventSystem.current?.currentSelectedGameObject == go) text.Append(" (selected)");
			text.AppendLine();
			foreach (Transform child in go.transform)
				if (child.gameObject.activeSelf) Show(child.gameObject, depth + 1, text);
		}
	}
}
