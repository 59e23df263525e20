using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example host the way a player types commands.</summary>
public static class Play
{
	/// <summary>Starts a level afresh (new objects, new preferences file, English texts) and returns what it printed.</summary>
	public static string Start(string level, int seed = 1)
	{
		PlayerPrefs.file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-prefs-" + Environment.ProcessId + ".txt");
		PlayerPrefs.DeleteAll();
		LocalizationController.get.ChangeLanguage("English", "English");
		Host.Start(level, seed);
		return Host.TakeOutput();
	}

	/// <summary>Runs commands and returns what they printed.</summary>
	public static string Do(params string[] commands)
	{
		return string.Concat(commands.Select(Host.Run));
	}

	public static string Screen() { return Host.Run("screen"); }

	/// <summary>How often part occurs in text.</summary>
	public static int Count(string text, string part) { return text.Split(new[] { part }, StringSplitOptions.None).Length - 1; }

	/// <summary>A game variable as a number.</summary>
	public static float Var(string name) { return InfoController.get.GetVariable<float>(name); }
}
