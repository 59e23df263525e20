/*
 * Sets up the menu scene: a main orthographic camera and a MenuGUI given its background by name,
 * plus named placeholder textures and a bar style.
 */
using UnityEngine;

[LevelBuilder("Menu")]
public static class MenuLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		MenuGUI menu = Make.Object<MenuGUI>("MenuGUI", Vector3.zero);
		menu.localizedBackgroundName = "MenuBackground";
		menu.seperator = Make.Texture("MenuSeperator");
		menu.menuBar = Make.Style("MenuBar");
		menu.soundLow = Make.Texture("SoundLow");
		menu.soundHigh = Make.Texture("SoundHigh");
	}
}
