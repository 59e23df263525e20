/*
 * Sets up the TestLoad scene: a main orthographic camera and one bare TestLoad object.
 */
using UnityEngine;

[LevelBuilder("TestLoad")]
public static class TestLoadLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		Make.Object<TestLoad>("TestLoad", Vector3.zero);
	}
}
