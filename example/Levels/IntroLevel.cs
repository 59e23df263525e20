using UnityEngine;

/// <summary>
/// The intro: a HIGH priority track for the pictures (fade in, logo, title, video, fade out) and a
/// NORMAL one for the sound, each built as the timeline editor does, with its state "s_Intro".
/// </summary>
[LevelBuilder("Intro")]
public static class IntroLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		IntroPlayer player = Make.Object<IntroPlayer>("IntroPlayer", Vector3.zero);

		IntroTrack sound = Track("Sound", IntroTrack.Priority.NORMAL, player.transform);
		Action<FadeVolumeIntroAction>(sound, 1).fading = FadeType.FADE_IN;
		PlayAudioIntroAction music = Action<PlayAudioIntroAction>(sound, 5);
		music.audioClip = Make.Clip("IntroMusic", 5);
		Action<WaitIntroAction>(sound, 1);

		IntroTrack pictures = Track("Pictures", IntroTrack.Priority.HIGH, player.transform);
		Fade(pictures, FadeType.FADE_OUT, 0);
		Fade(pictures, FadeType.FADE_IN, 1);
		ShowImageIntroAction logo = Action<ShowImageIntroAction>(pictures, 2);
		logo.image = Make.Texture("IntroLogo");
		logo.fullscreen = true;
		Action<PlayVideoIntroAction>(pictures, 2);
		Fade(pictures, FadeType.FADE_OUT, 1);
		// The title goes in after the logo, as the editor inserts an action after the selected one.
		ShowImageIntroAction title = pictures.gameObject.AddComponent<ShowImageIntroAction>();
		title.duration = 1;
		title.image = Make.Texture("IntroTitle");
		title.scale = 4;
		pictures.GetState("s_Intro").AddAction(title, logo);
	}

	static IntroTrack Track(string name, IntroTrack.Priority priority, Transform parent)
	{
		IntroTrack track = Make.Object<IntroTrack>(name, Vector3.zero, parent);
		track.priority = priority;
		track.AddState("s_Intro");
		return track;
	}

	static T Action<T>(IntroTrack track, float duration) where T : IntroAction
	{
		T action = track.gameObject.AddComponent<T>();
		action.duration = duration;
		track.GetState("s_Intro").AddAction(action, null);
		return action;
	}

	static void Fade(IntroTrack track, FadeType fading, float duration)
	{
		Action<FadeScreenIntroAction>(track, duration).fading = fading;
	}
}
