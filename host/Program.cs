// The start program: it plays the engine's part. It loads the first scene, runs frames, reads a
// player's inputs from standard input, one per line, and after each prints the screen: the
// screen being shown and the path and text of every active text.
//   tap PATH          taps the button, toggle or click handler at that object path, or touches
//                     the island object or villager there
//   type PATH TEXT    types into the input field at PATH and ends the edit
//   pick PATH N       picks option N of the dropdown at PATH
//   slide PATH V      moves the slider at PATH to the value V
//   key NAME...       holds the named keys (e.g. Escape, or L D W together) for one frame
//   wait SECONDS      lets time pass
//   quit              quits the game
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	const float FrameSeconds = 0.1f;

	public static int Main()
	{
		Scenes.Register();
		Engine.LoadFirstScene("Loading");
		Run(1f);
		Console.Write(Screen());

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			Console.WriteLine("> " + line);
			if (line == "quit")
			{
				break;
			}
			string error = Input(line);
			if (error != null)
			{
				Console.WriteLine(error);
			}
			Run(0.5f);
			Console.Write(Screen());
		}
		Engine.Quit();
		return 0;
	}

	public static void Run(float seconds)
	{
		for (float t = 0f; t < seconds - 0.0001f; t += FrameSeconds)
		{
			Engine.Step(FrameSeconds);
		}
	}

	/// <summary>
	/// Gives one input line to the game; returns what went wrong, or null.
	/// </summary>
	public static string Input(string line)
	{
		string[] parts = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string command = parts[0];
		if (command == "wait" && parts.Length > 1)
		{
			Run(float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture));
			return null;
		}
		if (command == "key" && parts.Length > 1)
		{
			foreach (string name in line.Substring(4).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				KeyCode key;
				if (!Enum.TryParse(name, out key))
				{
					return "no such key: " + name;
				}
				UnityEngine.Input.PressKey(key);
			}
			Engine.Step(FrameSeconds);
			return null;
		}
		if (parts.Length < 2)
		{
			return "unknown input: " + line;
		}
		GameObject target = GameObject.Find(parts[1]);
		if (target == null)
		{
			return "no active object at " + parts[1];
		}
		switch (command)
		{
			case "tap":
				// An island object or villager is touched as a finger touches it, through the input.
				InteractiveObject touched = target.GetComponent<InteractiveObject>();
				if (touched != null && GameInputControl.instance != null)
				{
					GameInputControl.instance.Touch(touched);
					return null;
				}
				IPointerClickHandler[] handlers = target.GetComponents<IPointerClickHandler>();
				if (handlers.Length == 0)
				{
					return "nothing to tap at " + parts[1];
				}
				foreach (IPointerClickHandler handler in handlers)
				{
					handler.OnPointerClick(new PointerEventData(EventSystem.current));
				}
				return null;
			case "type":
				InputField field = target.GetComponent<InputField>();
				if (field == null)
				{
					return "no input field at " + parts[1];
				}
				field.text = parts.Length > 2 ? parts[2] : string.Empty;
				field.onEndEdit.Invoke(field.text);
				return null;
			case "pick":
				Dropdown dropdown = target.GetComponent<Dropdown>();
				int option;
				if (dropdown == null || parts.Length < 3 || !int.TryParse(parts[2], out option))
				{
					return "no dropdown option at " + line;
				}
				dropdown.value = option;
				return null;
			case "slide":
				Slider slider = target.GetComponent<Slider>();
				float position;
				if (slider == null || parts.Length < 3 || !float.TryParse(parts[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out position))
				{
					return "no slider value at " + line;
				}
				slider.value = position;
				return null;
		}
		return "unknown input: " + line;
	}

	/// <summary>
	/// The screen being shown, then each active text with its object path.
	/// </summary>
	public static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		GameScreen active = GameSystem.ActiveGameControl;
		screen.Append("screen: ").Append(active != null ? active.GameScene.ToString() : "NONE").Append('\n');
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
		{
			screen.Append(Path(text.transform)).Append(": ").Append(text.text.Replace("\n", "\\n")).Append('\n');
		}
		return screen.ToString();
	}

	static string Path(Transform t)
	{
		List<string> names = new List<string>();
		for (; t != null; t = t.parent)
		{
			names.Insert(0, t.name);
		}
		return string.Join("/", names);
	}
}
