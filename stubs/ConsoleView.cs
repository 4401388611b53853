// Stand-in for the engine's renderer and input: a console view of the scene.
// It prints the active texts and numbered buttons; a typed number clicks a button, and game time then runs
// on by itself until the screen stops changing. Several numbers on a line are clicked a moment apart, as a
// quick second click that confirms. While a panel marked Covering is active, only what lies inside the last
// active one can be seen and clicked, as a panel drawn over the screen hides what is under it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EngineStandIn
{
	public static class ConsoleView
	{
		/// <summary>How long the screen must stay the same, in game seconds, before the view waits for input.</summary>
		public const float StillTime = 1f;

		/// <summary>The longest stretch of game time one step runs.</summary>
		public const float MaxStepTime = 600f;

		/// <summary>The non-empty texts of the active Text components outside buttons, in hierarchy order.</summary>
		public static List<string> Texts() =>
			ActiveObjects().Where(g => !InsideButton(g)).Select(g => g.GetComponent<Text>())
				.Where(t => t != null && !string.IsNullOrEmpty(t.text)).Select(t => t.text).ToList();

		/// <summary>The active buttons that a click does something with, in hierarchy order.</summary>
		public static List<Button> Buttons() =>
			ActiveObjects().Select(g => g.GetComponent<Button>()).Where(b => b != null && b.onClick.HasListeners).ToList();

		/// <summary>A button's label: the texts of its children.</summary>
		public static string Label(Button button) =>
			string.Join(" / ", Engine.Hierarchy(button.gameObject).Where(g => g.activeInHierarchy)
				.Select(g => g.GetComponent<Text>()).Where(t => t != null && t.text != "").Select(t => t.text));

		/// <summary>What a player sees: the texts, then the buttons numbered from 1, those that can't be clicked marked.</summary>
		public static string Screen()
		{
			List<string> lines = new List<string> { "==== " + Engine.ActiveScene + " ====" };
			lines.AddRange(Texts());
			lines.Add("----");
			List<Button> buttons = Buttons();
			for (int i = 0; i < buttons.Count; i++)
				lines.Add("[" + (i + 1) + "] " + Label(buttons[i]).Replace("\n", "\n    ") + (buttons[i].interactable ? "" : " (unavailable)"));
			return string.Join("\n", lines);
		}

		/// <summary>Clicks a button as the player does; one that is not interactable does nothing. Returns whether it fired.</summary>
		public static bool Click(Button button)
		{
			if (!button.interactable || !button.gameObject.activeInHierarchy) return false;
			try { button.onClick.Invoke(); }
			catch (Exception e) { Engine.Report(e); }
			return true;
		}

		/// <summary>
		/// Runs frames until the screen has stayed the same for StillTime, or for MaxStepTime at most, or until a
		/// button shown unclickable becomes clickable again (a second click within a time window, as giving up takes).
		/// </summary>
		public static void RunUntilStill()
		{
			string last = Screen();
			List<Button> unclickable = Buttons().Where(b => !b.interactable).ToList();
			float still = 0, total = 0;
			while (still < StillTime && total < MaxStepTime && !Engine.QuitRequested)
			{
				Engine.Frame();
				total += Engine.FrameTime;
				if (unclickable.Any(b => b != null && b.interactable && b.gameObject.activeInHierarchy)) break;
				string now = Screen();
				still = now == last ? still + Engine.FrameTime : 0;
				last = now;
			}
		}

		/// <summary>Game time between the clicks of one typed line, as between the two clicks of a quick double click.</summary>
		public const float ClickGap = 0.2f;

		/// <summary>
		/// The game loop with the console: show, read the numbers of the buttons to click, click them one after
		/// another, let time run; ends at the end of input or on quit.
		/// </summary>
		public static void Run(TextReader input, TextWriter output)
		{
			RunUntilStill();
			while (!Engine.QuitRequested)
			{
				output.WriteLine(Screen());
				output.Write("> ");
				output.Flush();
				string line = input.ReadLine();
				if (line == null) break;
				List<Button> buttons = Buttons();
				string[] numbers = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (numbers.Length == 0 || numbers.Any(s => !int.TryParse(s, out int n) || n < 1 || n > buttons.Count))
				{
					output.WriteLine("Type the number of a button, or several numbers to click them one after another.");
					continue;
				}
				for (int i = 0; i < numbers.Length; i++)
				{
					if (i > 0)
						for (float t = 0; t < ClickGap; t += Engine.FrameTime) Engine.Frame();
					if (!Click(buttons[int.Parse(numbers[i]) - 1])) output.WriteLine("That button can't be clicked now.");
				}
				RunUntilStill();
			}
		}

		static IEnumerable<GameObject> ActiveObjects()
		{
			List<GameObject> active = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
			GameObject cover = active.LastOrDefault(g => g.GetComponent<Covering>() != null);
			return cover == null ? active : Engine.Hierarchy(cover).Where(g => g.activeInHierarchy);
		}

		static bool InsideButton(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.GetComponent<Button>() != null) return true;
			return false;
		}
	}

	/// <summary>Marks a panel drawn over the whole screen: while it is active, what lies outside it is hidden.</summary>
	public class Covering : Component { }
}
