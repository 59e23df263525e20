/*
 * Sets up the language choice scene: a main orthographic camera and a SelectLanguage object. The
 * object gets placeholder-textured styles for its text, voice and continue controls, and has Dutch
 * listed without voice.
 */
using System.Collections.Generic;
using UnityEngine;

[LevelBuilder("LanguageSelect")]
public static class LanguageSelectLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		SelectLanguage select = Make.Object<SelectLanguage>("SelectLanguage", Vector3.zero);
		select.textLanguageStyle = Make.Style("TextLanguage");
		select.voiceLanguageStyle = Make.Style("VoiceLanguage");
		select.continueButtonStyle = Make.Style("ContinueButton");
		select.languagesWithoutVoice = new List<string> { "Dutch" };
	}
}
