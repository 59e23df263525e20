/*
 * Plays the start-up and menu levels through Play commands and checks the printed "Loaded level"
 * lines, the screen dumps, and global state such as preferences, audio volume, quality and game
 * variables. Each test begins with Play.Start, which clears preferences and sets English before
 * loading. Static settings that outlive a level are restored in finally blocks. Timings in the
 * "wait" commands follow the pacing of each level, so the order of commands within a test matters.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The start-up and menu levels played through the example, and the rules they rest on.</summary>
public class StartupTests
{
	[Fact]
	public void LanguageSelectOffersEveryTextLanguageAndOnlyVoicedOnesAndContinueSwitchesTheTable()
	{
		Play.Start("LanguageSelect");
		string screen = Play.Do("frames 1", "screen");
		// English is counted twice, once per language row, and Dutch once, since only English is
		// offered as a voice language; the Dutch button starts at half tint.
		Assert.Equal(2, Play.Count(screen, "bg=English/LanguageButton"));
		Assert.Equal(1, Play.Count(screen, "bg=Dutch/LanguageButton"));
		Assert.Contains("Dutch/LanguageButton [522,164 64x64] tint=0.5,0.5,0.5", screen);

		// Choosing Dutch and continuing loads Splash, stores Dutch as the text language and leaves
		// the voice language English.
		string output = Play.Do("click Dutch/LanguageButton", "click ContinueButton", "frames 1");
		Assert.Contains("Loaded level 1: Splash", output);
		Assert.Equal("Dutch", LocalizationController.currentLanguage);
		Assert.Equal("Dutch", PlayerPrefs.GetString("Localization_TextLanguage"));
		Assert.Equal("English", PlayerPrefs.GetString("Localization_VoiceLanguage"));
		// The Credits entry now comes from the Dutch table, which proves the switch took effect.
		Assert.Equal("Makers", Local.STR["Credits"]);
	}

	[Fact]
	public void PresetLanguageGoesOnAtOnce()
	{
		Play.Start("LanguageSelect");
		// A preset selector added after start skips the buttons: one frame later Splash loads and
		// Dutch texts apply.
		SelectLanguage preset = new GameObject("Preset").AddComponent<SelectLanguage>();
		preset.usePreset = true;
		preset.presetLanguage = "Dutch";
		Assert.Contains("Loaded level 1: Splash", Play.Do("frames 1"));
		Assert.Equal("Makers", Local.STR["Credits"]);
	}

	[Fact]
	public void FromLevelZeroEachStartUpLevelLoadsTheNextByIndex()
	{
		// A null level starts from level zero, and each input below advances exactly one level.
		string output = Play.Start(null);
		// The inputs are Continue on the language screen, a click at the centre of the 960x540
		// splash, and Space on the intro.
		output += Play.Do("click ContinueButton", "frames 2", "clickat 480 270", "frames 2", "key Space", "frames 2");
		string[] loads = Regex.Matches(output, @"Loaded level \d+: \w+").Select(m => m.Value).ToArray();
		Assert.Equal(new[] { "Loaded level 0: LanguageSelect", "Loaded level 1: Splash", "Loaded level 2: Intro", "Loaded level 3: Menu" }, loads);
	}

	[Fact]
	public void SplashPlaysItsMovieAndGoesOnOnceWhenItEndsOrIsSkipped()
	{
		Play.Start("Splash");
		// At 3.5 s the movie fills the screen. One second later it has ended, and Intro loads
		// exactly once even over five more frames.
		Assert.Contains("DrawTexture tex=SplashMovie [0,0 960x540]", Play.Do("wait 3.5", "screen"));
		Assert.Equal(1, Play.Count(Play.Do("wait 1", "frames 5"), "Loaded level 2: Intro"));

		Play.Start("Splash");
		Assert.True(AudioController.get.IsPlaying("_intro"));
		// Escape skips early, also loads Intro only once, and stops the "_intro" audio that was
		// playing.
		Assert.Equal(1, Play.Count(Play.Do("wait 1", "key Escape", "frames 5"), "Loaded level 2: Intro"));
		Assert.False(AudioController.get.IsPlaying("_intro"));
	}

	[Fact]
	public void IntroPlaysItsTracksActionByActionThenLoadsTheNextLevel()
	{
		Play.Start("Intro");
		// The intro starts on black, drawn as the white texture tinted 0,0,0.
		Assert.Contains("tex=white [0,0 960x540] tint=0,0,0", Play.Screen());
		Assert.Contains("DrawTexture tex=IntroLogo [0,0 960x540]", Play.Do("wait 2", "screen"));
		Assert.Equal("IntroMusic", CameraController.get.audio.clip.name);
		Assert.True(CameraController.get.audio.isPlaying);
		Assert.Equal(1f, AudioListener.volume);
		// At 3.5 s the title shows at 256x256, centred: (960−256)/2 = 352 and (540−256)/2 = 142.
		Assert.Contains("DrawTexture tex=IntroTitle [352,142 256x256]", Play.Do("wait 1.5", "screen"));
		string video = Play.Do("wait 1", "screen");
		Assert.DoesNotContain("tex=Intro", video);
		// After the images end, no load happens for 2.8 s. A fade at alpha 1 is on screen, and one
		// second later Menu loads.
		Assert.DoesNotContain("Loaded level", Play.Do("wait 2.8"));
		Assert.Contains("alpha=1", Play.Screen());
		Assert.Contains("Loaded level 3: Menu", Play.Do("wait 1"));
	}

	[Fact]
	public void EscapeSpaceOrAClickSkipsTheIntroAndClearsItsEffects()
	{
		// Each skip input gets a fresh intro. The cursor is hidden while it plays, and a skip must
		// restore the cursor and full volume and leave the menu without a fade.
		foreach(string skip in new[] { "key Escape", "key Space", "clickat 480 270" })
		{
			Play.Start("Intro");
			Assert.False(Screen.showCursor);
			string output = Play.Do("wait 0.5", skip, "frames 1");
			Assert.Equal(1, Play.Count(output, "Loaded level 3: Menu"));
			Assert.True(Screen.showCursor);
			Assert.Equal(1f, AudioListener.volume);
			string menu = Play.Screen();
			Assert.Contains("Button \"START\"", menu);
			Assert.DoesNotContain("alpha=", menu);
		}
	}

	[Fact]
	public void HighPriorityTracksSortFirst()
	{
		Play.Start("TestLoad");
		IntroTrack[] tracks = new[] { IntroTrack.Priority.NORMAL, IntroTrack.Priority.HIGH, IntroTrack.Priority.NORMAL, IntroTrack.Priority.HIGH }
			.Select((p, i) => { IntroTrack t = new GameObject("T" + i).AddComponent<IntroTrack>(); t.priority = p; return t; }).ToArray();
		// Array.Sort uses the tracks' IComparable, which puts HIGH before NORMAL and ranks equal
		// priorities as 0.
		Array.Sort(tracks);
		Assert.Equal(new[] { IntroTrack.Priority.HIGH, IntroTrack.Priority.HIGH, IntroTrack.Priority.NORMAL, IntroTrack.Priority.NORMAL }, tracks.Select(t => t.priority));
		Assert.Equal(0, ((IComparable)tracks[2]).CompareTo(tracks[3]));
	}

	[Fact]
	public void MenuStartSpawnsTheMissionAndLoadsItsStartScene()
	{
		Play.Start("Menu");
		string screen = Play.Screen();
		foreach(string button in new[] { "\"START\"", "\"OPTIONS\"", "\"CREDITS\"", "\"EXIT\"" })
			Assert.Contains("Button " + button, screen);
		// With freshly cleared preferences, the LOAD line of the screen dump ends in "disabled".
		Assert.EndsWith("disabled", screen.Split('\n').Single(l => l.Contains("\"LOAD\"")));
		Play.Do("click START", "frames 1");
		// START sets the SlaveTrade mission as current and loads the start scene named in its
		// template.
		Assert.Equal(MissionController.get.GetMissionTemplate("SlaveTrade").startScene, Application.loadedLevelName);
		Assert.Equal("SlaveTrade", MissionController.get.currentMission.name);
	}

	[Fact]
	public void MenuLoadListsTheSavesAndLoadsTheChosenOneAfterYes()
	{
		Play.Start("Credits");
		// The flag is saved in slot 1 while Credits is loaded, then cleared, so its return after
		// loading proves the save restored variables.
		InfoController.get.SetVariable("Saved_Flag");
		SaveController.get.Save("Slot1");
		Play.Do("load Menu", "frames 1", "click LOAD", "frames 1");
		Assert.Contains("Button \"Name: Slot1\\nTime: ", Play.Screen());
		InfoController.get.ClearVariable("Saved_Flag");
		// Picking a save only asks for confirmation; nothing loads until Yes, which brings back
		// the saved Credits level.
		Assert.DoesNotContain("Loaded level", Play.Do("click Name: Slot1", "frames 1"));
		Assert.Contains("Load this game?", Play.Screen());
		Assert.Contains("Loaded level 4: Credits", Play.Do("click Yes", "frames 1"));
		Assert.True(InfoController.get.IsVariableSet("Saved_Flag"));
	}

	[Fact]
	public void MenuOptionsShowTheSlidersAndApplyChanges()
	{
		Play.Start("Menu");
		try
		{
			string screen = Play.Do("click OPTIONS", "frames 2", "screen");
			Assert.Contains("Slider 1 (0..1) [32,46 408x12]", screen);
			Assert.Contains("Slider 3 (0..5) [32,144 408x12]", screen);
			// A press at a fifth of the quality slider gives level 1; one at 40 % of the sound slider, that volume.
			Play.Do("clickat 114 150", "frames 1", "clickat 196 52", "frames 1");
			Assert.Equal(0.4f, AudioListener.volume, 2);
			Assert.Equal(1, QualitySettings.GetQualityLevel());
			Assert.Equal(1, PlayerPrefs.GetInt("Options_QualityLevel"));
			Assert.Contains("Application quit", Play.Do("click Close", "click EXIT"));
		}
		finally
		{
			// Volume and quality are global and outlive the level, so they are put back even when
			// an assertion fails.
			AudioController.get.masterVolume = 1;
			Options.shadow.qualityLevel = 3;
			Options.Apply(Options.shadow);
		}
	}

	[Fact]
	public void CreditsScrollUpAndEscapeReturnsToTheLevelBefore()
	{
		Play.Start("Menu");
		Assert.Contains("Loaded level 4: Credits", Play.Do("click CREDITS", "frames 1"));
		// The closing line is not shown after 1 s but is shown after 10 s; Escape then returns to
		// Menu, the level before Credits.
		Assert.DoesNotContain("Thank you for playing!", Play.Do("wait 1", "screen"));
		Assert.Contains("Label \"Thank you for playing!\"", Play.Do("wait 9", "screen"));
		Assert.Contains("Loaded level 3: Menu", Play.Do("key Escape", "frames 1"));
	}

	[Fact]
	public void EndSceneShowsScoreMedalAwardsAndEndingAndQuitGoesToTheMenu()
	{
		Play.Start("Menu");
		// These variables are set before EndScene loads, so the scene reads a score of 60, ending
		// 2 and the goggles item.
		InfoController.get.SetVariable("Stat_Score", 60);
		InfoController.get.SetVariable("_Ending", 2);
		InfoController.get.SetVariable("Inventory_Goggles");
		string output = Play.Do("load EndScene", "frames 1");
		Assert.Contains("WebLogger Score=60", output);
		Assert.Contains("WebLogger MedalRank=Gold medal", output);
		string screen = Play.Screen();
		Assert.Contains("Label \"60/100\"", screen);
		Assert.Contains("tex=Medal_Gold_Small", screen);
		// Only items whose variable is set earn an award texture; the human-rights award stays
		// hidden.
		Assert.Contains("tex=Award_Goggles", screen);
		Assert.DoesNotContain("tex=Award_Humanrights", screen);
		Assert.Contains("tex=Ending2", screen);
		// Quit asks first; Yes returns to Menu and resets the score to 0.
		Assert.DoesNotContain("Loaded level", Play.Do("click Quit", "frames 1"));
		Assert.Contains("Return to the main menu?", Play.Screen());
		Assert.Contains("Loaded level 3: Menu", Play.Do("click Yes", "frames 1"));
		Assert.Equal(0, GameInfo.get.score);
	}

	[Fact]
	public void CrossPromoOpensItsLinkOrClosesAndNeverShowsTwice()
	{
		try
		{
			// The flag is cleared before each of the first two starts so the promo shows. The
			// third start leaves it as the promo set it, so Menu loads at once.
			CrossPromoController.forceNoShowPromo = false;
			Play.Start("CrossPromo");
			Assert.Equal("PromoPuzzle", GameObject.Find("CrossPromoPlane").renderer.material.mainTexture.name);
			string output = Play.Do("clickon CrossPromoPlane", "wait 0.5");
			Assert.Contains("OpenURL: https://example.com/puzzle", output);
			Assert.Contains("Loaded level 3: Menu", output);

			CrossPromoController.forceNoShowPromo = false;
			Play.Start("CrossPromo");
			output = Play.Do("clickon CrossPromotionClose", "wait 0.5");
			Assert.DoesNotContain("OpenURL", output);
			Assert.Contains("Loaded level 3: Menu", output);

			Assert.Contains("Loaded level 3: Menu", Play.Start("CrossPromo") + Play.Do("frames 1"));
		}
		finally
		{
			CrossPromoController.forceNoShowPromo = false;
		}
	}

	[Fact]
	public void TestLoadLoadsDocksFourWaysAndTheAdditiveOneShowsItsOperation()
	{
		// Each load button gets a fresh TestLoad level; all four end in Docks, but only the
		// additive load keeps the TestLoad object alive.
		foreach(string button in new[] { "Load (Async)", "Load (Async + Additive)", "Load (Loader)", "Load (Application)" })
		{
			Play.Start("TestLoad");
			Play.Do("click " + button, "frames 1");
			Assert.Equal("Docks", Application.loadedLevelName);
			bool additive = button.Contains("Additive");
			Assert.Equal(additive, GameObject.Find("TestLoad") != null);
			// The additive load keeps TestLoad's labels, which report the finished operation:
			// done, progress 1, priority 0.
			if(additive)
				Assert.Contains("Label \"Async.isDone True\" [0,88 960x22]\nLabel \"Async.progress 1\" [0,110 960x22]\nLabel \"Async.priority 0\"", Play.Screen());
		}
	}
}
