using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Marks a static class whose Build(string level) sets up the named levels' objects.</summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class LevelBuilderAttribute : Attribute
{
	public readonly string[] levels;
	public LevelBuilderAttribute(params string[] levels) { this.levels = levels; }
}

/// <summary>The levels in build order, as Application.LoadLevel numbers them, and their builders.</summary>
public static class Levels
{
	public static readonly string[] names = {
		"LanguageSelect", "Splash", "Intro", "Menu", "Credits", "EndScene", "CrossPromo", "TestLoad",
		"Docks", "Fort_Ext", "Fort_Int", "Barracoon", "Beach", "ChiefsHut_Int", "Ship_BelowDeck",
		"Navigator", "Navigator2", "Navigator3", "Flower", "Mayhem", "Memory", "SpotTheDifference", "Stacking"
	};

	static Dictionary<string, MethodInfo> builders;

	public static void Build(string level)
	{
		if(builders == null)
			builders = typeof(Levels).Assembly.GetTypes()
				.SelectMany(t => t.GetCustomAttributes<LevelBuilderAttribute>().SelectMany(a => a.levels).Select(l => new { l, m = t.GetMethod("Build") }))
				.ToDictionary(x => x.l, x => x.m);
		// Every scene holds an instance of the analytics tracker prefab; the first one stays for the session.
		UnityEngine.Object.Instantiate(Resources.Load("Standard/InScene/SGITracker"));
		MethodInfo build;
		if(builders.TryGetValue(level, out build))
			build.Invoke(null, new object[] { level });
		else
			Debug.LogWarning("No builder for level " + level);
	}
}
