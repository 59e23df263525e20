using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Text and voice language. Localized assets live in Resources under
/// "Localization/&lt;Language&gt;/&lt;asset name&gt;"; the string tables are "Localization/&lt;Language&gt;".
/// The chosen languages are kept in PlayerPrefs.
/// </summary>
public class LocalizationController
{
	/// <summary>
	/// Languages the game knows, English first; only those with a string table are offered.
	/// </summary>
	private static readonly string[] knownLanguages = { "English", "Dutch" };

	private const string textLanguageKey = "Localization_TextLanguage";
	private const string voiceLanguageKey = "Localization_VoiceLanguage";

	private static LocalizationController instance = null;

	private static string textLanguage = null;

	public List<string> languages = new List<string>();

	public static LocalizationController get {
		get {
			if(instance == null) {
				instance = new LocalizationController();
			}
			return instance;
		}
	}

	/// <summary>
	/// The text language: the stored choice, or the first language.
	/// </summary>
	public static string currentLanguage {
		get {
			if(textLanguage == null) {
				textLanguage = StoredLanguage(textLanguageKey);
			}
			return textLanguage;
		}
	}

	private LocalizationController()
	{
		foreach(string language in knownLanguages) {
			if(Resources.Load("Localization/" + language, typeof(TextAsset)) != null) {
				languages.Add(language);
			}
		}
	}

	/// <summary>
	/// Switches the text and voice languages, stores them and reloads Local.STR.
	/// </summary>
	public void ChangeLanguage(string textLanguage, string voiceLanguage)
	{
		LocalizationController.textLanguage = textLanguage;
		PlayerPrefs.SetString(textLanguageKey, textLanguage);
		PlayerPrefs.SetString(voiceLanguageKey, voiceLanguage);
		PlayerPrefs.Save();

		Local.Load(textLanguage);
	}

	/// <summary>
	/// The current language's version of asset ("Localization/&lt;Language&gt;/&lt;asset name&gt;"), or
	/// the asset itself when there is none; null for no asset.
	/// </summary>
	public TextAsset this[TextAsset asset] {
		get {
			if(asset == null) {
				return null;
			}
			TextAsset localized = Resources.Load("Localization/" + currentLanguage + "/" + asset.name, typeof(TextAsset)) as TextAsset;
			return localized != null ? localized : asset;
		}
	}

	public Texture2D GetTexture2DByName(string name)
	{
		return GetTexture2DByName(name, currentLanguage);
	}

	/// <summary>
	/// The texture "Localization/&lt;language&gt;/&lt;name&gt;", null when there is none.
	/// </summary>
	public Texture2D GetTexture2DByName(string name, string language)
	{
		return Resources.Load("Localization/" + language + "/" + name, typeof(Texture2D)) as Texture2D;
	}

	private static string StoredLanguage(string key)
	{
		string stored = PlayerPrefs.GetString(key, string.Empty);
		return get.languages.Contains(stored) ? stored : get.languages[0];
	}
}
