using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Marks a static class whose Build(string level) sets up the named levels' objects; mission names the
/// mission those levels run in, which a game started at one of them spawns, as after the menu's Start.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public sealed class LevelBuilderAttribute : Attribute
{
	public readonly string[] levels;
	public string mission;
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

	static LevelBuilderAttribute Builder(string level, out Type type)
	{
		foreach(Type t in typeof(Levels).Assembly.GetTypes())
			foreach(LevelBuilderAttribute a in t.GetCustomAttributes<LevelBuilderAttribute>())
				if(a.levels.Contains(level))
				{
					type = t;
					return a;
				}
		type = null;
		return null;
	}

	/// <summary>The mission the level runs in, or null.</summary>
	public static string MissionOf(string level)
	{
		Type type;
		LevelBuilderAttribute builder = Builder(level, out type);
		return builder == null ? null : builder.mission;
	}

	public static void Build(string level)
	{
		// Every scene holds an instance of the analytics tracker prefab; the first one stays for the session.
		UnityEngine.Object.Instantiate(Resources.Load("Standard/InScene/SGITracker"));
		Type type;
		if(Builder(level, out type) != null)
			type.GetMethod("Build").Invoke(null, new object[] { level });
		else
			Debug.LogWarning("No builder for level " + level);
	}
}
