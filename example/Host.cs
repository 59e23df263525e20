/*
 * Drives the game from typed commands. Start sends Debug output into a buffer, installs Levels as
 * the engine's level table and builder, and resets the engine with the seed. It then registers the
 * assets, loads the level and steps one frame. Run splits a line into a command and an argument,
 * turns it into input or engine calls, steps frames and returns the buffered text. Start must come
 * before Run, and Frames does nothing once running is false. Command points use a top-left origin,
 * which is flipped to Input's bottom-left origin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// The host: plays Unity's part around the game's scripts. It registers the assets, builds each level's
/// objects through the level builders, runs the player loop and turns typed commands into input.
/// </summary>
public static class Host
{
	/// <summary>
	/// Filled by Write, including Debug output after Start, and emptied by TakeOutput at the end of
	/// each Run.
	/// </summary>
	static readonly StringBuilder output = new StringBuilder();
	/// <summary>The camera the level's mouse input goes through, when it is not Camera.main.</summary>
	public static Camera inputCamera;
	/// <summary>
	/// Set to false when the engine requests a quit or on the "quit" command. After that, Frames
	/// steps nothing.
	/// </summary>
	public static bool running { get; private set; }

	public static void Start(string level, int seed)
	{
		Debug.output = Write;
		Engine.levelNames = Levels.names;
		Engine.levelBuilder = Levels.Build;
		Engine.Reset(seed);
		inputCamera = null;
		Screen.width = 960;
		Screen.height = 540;
		Time.timeScale = 1;
		running = true;
		// Registration runs before any level loads. Levels.Build loads the
		// "Standard/InScene/SGITracker" prefab that RegisterCore registers.
		Engine.Build(Assets.Register);
		// A null or empty level starts at "LanguageSelect".
		level = string.IsNullOrEmpty(level) ? Levels.names[0] : level;
		// For "Docks", this sets "SlaveTrade". A level without a builder, or whose builder names
		// no mission, leaves spawnMissionName unchanged.
		if(Levels.MissionOf(level) != null)
			GameController.get.spawnMissionName = Levels.MissionOf(level);
		Engine.LoadNow(level);
		Engine.Focus(true);
		Frames(1);
	}

	static void Write(string line) { output.AppendLine(line); }

	/// <summary>Everything printed since the last call.</summary>
	public static string TakeOutput()
	{
		string text = output.ToString();
		output.Clear();
		return text;
	}

	public static void Frames(int n)
	{
		for(int i = 0; i < n && running; i++)
		{
			Engine.Step();
			if(Engine.quitRequested)
			{
				running = false;
				Write("Application quit");
			}
		}
	}

	/// <summary>Runs one command line and returns what it printed.</summary>
	public static string Run(string line)
	{
		// For example, "clickat 120, 270" gives the command "clickat" and the argument "120, 270".
		// Commands are matched case-sensitively.
		line = line.Trim();
		int space = line.IndexOf(' ');
		string command = space < 0 ? line : line.Substring(0, space);
		string argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
		switch(command)
		{
			case "": break;
			case "frames": Frames(int.Parse(argument, CultureInfo.InvariantCulture)); break;
			// Seconds become a frame count by rounding up. The 0.001 keeps a float quotient just
			// above a whole number, such as 5.0000001, from adding a sixth frame.
			case "wait": Frames(Mathf.CeilToInt(float.Parse(argument, CultureInfo.InvariantCulture) / Time.step - 0.001f)); break;
			case "click":
				// The press only reaches the GUI during the next frame, so missedPress is checked
				// after Frames(1).
				GUIRecorder.Press(argument);
				Frames(1);
				if(GUIRecorder.missedPress != null)
					Write("no button: " + argument + (GUIRecorder.missedPressDisabled ? " (disabled)" : string.Empty));
				break;
			case "clickat": Click(Point(argument)); break;
			case "mouse": Move(Point(argument)); break;
			case "mouseat": Move(PointOf(argument)); break;
			case "clickon": Click(PointOf(argument)); break;
			case "key": Input.Press(Key(argument)); Frames(1); break;
			case "hold": Input.Hold(Key(argument)); Frames(1); break;
			case "up": Input.Release(Key(argument)); Frames(1); break;
			case "type": GUIRecorder.Type(argument); break;
			case "screen": Write(GUIRecorder.Describe()); break;
			case "scene": Write(DescribeScene()); break;
			case "load": Engine.LoadNow(argument); break;
			case "quit": Engine.Quit(); running = false; break;
			default: Write("unknown command: " + command); break;
		}
		return TakeOutput();
	}

	static KeyCode Key(string name)
	{
		KeyCode key;
		// The enum name is tried first, ignoring case, so "space" gives KeyCode.Space. Other names
		// go to Input.KeyFromName.
		return Enum.TryParse(name, true, out key) ? key : Input.KeyFromName(name);
	}

	/// <summary>"X Y" in screen pixels from the top-left corner, as the screen command prints them.</summary>
	static Vector2 Point(string argument)
	{
		// Both "120,270" and "120 270" parse. An argument with fewer than two numbers throws.
		string[] parts = argument.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
		return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
	}

	/// <summary>The screen point (top-left origin) of a named object through the level's input camera.</summary>
	static Vector2 PointOf(string name)
	{
		GameObject go = GameObject.Find(name);
		Camera cam = inputCamera != null ? inputCamera : Camera.main;
		if(go == null || cam == null)
		{
			Write("no object or camera for: " + name);
			// After the message, the command still goes on with this off-screen point.
			return new Vector2(-1, -1);
		}
		Vector3 p = cam.WorldToScreenPoint(go.transform.position);
		// WorldToScreenPoint counts y from the bottom. With a height of 540, p.y 400 becomes 140.
		return new Vector2(p.x, Screen.height - p.y);
	}

	static void Move(Vector2 point)
	{
		// The flip back to a bottom-left origin: with a height of 540, (120, 100) becomes (120,
		// 440).
		Input.MoveMouse(point.x, Screen.height - point.y);
		Frames(1);
	}

	static void Click(Vector2 point)
	{
		Input.MoveMouse(point.x, Screen.height - point.y);
		Input.Press(KeyCode.Mouse0);
		Frames(1);
	}

	static string DescribeScene()
	{
		StringBuilder b = new StringBuilder();
		// Only root objects are listed here. Describe reaches their children recursively.
		foreach(GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.transform.parent == null))
			Describe(go.transform, 0, b);
		return b.ToString().TrimEnd();
	}

	static void Describe(Transform t, int depth, StringBuilder b)
	{
		// An inactive object is skipped together with its whole subtree.
		if(!t.gameObject.activeInHierarchy)
			return;
		b.Append(new string(' ', depth * 2)).Append(t.name).Append(' ').Append(t.position);
		if(t.renderer != null)
			b.Append(t.renderer.enabled ? " shown" : " hidden");
		// Transform and Renderer are left out, since the position and the shown or hidden flag
		// already stand for them. A line reads like "Player (0.0, 0.0, -2.0) [PHPlayer]".
		string[] components = t.gameObject.GetComponents(typeof(Component)).Where(c => !(c is Transform) && !(c is Renderer)).Select(c => c.GetType().Name).ToArray();
		if(components.Length > 0)
			b.Append(" [").Append(string.Join(", ", components)).Append(']');
		b.AppendLine();
		foreach(Transform child in t)
			Describe(child, depth + 1, b);
	}
}
