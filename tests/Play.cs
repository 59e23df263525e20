using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example host the way a player types commands.</summary>
public static class Play
{
	/// <summary>Starts a level afresh (new objects, new preferences file) and returns what it printed.</summary>
	public static string Start(string level, int seed = 1)
	{
		PlayerPrefs.file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-prefs.txt");
		PlayerPrefs.DeleteAll();
		Host.Start(level, seed);
		return Host.TakeOutput();
	}

	/// <summary>Runs commands and returns what they printed.</summary>
	public static string Do(params string[] commands)
	{
		return string.Concat(commands.Select(Host.Run));
	}

	public static string Screen() { return Host.Run("screen"); }
}
