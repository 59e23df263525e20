using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The prefabs and assets every level may load through Resources, as the project's asset folders hold
/// them. Each part of the game adds its own in a partial file with a static method named Register...;
/// all of them run when the host starts.
/// </summary>
public static partial class Assets
{
	public static void Register()
	{
		foreach(MethodInfo m in typeof(Assets).GetMethods(BindingFlags.Static | BindingFlags.NonPublic).Where(m => m.Name.StartsWith("Register")))
			m.Invoke(null, null);
	}

	/// <summary>A prefab object holding one component of type T, registered under a Resources path.</summary>
	public static T Prefab<T>(string path, string name = null) where T : Component
	{
		GameObject go = new GameObject(name ?? typeof(T).Name);
		T component = go.AddComponent<T>();
		Resources.Register(path, component);
		return component;
	}

	/// <summary>Silent clips the game plays by name (AudioController loads "Sounds/name").</summary>
	public static void Sounds(float seconds, params string[] names)
	{
		foreach(string name in names)
			Resources.Register("Sounds/" + name, Make.Clip(name, seconds));
	}

	static void RegisterCore()
	{
		Styles styles = Prefab<Styles>("PlayingHistory/EditMode/Styles");
		styles.languageButton.normal.background = Make.Texture("LanguageButton");
		styles.languageButton.active.background = Make.Texture("LanguageButton_Active");
		styles.languageButton.hover.background = Make.Texture("LanguageButton_Hover");
		// The game's skin holds the styles the talks and the menu arrows draw with.
		styles.skin = new GUISkin();
		Make.Fixed(styles.skin.GetStyle("ConversationArea"), 800, 180);
		Make.Fixed(styles.skin.GetStyle("ConversationNameTag"), 200, 32);
		Make.Fixed(styles.skin.GetStyle("ArrowLeft"), 32, 32).normal.background = Make.Texture("Arrow_Left");
		Make.Fixed(styles.skin.GetStyle("ArrowRight"), 32, 32).normal.background = Make.Texture("Arrow_Right");
		Prefab<Options>("PlayingHistory/EditMode/Options");
		Prefab<SaveController>("Standard/Instantiated/SaveController");
		Prefab<Tracker>("Standard/InScene/SGITracker", "SGITracker");
	}
}
