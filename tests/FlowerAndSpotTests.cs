/*
 * Drives the Flower and SpotTheDifference minigame scenes with scripted input, then checks the
 * recorded screen text, scene objects and stored variables. Each test starts a scene with
 * Play.Start and sends clicks, mouse moves and waits through Play.Do. It then reads Play.Screen()
 * as text and matches patterns in it. Three helpers read state: the attempts count from the flower
 * stick image name, a block's material alpha, and the score box label. Every assertion checks
 * state after the commands before it, so the order and length of waits matter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class FlowerAndSpotTests
{
	/// <summary>The attempts left, as the flower stick image drawn for them (Flower_Stick0..4).</summary>
	static int AttemptsLeft()
	{
		// Takes the first digit after Flower_Stick in the screen dump. It returns -1 when no such
		// image is drawn, so comparing against 0..4 fails instead of throwing.
		Match m = Regex.Match(Play.Screen(), @"Flower_Stick(\d)");
		return m.Success ? int.Parse(m.Groups[1].Value) : -1;
	}

	static float Alpha(string block)
	{
		// Find returns null for a missing name, and this line then throws. The tests expect
		// exactly 0 (hidden) or 1 (fully shown) once a fade has finished.
		return GameObject.Find(block).renderer.material.color.a;
	}

	static string Score()
	{
		// Returns the digits of the first Box "<n>" label. If nothing matches it returns an empty
		// string, because a failed match's group value is empty.
		return Regex.Match(Play.Screen(), @"Box ""(\d+)""").Groups[1].Value;
	}

	[Fact]
	public void FlowerTracedToTheFinishWinsAndLoadsBarracoon()
	{
		Play.Start("Flower");
		Assert.Contains("Start game", Play.Screen());
		Play.Do("click Start game", "frames 1");
		Assert.Contains("Shake the flower.", Play.Screen());
		Play.Do("clickon FlowerBase", "frames 1");
		Assert.Contains("Trace the path.", Play.Screen());
		// Clicking the base removes that object, so Find returns null.
		Assert.Null(GameObject.Find("FlowerBase"));
		// Four mouse positions sweep left to right along screen y 270, and three frames let the
		// flower follow to the finish.
		Play.Do("mouse 300 270", "mouse 500 270", "mouse 700 270", "mouse 850 270", "frames 3");
		Assert.True(Vector3.Distance(new Vector3(8.5f, 2.7f, 1), GameObject.Find("Flower").transform.position) < 0.01f);
		Assert.Contains("Flower_Splash", Play.Screen());
		Play.Do("wait 1.5");
		string screen = Play.Screen();
		Assert.Contains("Well done!", screen);
		// The win popup shows no score line, only the message and its buttons.
		Assert.DoesNotContain("Score", screen);
		Assert.Contains("Try again", screen);
		Play.Do("click Continue", "frames 1");
		Assert.Equal("Barracoon", Application.loadedLevelName);
		Assert.Equal(27, InfoController.get.GetVariable<int>("Stat_Quest"));
		Assert.True(InfoController.get.IsVariableSet("Sister_flower"));
		Assert.True(InfoController.get.IsVariableSet("Flower_picked"));
	}

	[Fact]
	public void FlowerBorderCostsOneAttemptASecondObstacleOneDeadZoneAll()
	{
		Play.Start("Flower");
		Play.Do("click Start game", "wait 1", "clickon FlowerBase");
		// After start, one wait and the base click, four attempts remain.
		Assert.Equal(4, AttemptsLeft());
		// Moving to screen y 150 touches the border, which costs one attempt: 4 becomes 3.
		Play.Do("mouse 300 150", "frames 2");
		Assert.Equal(3, AttemptsLeft());
		Play.Do("frames 20");
		// Twenty more frames still show 3, so the border hit is counted only once.
		Assert.Equal(3, AttemptsLeft());
		Play.Do("wait 1");
		Assert.Equal(2, AttemptsLeft());
		Play.Do("mouse 300 270");
		int frames = 0;
		// Polls up to 600 frames until the count leaves 2, so the test does not rely on the exact
		// frame the next hit lands.
		while(AttemptsLeft() == 2 && frames++ < 600)
			Play.Do("frames 1");
		Assert.Equal(1, AttemptsLeft());
		// Moving to (620, 340) reaches the dead zone, which ends the game whatever attempts are
		// left.
		Play.Do("mouse 620 340", "frames 3");
		string screen = Play.Screen();
		Assert.Contains("The flower is lost.", screen);
		Assert.DoesNotContain("Score", screen);
		// The loss popup offers Try again but no Continue.
		Assert.DoesNotContain("Continue", screen);
		Play.Do("click Try again", "frames 1");
		Assert.Equal("Flower", Application.loadedLevelName);
		Assert.Contains("Shake the flower loose", Play.Screen());
	}

	[Fact]
	public void FlowerObstaclesComeFasterUntilTheFloor()
	{
		Play.Start("Flower");
		Play.Do("click Start game", "clickon FlowerBase");
		// Nothing may hit the flower, so the game goes on; each fling first shows its thrower.
		GameObject.Find("Flower").collider.enabled = false;
		HashSet<GameObject> seen = new HashSet<GameObject>();
		List<float> flings = new List<float>();
		while(flings.Count < 8 && Time.time < 30)
		{
			Play.Do("frames 1");
			// Each frame scans the children of Dummy. The HashSet counts each spawned child once,
			// and only Monkey or Crab textures record a time.
			foreach(Transform t in GameObject.Find("Dummy").transform)
				if(seen.Add(t.gameObject) && new[] { "Monkey", "Crab" }.Contains(t.renderer.material.mainTexture.name))
					flings.Add(Time.time);
		}
		// Gaps between consecutive records: after Skip(1), index i pairs element i+1 with
		// flings[i]. For example, times 2, 5.5 and 8.5 give gaps 3.5 and 3.
		float[] gaps = flings.Skip(1).Select((t, i) => t - flings[i]).ToArray();
		// Rounding to tenths absorbs frame timing. Intervals shrink by 0.5 s from 3.5 s down to
		// 1.5 s and then stay there.
		Assert.Equal(new[] { 3.5f, 3f, 2.5f, 2f, 1.5f, 1.5f, 1.5f }, gaps.Select(g => Mathf.Round(g * 10) / 10));
	}

	[Fact]
	public void SpotTheDifferenceAllFoundGivesTheScoreAndLoadsChiefsHut()
	{
		Play.Start("SpotTheDifference");
		Play.Do("click Start game", "frames 1");
		Assert.Contains("01:00", Play.Screen());
		// Clicks begin only after 3.1 s. The timer test shows 01:00 is still displayed at 3 s.
		Play.Do("wait 3.1");
		foreach(string block in new[] { "Hat_Left", "Bird_Right", "Boat_Left", "Tree_Right" })
			Play.Do("clickon " + block, "wait 0.6");
		// Right after the last find, the result text is not yet shown; it appears within the next
		// 2 s.
		Assert.DoesNotContain("You scored", Play.Screen());
		Play.Do("wait 2");
		// Four pairs give 400, and a single find elsewhere gives 100.
		Assert.Contains("You scored 400 points.", Play.Screen());
		// The tree hidden on the right picture fades in.
		Assert.Equal(1, Alpha("Tree_Right"));
		Play.Do("click Continue", "frames 1");
		Assert.Equal("ChiefsHut_Int", Application.loadedLevelName);
		Assert.Equal(400, InfoController.get.GetVariable<int>("Stat_Score"));
		Assert.True(InfoController.get.IsVariableSet("ach_nowandthen"));
	}

	[Fact]
	public void SpotTheDifferenceEachPairTypeFadesItsOwnWay()
	{
		Play.Start("SpotTheDifference");
		Play.Do("click Start game", "wait 3.1");
		// Before any click, Bird_Right and Boat_Left are fully transparent, though Boat_Left's
		// renderer is still enabled.
		Assert.Equal(0, Alpha("Bird_Right"));
		Assert.Equal(0, Alpha("Boat_Left"));
		Assert.True(GameObject.Find("Boat_Left").renderer.enabled);
		foreach(string block in new[] { "Hat_Right", "Bird_Left", "Boat_Left", "Tree_Left" })
			Play.Do("clickon " + block, "wait 0.6");
		Play.Do("wait 1.5");
		// Expected alpha after clicking one block of each pair: both hats and both birds end at 0,
		// both boats at 1, and the tree only on the left side at 1.
		Assert.Equal(new float[] { 0, 0, 0, 0, 1, 1, 1, 0 },
			new[] { "Hat_Left", "Hat_Right", "Bird_Left", "Bird_Right", "Boat_Left", "Boat_Right", "Tree_Left", "Tree_Right" }.Select(Alpha));
	}

	[Fact]
	public void SpotTheDifferenceScoreNeverGoesBelowZero()
	{
		Play.Start("SpotTheDifference");
		Play.Do("click Start game", "clickon Hat_Left", "wait 3.1");
		Assert.Equal("0", Score());
		// A click on empty space at (300, 400) while the score is 0 leaves it at 0.
		Play.Do("clickat 300 400", "wait 0.6");
		Assert.Equal("0", Score());
		Play.Do("clickon Hat_Left", "frames 5", "clickon Bird_Left");
		Assert.Equal("100", Score());
		Play.Do("wait 0.6", "clickon Hat_Right", "wait 0.6");
		// The Hat_Right click drops the score from 100 to 50.
		Assert.Equal("50", Score());
		Play.Do("clickat 300 400", "wait 0.6", "clickat 300 400");
		// Two misses starting from 50 end at 0, not below it.
		Assert.Equal("0", Score());
	}

	[Fact]
	public void SpotTheDifferenceTimerCountsDownAndEndsTheGame()
	{
		Play.Start("SpotTheDifference");
		Play.Do("click Start game", "wait 3");
		Assert.Contains("01:00", Play.Screen());
		// After 3 s plus 50.6 s the display reads 00:09.
		Play.Do("wait 50.6");
		Assert.Contains("00:09", Play.Screen());
		Play.Do("wait 9.5");
		string screen = Play.Screen();
		// After another 9.5 s no 00:0x time is drawn. The result popup follows 2 s later with 0
		// points.
		Assert.DoesNotContain("00:0", screen);
		Assert.DoesNotContain("You scored", screen);
		Play.Do("wait 2");
		Assert.Contains("You scored 0 points.", Play.Screen());
	}
}
