/*
 * Sets up the credits level: a camera, and a CreditsScreen given the "Credits" text, a background
 * texture and a speed of 60.
 */
using UnityEngine;

[LevelBuilder("Credits")]
public static class CreditsLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		CreditsScreen credits = Make.Object<CreditsScreen>("CreditsScreen", Vector3.zero);
		credits.credits = Resources.Load("Credits", typeof(TextAsset)) as TextAsset;
		credits.background = Make.Texture("CreditsBackground");
		credits.speed = 60;
	}
}
