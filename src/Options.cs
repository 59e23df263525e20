using UnityEngine;
using System;

/// <summary>
/// Game options: the version and key bindings live on a prefab loaded from Resources
/// ("PlayingHistory/EditMode/Options"); the settings are static, stored in PlayerPrefs. Changes are
/// made to shadow and take effect with Apply.
/// </summary>
public class Options : MonoBehaviour
{
	[Serializable]
	public class KeyBinding
	{
		public string action = string.Empty;
		public KeyCode key = KeyCode.None;

		public KeyBinding(string action, KeyCode key)
		{
			this.action = action;
			this.key = key;
		}
	}

	[Serializable]
	public class Settings
	{
		public int qualityLevel = 0;
		public bool softwareCursor = true;

		public Settings Copy()
		{
			Settings copy = new Settings();
			copy.qualityLevel = qualityLevel;
			copy.softwareCursor = softwareCursor;
			return copy;
		}

		public bool SameAs(Settings other)
		{
			return qualityLevel == other.qualityLevel && softwareCursor == other.softwareCursor;
		}
	}

	private const string qualityLevelKey = "Options_QualityLevel";
	private const string softwareCursorKey = "Options_SoftwareCursor";

	public string version = "1.0";

	/// <summary>
	/// An action may be bound to several keys.
	/// </summary>
	public KeyBinding[] keyBindings = new KeyBinding[] {
		new KeyBinding("HintButton", KeyCode.Space),
		new KeyBinding("SkipCutscene", KeyCode.Escape)
	};

	private static Options instance = null;

	private static Settings applied = null;
	private static Settings pending = null;

	public static Options get {
		get {
			if(instance == null) {
				instance = Resources.Load("PlayingHistory/EditMode/Options", typeof(Options)) as Options;
			}
			return instance;
		}
	}

	/// <summary>
	/// True while a key bound to action is held.
	/// </summary>
	public static bool GetKey(string action)
	{
		foreach(KeyBinding binding in get.keyBindings) {
			if(binding.action == action && Input.GetKey(binding.key)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True in the frame a key bound to action is pressed.
	/// </summary>
	public static bool GetKeyDown(string action)
	{
		foreach(KeyBinding binding in get.keyBindings) {
			if(binding.action == action && Input.GetKeyDown(binding.key)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The pending settings, edited by the options screens.
	/// </summary>
	public static Settings shadow {
		get {
			LoadSettings();
			return pending;
		}
	}

	/// <summary>
	/// True while shadow differs from the applied settings.
	/// </summary>
	public static bool hasChanges {
		get {
			LoadSettings();
			return !pending.SameAs(applied);
		}
	}

	/// <summary>
	/// Whether the game draws the mouse cursor itself.
	/// </summary>
	public static bool softwareCursor {
		get {
			LoadSettings();
			return applied.softwareCursor;
		}
	}

	/// <summary>
	/// Applies settings to the engine and stores them in PlayerPrefs.
	/// </summary>
	public static void Apply(Settings settings)
	{
		LoadSettings();

		QualitySettings.SetQualityLevel(settings.qualityLevel);
		PlayerPrefs.SetInt(qualityLevelKey, settings.qualityLevel);
		PlayerPrefs.SetInt(softwareCursorKey, settings.softwareCursor ? 1 : 0);
		PlayerPrefs.Save();

		applied = settings.Copy();
	}

	/// <summary>
	/// Reads the stored settings on first use and puts the stored quality level into effect.
	/// </summary>
	private static void LoadSettings()
	{
		if(applied == null) {
			applied = new Settings();
			applied.qualityLevel = PlayerPrefs.GetInt(qualityLevelKey, QualitySettings.GetQualityLevel());
			applied.softwareCursor = PlayerPrefs.GetInt(softwareCursorKey, 1) == 1;
			QualitySettings.SetQualityLevel(applied.qualityLevel);
			pending = applied.Copy();
		}
	}
}
