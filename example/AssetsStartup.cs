using UnityEngine;

/// <summary>The start-up and menu levels' assets: localized textures, the splash movie and the cross promotions.</summary>
public static partial class Assets
{
	/// <summary>The splash movie; its sound plays along.</summary>
	public static MovieTexture splashMovie;

	static void RegisterStartup()
	{
		foreach(string language in new[] { "English", "Dutch" })
			foreach(string name in new[] { "LanguageButton", "LanguageButton_Active", "LanguageButton_Hover", "MenuBackground" })
				Resources.Register("Localization/" + language + "/" + name, Make.Texture(language + "/" + name));
		foreach(string image in new[] { "PromoPuzzle", "PromoQuiz" })
			Resources.Register("CrossPromo/" + image, Make.Texture(image));
		splashMovie = new MovieTexture("SplashMovie", 4, Make.Clip("SplashMovie", 4));
	}
}
