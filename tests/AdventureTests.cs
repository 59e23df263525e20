/*
 * Drives the adventure scenes through Play's scripted steps, given as strings such as "clickon",
 * "click", "clickat x y", "key", "hold", "frames n", "wait s", "load" and "type". It then checks
 * the text Play hands back: GUI dumps from "screen" steps and Play.Screen, and logged lines such
 * as level loads and analytics design events. Game state is also read through the controllers' get
 * singletons, Play.Var and GameObject.Find. Each test starts a scene with Play.Start and builds
 * its state from there. Extra frames and waits are needed because popups, answers and loads show
 * only on a later frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dialogue;
using UnityEngine;
using Xunit;

/// <summary>The adventure levels (Docks and the scenes built like it): HUD, menu, saving, talks, goggles, mission.</summary>
public class AdventureTests
{
	/// <summary>The ground point under a screen point given as `clickat` takes it.</summary>
	static Vector3 Ground(float x, float y)
	{
		// clickat counts y from the top, but ScreenPointToRay counts it from the bottom, so y is
		// flipped against Screen.height.
		Ray ray = Camera.main.ScreenPointToRay(new Vector3(x, Screen.height - y, 0));
		// Moves along the ray to the plane y = 0: with origin.y 10 and direction.y -0.5 the factor
		// is 20. A ray parallel to the ground has no such point.
		return ray.origin + ray.direction * (-ray.origin.y / ray.direction.y);
	}

	/// <summary>Picks up the goggles, closes their popup and the guide's answer to it.</summary>
	static void TakeGoggles()
	{
		// OK closes the item popup, and the next frame brings the guide's answer. That answer's
		// reply is then clicked, and the wait lets the talk close.
		Play.Do("clickon Goggles", "click OK", "frames 1", "click I will try them.", "wait 1");
	}

	/// <summary>
	/// Checks the HUD bars, the score button, the quest label, the talk icons, the exit hints shown
	/// while Space is held, and the Escape menu with its pause.
	/// </summary>
	[Fact]
	public void Hud_ShowsBarsQuestIconsHintsAndEscape()
	{
		Play.Start("Docks");
		string screen = Play.Screen();
		Assert.Contains("DrawTexture tex=HealthBar [13,80 27x120] tint=0,1,0", screen);
		Assert.Contains("Button \"0\" [0,0 93x71]", screen);
		Assert.Contains("Label \"Find the guide\"", screen);
		Assert.Contains("Button tip=\"Open the inventory\" bg=Inventory_Empty_Closed", screen);
		// The talk icon stands over the mouse and the sailor, never over the stranger.
		Assert.Equal(2, Play.Count(screen, "tex=Icon_Talk"));

		// Holding Space shows the exit hints, web and plain, but not the rift's hint. Releasing it
		// and drawing one frame clears them.
		string hints = Play.Do("hold Space", "screen");
		Assert.Contains("tex=Cursor_Exit_Web", hints);
		Assert.Contains("tex=Cursor_Exit [", hints);
		Assert.DoesNotContain("Cursor_Rift", hints);
		Assert.DoesNotContain("Cursor_Exit", Play.Do("up Space", "frames 1", "screen"));

		// Escape opens the menu on the Options tab and pauses by setting timeScale to 0. A second
		// Escape closes it and sets 1 back.
		string menu = Play.Do("key Escape", "frames 1", "screen");
		Assert.Contains("Button \"Options\" bg=Tab_Selected", menu);
		Assert.Equal(0f, Time.timeScale);
		Assert.DoesNotContain("Tab_Selected", Play.Do("key Escape", "screen"));
		Assert.Equal(1f, Time.timeScale);

		// Below deck the scene's escape signal is "_endDemo".
		Play.Do("load Ship_BelowDeck", "frames 1");
		Assert.Contains("This is the end of the demo.", Play.Do("key Escape", "frames 1", "screen"));
	}

	[Fact]
	public void Inventory_NewItemPopsUpOnce_UsesShown_ItemsUsedTogether()
	{
		Play.Start("Docks");
		string popup = Play.Do("clickon Goggles", "frames 2", "screen");
		// The mission hears the new "Inventory_" variable and plays the pickup sound.
		Assert.True(AudioController.get.IsPlaying("Item_in_inventory_Item_picked_up"));
		Assert.Contains("Goggles that show what does not belong in this time.", popup);
		Assert.Contains("DrawTexture tex=Goggles", popup);
		// OK sends "s_Inventory_Goggles", which the guide's conversation answers.
		Assert.Contains("Click them twice in your inventory", Play.Do("click OK", "frames 1", "screen"));
		Play.Do("click I will try them.", "wait 1");
		Assert.DoesNotContain("Window", Play.Screen());
		Assert.True(InfoController.get.IsVariableSet("Inventory_Goggles_Popup"));

		Play.Do("clickon Notice", "click OK", "frames 1", "click OK", "frames 1");
		string open = Play.Do("click Open the inventory", "frames 1", "screen");
		Assert.Contains("Button tip=\"Goggles\" img=Goggles", open);
		Assert.Contains("Button tip=\"Plan of the Brooks\" img=PlanBrooks", open);
		Assert.Contains("bg=Inventory_Open [", open);
		// The uses counter is drawn after the goggles' image; it starts at 3, as the mission test
		// reads from _AnachronisticUses.
		int uses = open.IndexOf("Label \"3\"");
		Assert.True(uses > open.IndexOf("img=Goggles"));

		// Selecting the plan and then clicking the goggles uses the two together, and the
		// selection is cleared afterwards.
		string used = Play.Do("click PlanBrooks", "click Goggles", "frames 1", "screen");
		Assert.Contains("The goggles find nothing strange on the plan.", used);
		Assert.Null(InventoryController.get.selectedItem);
	}

	/// <summary>
	/// Covers the score page, the achievement arrows, naming a save and refusing a duplicate name,
	/// loading that save back, and quitting to the menu.
	/// </summary>
	[Fact]
	public void IngameMenu_ScoreAchievementsSaveLoadAndQuit()
	{
		Play.Start("Docks");
		TakeGoggles();
		// The save is made halfway through a walk that the menu pauses.
		Play.Do("clickat 300 400", "wait 0.5");
		// After the goggles the score is 10, so the score button is labelled "10". Being below the
		// 25 of the next medal, 10 gives medal index 0, bronze.
		string score = Play.Do("click 10", "frames 1", "screen");
		Vector3 halfway = Player.get.position;
		Assert.Contains("DrawTexture tex=Medal_Bronze_Large", score);
		Assert.Contains("Box \"10/100\"", score);
		Assert.Contains("Label \"Bronze medal\"", score);
		Assert.Contains("Label \"Deckhand\"", score);
		Assert.Contains("Put the goggles on", score);
		Assert.Equal(0f, Time.timeScale);

		Assert.Contains("Label \"Welcome to the docks\"", Play.Do("click Achievements", "frames 1", "screen"));
		// The arrows skip the locked guide achievement.
		string next = Play.Do("click Arrow_Right", "frames 1", "screen");
		Assert.Contains("Label \"Through time\"", next);
		Assert.Contains("tex=Achievement_Guide_Shadow", next);
		Assert.Contains("Label \"Welcome to the docks\"", Play.Do("click Arrow_Left", "frames 1", "screen"));

		string options = Play.Do("click Options", "frames 1", "screen");
		Assert.Contains("Slider 1 (0..1)", options);
		Assert.Contains("Please type a name for the save.", Play.Do("click Save", "click New save", "frames 1", "screen"));
		// OK closes the name prompt, the name is typed, and New save is pressed again. Two frames
		// pass before the save exists.
		Play.Do("click OK", "type Quay", "frames 1", "click New save", "frames 2");
		Assert.True(SaveController.get.DoesExist("Quay"));
		Assert.Contains("Button \"Name: Quay\\nTime: ", Play.Screen());
		// The typed name is still Quay, so a second New save hits the existing save.
		Assert.Contains("A save with this name exists.", Play.Do("click New save", "frames 1", "screen"));
		Play.Do("click No", "click Button_Close", "frames 1");
		Assert.Equal(1f, Time.timeScale);

		// The plan is picked up after the save was made, so loading that save must clear
		// Inventory_PlanBrooks again.
		Play.Do("clickon Notice", "click OK", "frames 1", "click OK", "key Escape", "click Load", "click Name: Quay");
		Assert.True(InfoController.get.IsVariableSet("Inventory_PlanBrooks"));
		Assert.Contains("Loaded level 8: Docks", Play.Do("click Yes", "frames 2"));
		Assert.False(InfoController.get.IsVariableSet("Inventory_PlanBrooks"));
		Assert.True(InfoController.get.IsVariableSet("Inventory_Goggles"));
		Assert.Null(GameObject.Find("Goggles"));
		// The player stands where the save was made and walks on to the spot clicked.
		Assert.True(Vector3.Distance(halfway, Player.get.position) < 0.25f);
		Play.Do("wait 4");
		// The walk interrupted by the save goes on after the load and ends on the spot first
		// clicked.
		Assert.True(Vector3.Distance(Ground(300, 400), Player.get.position) < 0.01f);

		Assert.Contains("Quit to the main menu?", Play.Do("key Escape", "click Quit", "frames 1", "screen"));
		Assert.Contains("Loaded level 3: Menu", Play.Do("click Yes", "frames 1"));
		Assert.Null(MissionController.get.currentMission);
	}

	/// <summary>
	/// The crates fill x 1..4 and z 3..5, which the check tests with a 0.01 margin. The target at
	/// (3,0,8) lies beyond them. WorldToScreenPoint counts y from the bottom, so it is flipped for
	/// clickat. 150 frames of 1/30 s give the walk 5 s.
	/// </summary>
	[Fact]
	public void WalkingGoesAroundTheCratesToAPointBehindThem()
	{
		Play.Start("Docks");
		Vector3 behind = new Vector3(3, 0, 8);
		Vector3 point = Camera.main.WorldToScreenPoint(behind);
		Play.Do("clickat " + Mathf.RoundToInt(point.x) + " " + Mathf.RoundToInt(Screen.height - point.y));
		for(int i = 0; i < 150; i++)
		{
			Play.Do("frames 1");
			Vector3 p = Player.get.position;
			Assert.False(p.x > 1.01f && p.x < 3.99f && p.z > 3.01f && p.z < 4.99f, "walked through the crates at " + p);
		}
		Assert.True(Vector3.Distance(behind, Player.get.position) < 0.2f);
	}

	[Fact]
	public void Walking_AndConversations()
	{
		Play.Start("Docks");
		Vector3 ground = Ground(300, 400);
		Play.Do("clickat 300 400", "wait 4");
		Assert.True(Vector3.Distance(ground, Player.get.position) < 0.01f);
		// The player is still within 0.01 of the first spot a second later, so this click near the
		// top edge starts no walk.
		Play.Do("clickat 480 20", "wait 1");
		Assert.True(Vector3.Distance(ground, Player.get.position) < 0.01f);

		string card = Play.Do("clickon Mouse_Docks", "frames 1", "screen");
		Assert.Contains("Label \"Hello! I am the mouse of the docks.", card);
		Assert.Contains("Button \"What is this place?\"", card);
		Assert.Contains("Label \"Mouse\"", card);
		Assert.Contains("Stay close and click", Play.Do("click Can you help me find my way?", "frames 1", "screen"));
		Assert.True(InfoController.get.IsVariableSet("Guide_Helping"));
		// Accepting the guide's help moves the quest counter to 1 and adds 10 to the score.
		Assert.Equal(1f, Play.Var("Stat_Quest"));
		Assert.Equal(10f, Play.Var("Stat_Score"));
		Assert.Contains("Button \"[Close]\"", Play.Do("click Thank you.", "frames 1", "screen"));
		Play.Do("click [Close]", "wait 1");
		Assert.False(ConversationAgent.isAnyTalking);
		Assert.Equal(2, Play.Count(Play.Screen(), "tex=Icon_Talk"));

		// Without the goggles the stranger says nothing.
		Play.Do("clickon Stranger", "frames 1");
		Assert.False(ConversationAgent.isAnyTalking);
		Assert.DoesNotContain("You can see me?", Play.Screen());

		// Loaded from the test screen, the docks run with no mission; a click still walks.
		Play.Start("TestLoad");
		Play.Do("click Load (Loader)", "frames 2");
		// The walk must log no exception even without a current mission.
		Assert.DoesNotContain("Exception", Play.Do("clickat 300 400", "wait 4"));
		Assert.True(Vector3.Distance(ground, Player.get.position) < 0.01f);
	}

	[Fact]
	public void InterestPointAndGoggles()
	{
		Play.Start("Docks");
		Assert.Null(GameObject.Find("Poster"));
		Assert.Null(GameObject.Find("Humanrights"));
		string preview = Play.Do("clickon Notice", "frames 1", "screen");
		Assert.Contains("A notice: the Brooks sails", preview);
		Assert.Contains("tex=Notice_Preview", preview);
		Assert.False(InfoController.get.IsVariableSet("Inventory_PlanBrooks"));
		// The first OK closes the preview and the second closes the item popup; only then is the
		// plan in the inventory.
		Play.Do("click OK", "frames 1", "click OK");
		Assert.True(InfoController.get.IsVariableSet("Inventory_PlanBrooks"));
		Assert.Equal(10f, Play.Var("Stat_Score"));

		TakeGoggles();
		Assert.True(InfoController.get.IsVariableSet("Inventory_Goggles"));
		Assert.Null(GameObject.Find("Goggles"));
		// Anachronistic things are there in a scene entered with the goggles.
		Play.Do("load Fort_Ext", "frames 1");
		Assert.NotNull(GameObject.Find("Poster"));
		Assert.DoesNotContain("A poster from a later time", Play.Do("clickon Poster", "frames 1", "screen"));

		Color background = Camera.main.backgroundColor;
		// Two clicks on the goggles put them on, using one of the three uses. The stencil then
		// covers the whole 960x540 screen in green, and the camera background takes the glow tint.
		string on = Play.Do("click Open the inventory", "click Goggles", "click Goggles", "wait 1", "screen");
		Assert.Equal(2f, Play.Var("_AnachronisticUses"));
		Assert.True(InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled"));
		Assert.Contains("DrawTexture tex=Goggles_Stencil [0,0 960x540] tint=0,1,0", on);
		Assert.Equal(GameInfo.get.anachronisticGlowTint, Camera.main.backgroundColor);

		// The poster's text appears only while the goggles are on, unlike the click made earlier
		// in this scene.
		Assert.Contains("A poster from a later time", Play.Do("clickon Poster", "frames 1", "screen"));
		Play.Do("click OK", "clickon Humanrights", "click OK", "frames 1");
		Assert.True(InfoController.get.IsVariableSet("Inventory_Humanrights"));
		Assert.Contains("You can see me?", Play.Do("clickon Stranger", "frames 1", "screen"));
		Play.Do("click Goodbye.", "wait 1");
		Assert.Contains("This rift leads to my time.", Play.Do("clickon Rift", "frames 1", "screen"));
		Play.Do("click [Close]");

		// Ten seconds later the goggles are off again: the variable is cleared, the background
		// comes back, the stencil is gone, and the rift and the stranger no longer answer.
		Play.Do("wait 10");
		Assert.False(InfoController.get.IsVariableSet("_AnachronisticGogglesEnabled"));
		Assert.Equal(background, Camera.main.backgroundColor);
		Assert.DoesNotContain("Goggles_Stencil", Play.Screen());
		Play.Do("clickon Rift", "clickon Stranger", "frames 1");
		Assert.False(ConversationAgent.isAnyTalking);
	}

	[Fact]
	public void Mission_SpawnQuestTrackingAndEndDemo()
	{
		// The text from Start carries the analytics event that starts the first quest.
		string start = Play.Start("Docks");
		Assert.Equal("SlaveTrade", MissionController.get.currentMission.name);
		Assert.Equal(100f, Play.Var("Stat_Health"));
		Assert.Equal(3f, Play.Var("_AnachronisticUses"));
		Assert.Contains("GA design event: Docks:Find_the_guide:start", start);

		string quest = Play.Do("clickon Mouse_Docks", "click Can you help me find my way?", "frames 1");
		Assert.Contains("GA design event: Docks:Find_the_guide:end value=", quest);
		Assert.Contains("GA design event: Docks:Find_the_goggles:start", quest);
		Assert.Contains("Label \"Find the goggles\"", Play.Screen());
		Play.Do("click Thank you.", "click [Close]", "wait 1");

		string end = Play.Do("clickon Gangway", "frames 1", "screen");
		Assert.Contains("This is the end of the demo. Thank you for playing!", end);
		Assert.Contains("Button \"Visit the website\"", end);
		Assert.Contains("Loaded level 3: Menu", Play.Do("click Play again", "frames 1"));
		Assert.Null(MissionController.get.currentMission);

		// A new game goes on tracking the quest, with one tracker of each kind however often levels load.
		Play.Do("click START", "frames 2");
		quest = Play.Do("clickon Mouse_Docks", "click Can you help me find my way?", "frames 1");
		Assert.Equal(1, Play.Count(quest, "GA design event: Docks:Find_the_goggles:start"));
		Play.Do("load Fort_Ext", "load Docks", "frames 1");
		InfoController.get.ModifyVariable("Stat_Quest", 1);
		string next = Play.Do("frames 1");
		Assert.Equal(1, Play.Count(next, "GA design event: Docks:Find_the_goggles:end"));
		Assert.Equal(1, Play.Count(next, ":start"));
	}

	[Fact]
	public void SickSailorCostsHealthWithASound_AtZeroHealthGoesToEndScene()
	{
		// Each talk costs 25 health: the first leaves 75, two more leave 25, and the fourth
		// reaches 0. That sets _Ending to 2 and calls the end scene.
		Play.Start("Docks");
		// The sick sailor shows "Infected FX": each talk costs health; the mission sounds while it falls.
		Assert.Contains("You lost health.", Play.Do("clickon Sailor_Sick", "frames 1", "screen"));
		Assert.Equal(75f, Play.Var("Stat_Health"));
		Assert.True(AudioController.get.IsPlaying("SoundEvent_Health_Decrease"));
		Play.Do("click OK", "click I will leave you alone.", "wait 1");
		Assert.False(AudioController.get.IsPlaying("SoundEvent_Health_Decrease"));
		for(int i = 0; i < 2; i++)
			Play.Do("clickon Sailor_Sick", "click I will leave you alone.", "wait 1");
		// This last talk gets no reply, so it stays open under the no-health notification until
		// the level changes.
		Play.Do("clickon Sailor_Sick", "wait 1");
		Assert.Equal(0f, Play.Var("Stat_Health"));
		Assert.Equal(2f, Play.Var("_Ending"));
		// The last talk, still open under the notification, ends with the level.
		string screen = Play.Screen();
		Assert.Contains("You have no health left.", screen);
		Assert.Contains("I will leave you alone.", screen);
		Assert.Contains("Loaded level 5: EndScene", Play.Do("click To the end", "frames 1"));
		Assert.DoesNotContain("I will leave you alone.", Play.Do("frames 1", "screen"));
		Assert.False(ConversationAgent.isAnyTalking);
	}

	/// <summary>
	/// The four samples, 0.125 s apart, each land on a different tile, so together they cover
	/// offsets 0, 0.25, 0.5 and 0.75. A texture name the shader lacks is reported in the log on the
	/// next frame.
	/// </summary>
	[Fact]
	public void FliesStepThroughTheirTilesAndATexturePropertyTheShaderLacksIsReported()
	{
		Play.Start("Docks");
		GameObject flies = GameObject.Find("Infected FX");
		HashSet<float> tiles = new HashSet<float>();
		for(int i = 0; i < 4; i++)
		{
			Play.Do("wait 0.125");
			tiles.Add(flies.renderer.sharedMaterial.mainTextureOffset.x);
		}
		Assert.Equal(new HashSet<float> { 0, 0.25f, 0.5f, 0.75f }, tiles);
		flies.AddComponent<AnimatedTexture>().textureName = "_BumpMap";
		Assert.Contains("doesn't have a texture property named _BumpMap", Play.Do("frames 1"));
	}

	[Fact]
	public void Achievements_ArrowStaysWithNoneUnlockedPast_AndMedalIndex()
	{
		Play.Start("Docks");
		GameInfo game = GameInfo.get;
		GameInfo.Achievement[] a = game.achievements;
		// With nothing unlocked past it the arrow stays on the achievement shown.
		Assert.Same(a[0], game.GetNextAchievement(a[0]));

		// Pairs of score and expected medal index: 24.9 stays at 0, while 25, 60 and 100 give 1, 2
		// and 3. The last pair sets 150, which reads back as 100 and still gives index 3.
		foreach(float[] pair in new[] { new[] { 0f, 0 }, new[] { 24.9f, 0 }, new[] { 25f, 1 }, new[] { 60f, 2 }, new[] { 100f, 3 }, new[] { 150f, 3 } })
		{
			game.score = pair[0];
			Assert.Equal((int)pair[1], game.highestUnlockedMedalIndex);
		}
		Assert.Equal(100f, game.score);
		Assert.Equal("Platinum", game.highestUnlockedMedal.name);
	}

	[Fact]
	public void NotificationAndMenu_BlockTheInputUnderThem()
	{
		// While the quit notification is open, the menu's buttons are disabled and Escape and
		// world clicks do nothing, yet the notification and menu stay drawn.
		Play.Start("Docks");
		Play.Do("key Escape", "click Quit", "frames 1");
		string blocked = Play.Do("click Achievements", "key Escape", "clickat 300 400", "frames 2", "screen");
		Assert.Contains("no button: Achievements (disabled)", blocked);
		Assert.Contains("Label \"Quit to the main menu?", blocked);
		Assert.Contains("Button \"Save\"", blocked);
		// The open menu alone keeps the world's clicks too; Escape still closes it.
		Play.Do("click No", "clickon Goggles", "frames 1");
		Assert.NotNull(GameObject.Find("Goggles"));
		Play.Do("key Escape", "wait 1");
		Assert.DoesNotContain("Button \"Save\"", Play.Screen());
		Assert.Equal(new Vector3(0, 0, -2), Player.get.position);
		Play.Do("clickon Goggles", "frames 1");
		Assert.Null(GameObject.Find("Goggles"));
	}

	/// <summary>
	/// With the goggles taken but not worn, the page is only a spot to walk to. Once the player
	/// stands on it, a click must still reach the page and not the player's body.
	/// </summary>
	[Fact]
	public void ThePlayersOwnBodyTakesNoClicks()
	{
		Play.Start("Docks");
		TakeGoggles();
		Play.Do("load Fort_Ext", "frames 1");
		// With the goggles off a click on the page walks the player onto it.
		Play.Do("clickon Humanrights", "wait 4");
		Assert.True(Vector3.Distance(GameObject.Find("Humanrights").transform.position, Player.get.position) < 0.5f);
		Play.Do("click Open the inventory", "click Goggles", "click Goggles", "wait 1", "clickon Humanrights", "click OK", "frames 1");
		Assert.True(InfoController.get.IsVariableSet("Inventory_Humanrights"));
	}

	/// <summary>
	/// A reply with a condition appears only once it holds: "again" only after hearing about the
	/// ships. After the goggles, the help answer offers [Close] instead of "Thank you."
	/// </summary>
	[Fact]
	public void ConversationConditions_OfferReplies()
	{
		Play.Start("Docks");
		Assert.DoesNotContain("Tell me about the ships again.", Play.Do("clickon Mouse_Docks", "frames 1", "screen"));
		Play.Do("click What is this place?", "click Tell me about the ships.", "click I will remember that.", "frames 1");
		Assert.Contains("Button \"Tell me about the ships again.\"", Play.Screen());
		Play.Do("click Goodbye.", "wait 1");
		TakeGoggles();
		string help = Play.Do("clickon Mouse_Docks", "click Can you help me find my way?", "frames 1", "screen");
		Assert.Contains("Stay close and click", help);
		Assert.DoesNotContain("Thank you.", help);
		Assert.Contains("Button \"[Close]\"", help);
	}
}
