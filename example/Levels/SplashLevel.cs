/*
 * Sets up the splash scene: a main camera and a SplashGUI holding the Assets splash movie.
 */
using UnityEngine;

[LevelBuilder("Splash")]
public static class SplashLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		SplashGUI splash = Make.Object<SplashGUI>("SplashGUI", Vector3.zero);
		splash.movie = Assets.splashMovie;
	}
}
