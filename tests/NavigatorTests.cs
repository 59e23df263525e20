/*
 * Drives the Navigator, Navigator2 and Navigator3 ship scenes and checks the timer, score, damage
 * and which scene loads next. Ship and Controller find their scene objects on each use. PutShip
 * resets the ship's pose and physics, so a test can teleport it to a set spot and measure what
 * happens over a second. Tests send held keys and waits through Play.Do and then read the
 * controller's timer fields, the ship's hit points and the screen text. They also read the text
 * Play.Do returns after a click, which must contain the name of the scene that loads.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class NavigatorTests
{
	static NavigatorShip Ship { get { return GameObject.Find("Ship").GetComponent<NavigatorShip>(); } }
	static NavigatorController Controller { get { return GameObject.Find("NavigatorController").GetComponent<NavigatorController>(); } }

	static void PutShip(float x, float z)
	{
		Ship.transform.position = new Vector3(x, 0, z);
		Ship.transform.rotation = Quaternion.identity;
		// Zeroing both velocities keeps later motion from carrying over from before the teleport.
		Ship.rigidbody.velocity = Vector3.zero;
		Ship.rigidbody.angularVelocity = Vector3.zero;
	}

	[Fact]
	public void NavigatorSailedStraightPassesTheCheckpointWinsAndContinueAddsTheTimeBonus()
	{
		Play.Start("Navigator");
		Assert.Contains("Steer the ship through the checkpoints before the time runs out.", Play.Screen());
		Play.Do("click Start game", "wait 5");
		Assert.False(GameObject.Find("Raft").renderer.enabled);
		// By 5 s the checkpoint on the straight course has been passed, making the total 40.
		Assert.Equal(40, Controller.totalGameTime);
		Play.Do("wait 3");
		string screen = Play.Screen();
		Assert.Contains("You made it! Time bonus: 7", screen);
		Assert.Contains("Try again", screen);
		Assert.DoesNotContain("Arrow_Left", screen);
		Assert.Equal(32, Controller.timeLeft);
		// The text returned after Continue must name the Beach scene. The score then holds the
		// time bonus of 7.
		Assert.Contains(": Beach", Play.Do("click Continue", "frames 1"));
		Assert.Equal(7, Play.Var("Stat_Score"));
	}

	[Fact]
	public void Navigator2IntroWaitsForTheGuideAWaveHurtsAndTheWinPopupWaitsForItsGoodJob()
	{
		Play.Start("Navigator2");
		string screen = Play.Screen();
		Assert.Contains("Before we sail", screen);
		Assert.DoesNotContain("Start game", screen);
		// The guide's dialogue must be clicked through before Start game appears.
		Play.Do("click Were they?", "click Let us sail.", "frames 1");
		Assert.Contains("Start game", Play.Screen());
		// Veering left meets the first wave where the trail's west edge crosses its line.
		Play.Do("click Start game", "hold LeftArrow", "wait 1.5", "up LeftArrow", "wait 4");
		// The wave hit leaves the ship at 95 hit points.
		Assert.Equal(95, Ship.hitPoints);
		// The wave's push turned the ship's drift from west to east.
		Assert.True(Ship.rigidbody.velocity.x > 0);
		Play.Do("wait 4");
		screen = Play.Screen();
		Assert.Contains("Well steered!", screen);
		Assert.DoesNotContain("Continue", screen);
		// The win popup's Continue shows only after the guide's line is dismissed.
		Play.Do("click Thank you.", "frames 1");
		Assert.Contains("You made it!", Play.Screen());
		Assert.Contains(": Ship_BelowDeck", Play.Do("click Continue", "frames 1"));
	}

	[Fact]
	public void Navigator3WithForgedProvisionsRunsOutOfHalfTheTimeAndContinuesToTheFort()
	{
		Play.Start("Navigator3");
		InfoController.get.SetVariable("Provisions_forged");
		// With forged provisions the total is 20 s. Holding left keeps the ship from any
		// checkpoint.
		Play.Do("click Start game", "hold LeftArrow", "wait 19");
		Assert.Equal(20, Controller.totalGameTime);
		// At 19 s time has not run out; one second later it has.
		Assert.DoesNotContain("ran out", Play.Screen());
		Play.Do("wait 1");
		string screen = Play.Screen();
		Assert.Contains("You ran out of time.", screen);
		Assert.DoesNotContain("Well done, captain", screen);
		Play.Do("click Continue", "frames 1");
		Assert.Equal("Fort_Ext", Application.loadedLevelName);
		// Losing Navigator3 still continues to the fort, setting Stat_Quest to 45 with a score of
		// 0.
		Assert.Equal(45, InfoController.get.GetVariable<int>("Stat_Quest"));
		Assert.Equal(0, Play.Var("Stat_Score"));
	}

	[Fact]
	public void TimerCountsDownInMinutesAndSecondsAndTheCheckpointAddsItsTimeOnce()
	{
		Play.Start("Navigator");
		Play.Do("click Start game", "wait 4");
		// 4 s into a 30 s start, 26 s are left. The 55-of-64 clip width fits 26 of 30 seconds.
		Assert.Equal("00:26", Controller.GetTimeLeftString());
		Assert.Contains("tex=TimeBar [60,20 64x64] clipped to 55x64", Play.Screen());
		PutShip(0, 28);
		Play.Do("wait 1");
		// Passing the checkpoint raises the total from 30 to 40: 40 - 5 elapsed = 35, shown as
		// 00:35.
		Assert.Equal(40, Controller.totalGameTime);
		Assert.Equal("00:35", Controller.GetTimeLeftString());
		PutShip(0, 28);
		Play.Do("wait 1");
		// A second pass through the same checkpoint adds nothing.
		Assert.Equal(40, Controller.totalGameTime);
		Controller.AddTime(60);
		Play.Do("frames 1");
		// 35 - 1 + 60 = 94 s, shown in minutes and seconds as 01:34.
		Assert.Equal("01:34", Controller.GetTimeLeftString());
	}

	[Fact]
	public void DeadWaterSlowsAndTheTrailSpeedsTheShip()
	{
		Play.Start("Navigator");
		Play.Do("click Start game");
		float[] sailed = new float[3];
		// Each start is sailed for one second from rest, and the distance along z is compared with
		// the first. The first start gives the largest distance, and the others reach 0.77 and
		// 0.36 of it.
		Vector2[] starts = { new Vector2(0, 5), new Vector2(30, 0), new Vector2(-25, 30) };
		for(int i = 0; i < 3; i++)
		{
			PutShip(starts[i].x, starts[i].y);
			Play.Do("wait 1");
			sailed[i] = Ship.transform.position.z - starts[i].y;
		}
		Assert.Equal(0.77f, sailed[1] / sailed[0], 2);
		Assert.Equal(0.36f, sailed[2] / sailed[0], 2);
	}

	[Fact]
	public void CannonballsDamageTheShipDownToZeroAndEndTheGame()
	{
		Play.Start("Navigator3");
		Play.Do("click Start game", "wait 1");
		// Starts at 30 hit points; the two hits are expected to leave exactly 0.
		Ship.hitPoints = 30;
		GameObject prefab = GameObject.Find("PirateShip").GetComponent<PirateShip>().cannonBallObj;
		for(int shot = 0; shot < 2; shot++)
		{
			// Each ball spawns 6 units to the side of the ship and 2 ahead, turned to face it.
			GameObject ball = (GameObject)Object.Instantiate(prefab, Ship.transform.position + new Vector3(6, 0, 2), Quaternion.identity);
			ball.transform.LookAt(Ship.transform);
			ball.GetComponent<Cannonball>().SetVariables(800, 20, 20);
			Play.Do("wait 0.5");
			// Within 0.5 s the ball has hit and been removed.
			Assert.Null(GameObject.Find("Cannonball(Clone)"));
		}
		Assert.Equal(0, Ship.hitPoints);
		Play.Do("frames 2");
		string screen = Play.Screen();
		Assert.Contains("Your ship is too damaged to sail on.", screen);
		Assert.DoesNotContain("Well done, captain", screen);
		// Try again reloads Navigator3 and shows Start game again.
		Assert.Contains(": Navigator3", Play.Do("click Try again", "frames 1"));
		Assert.Contains("Start game", Play.Screen());
	}

	[Fact]
	public void Navigator3ShipCirclingNearTheChasingPirateIsSunkAndSailingStraightPastWins()
	{
		Play.Start("Navigator3");
		// Without steering, 8 s of sailing wins Navigator3.
		Play.Do("click Start game", "wait 8");
		Assert.Contains("Well done, captain", Play.Screen());
		Play.Start("Navigator3");
		// Turning right in two long stretches keeps the ship near the pursuer until it sinks.
		Play.Do("click Start game", "wait 1", "hold RightArrow", "wait 8", "up RightArrow", "wait 6", "hold RightArrow", "wait 6", "up RightArrow", "wait 4");
		Assert.Equal(0, Ship.hitPoints);
		Assert.Contains("Your ship is too damaged to sail on.", Play.Screen());
	}

	[Fact]
	public void PirateChasesShootsAndGivesUpThePatrolSailsItsRouteOnceTheGameStarts()
	{
		Play.Start("Navigator3");
		Transform pirate = GameObject.Find("PirateShipModel").transform;
		Transform patrol = GameObject.Find("PatrolPirateModel").transform;
		Play.Do("wait 1");
		// Before the game starts, the patrol is still at its start point after a second.
		Assert.Equal(new Vector3(-15, 0, 50), patrol.position);
		Play.Do("click Start game", "wait 3");
		Assert.Contains("Label \"IDLE\"", Play.Screen());
		List<string> states = new List<string>();
		bool fired = false;
		float patrolReach = 0;
		for(int i = 0; i < 300; i++)
		{
			Play.Do("frames 1");
			// The pirate's state is read from its drawn label each frame.
			string state = Regex.Match(Play.Screen(), "Label \"(IDLE|PURSUIT|SHOOTING)\"").Groups[1].Value;
			// Records only changes, so the list is the sequence of distinct states.
			if(states.Count == 0 || states[states.Count - 1] != state)
				states.Add(state);
			// Once it has fired, the ship is stopped out of its chase radius, so it gives up.
			if(!fired && GameObject.Find("Cannonball(Clone)") != null)
			{
				fired = true;
				PutShip(-60, 0);
				Ship.DeactivateShip();
			}
			patrolReach = Mathf.Max(patrolReach, patrol.position.z);
		}
		// The first four changes: idle, chase, shoot, then chase again.
		Assert.Equal(new[] { "IDLE", "PURSUIT", "SHOOTING", "PURSUIT" }, states.GetRange(0, 4).ToArray());
		Assert.Equal("IDLE", states[states.Count - 1]);
		Assert.True(fired);
		// Its last leg, aimed ahead of the ship, runs out first.
		Play.Do("wait 8");
		Vector3 gaveUpAt = pirate.position;
		Play.Do("wait 1");
		// One second later the pirate has not moved, so it has stopped.
		Assert.Equal(gaveUpAt, pirate.position);
		// Over the 300 frames the patrol sailed past z 64.
		Assert.True(patrolReach > 64);
	}
}
