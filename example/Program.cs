using System;
using System.Globalization;

/// <summary>Starts the game at a level (default: level 0) and reads the player's commands, one a line.</summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string level = null;
		int seed = 0;
		for(int i = 0; i < args.Length; i++)
		{
			if(args[i] == "--seed" && i + 1 < args.Length)
				seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else
				level = args[i];
		}
		Host.Start(level, seed);
		Console.Write(Host.TakeOutput());
		string line;
		while(Host.running && (line = Console.ReadLine()) != null)
		{
			try
			{
				Console.Write(Host.Run(line));
			}
			catch(Exception e)
			{
				Console.WriteLine("command failed: " + e.Message);
			}
		}
	}
}
