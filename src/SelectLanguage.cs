using UnityEngine;
using System.Collections.Generic;

public class SelectLanguage : MonoBehaviour {
	
	public bool usePreset = false;
	public string presetLanguage;
	
	public GUIStyle textLanguageStyle = new GUIStyle();
	public GUIStyle voiceLanguageStyle = new GUIStyle();
	public GUIStyle continueButtonStyle = new GUIStyle();
	public List<string> languagesWithoutVoice = new List<string>();
	
	protected string selectedTextLanguage = "English";
	protected string selectedVoiceLanguage = "English";
	private Vector2 textLanguageScroll = Vector2.zero;
	private Vector2 voiceLanguageScroll = Vector2.zero;
	private Vector2 joinedLanguageScroll = Vector2.zero;
	
	void Start () {
		if (usePreset && !string.IsNullOrEmpty(presetLanguage)) {
			LocalizationController.get.ChangeLanguage(presetLanguage, presetLanguage);
			LevelLoader.get.Load(Application.loadedLevel+1);
		}
	}
	
	void OnGUI () {
		#if UNITY_FLASH
			return;
		#endif
		Rect screen = CameraController.get.screenRect;
		GUI.BeginGroup(screen);
		GUILayout.BeginArea(new Rect(0, 0, screen.width, screen.height));
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical();
		DrawTextLanguageSelection(screen);
		GUILayout.Space(20f);
		DrawVoiceLanguageSelection(screen);
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		if (GUILayout.Button("", continueButtonStyle)) {
			LocalizationController.get.ChangeLanguage(selectedTextLanguage, selectedVoiceLanguage);
			UnityEngine.Debug.Log (selectedTextLanguage + " " + selectedVoiceLanguage);
			Tracker.LogEvent(Application.loadedLevelName+":selected_Text_Language:_" + selectedTextLanguage + "_selected_Voice_Language:_"
				+ selectedVoiceLanguage);
			UnityEngine.Debug.Log(Application.loadedLevelName+":selected_Text_Language:_" + selectedTextLanguage + "_selected_Voice_Language:_"
				+ selectedVoiceLanguage);
			LevelLoader.get.Load(Application.loadedLevel+1);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
		GUI.EndGroup();
	}
	
	private void DrawTextLanguageSelection (Rect screen) {
		GUIStyle button = new GUIStyle(Styles.get.languageButton);
		GUILayout.BeginHorizontal();
		GUILayout.Box("", textLanguageStyle);
		GUILayout.Space (20f);
		textLanguageScroll = GUILayout.BeginScrollView(textLanguageScroll);
		GUILayout.BeginHorizontal();
		foreach (string language in LocalizationController.get.languages) {
			button.normal.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.normal.background.name, language);
			button.active.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.active.background.name, language);
			button.hover.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.hover.background.name, language);
			GUI.color = (language == selectedTextLanguage ? Color.white : Color.grey);
			if (GUILayout.Button("", button)) {
				selectedTextLanguage = language;
				UnityEngine.Debug.Log("test");
			}
			GUI.color = Color.white;
			GUILayout.Space(20f);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
	}
	
	private void DrawVoiceLanguageSelection (Rect screen) {
		GUIStyle button = new GUIStyle(Styles.get.languageButton);
		GUILayout.BeginHorizontal();
		GUILayout.Box("", voiceLanguageStyle);
		GUILayout.Space(20f);
		voiceLanguageScroll = GUILayout.BeginScrollView(voiceLanguageScroll);
		GUILayout.BeginHorizontal();
		foreach (string language in LocalizationController.get.languages) {
			if (!languagesWithoutVoice.Contains(language)) {
				button.normal.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.normal.background.name, language);
				button.active.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.active.background.name, language);
				button.hover.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.hover.background.name, language);
				GUI.color = (language == selectedVoiceLanguage ? Color.white : Color.grey);
				if (GUILayout.Button("",button)) {
					selectedVoiceLanguage = language;
				}
				GUI.color = Color.white;
				GUILayout.Space(20f);
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
	}
	
	private void DrawJoinedLanguageSelection (Rect screen) {
		GUIStyle button = new GUIStyle(Styles.get.languageButton);
		GUILayout.BeginHorizontal();
		joinedLanguageScroll = GUILayout.BeginScrollView(joinedLanguageScroll);
		GUILayout.BeginHorizontal();
		foreach (string language in LocalizationController.get.languages) {
			button.normal.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.normal.background.name, language);
			button.active.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.active.background.name, language);
			button.hover.background = LocalizationController.get.GetTexture2DByName(Styles.get.languageButton.hover.background.name, language);
			if (GUILayout.Button("", button)) {
				LocalizationController.get.ChangeLanguage(language,language);
				LevelLoader.get.Load(Application.loadedLevel+1);
				Tracker.LogEvent("LanguageSelect:Select_Language:_"+language.ToString());
				UnityEngine.Debug.Log("LanguageSelect:Select_Language:_"+language.ToString());
			}
			GUILayout.Space (20f);
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
		GUILayout.EndHorizontal();
	}
}
