using UnityEngine;

/// <summary>
/// The flower minigame: the flower on its base at the left end of a walled course, a pillar and a
/// dead zone in the way, the finish zone at the right end, and the spawner that flings obstacles in
/// from the screen edges. One world unit is 100 screen pixels; the camera sees x 0..9.6, y 0..5.4.
/// On screen (top-left pixels) the corridor runs between y 150 and 390 from x 60 to 880, the pillar
/// hangs at x 400 down to y 250, the dead zone rises at x 590..650 up to y 300 and the finish zone
/// is x 820..880: the way through is along y 270.
/// </summary>
[LevelBuilder("Flower", mission = "SlaveTrade")]
public static class FlowerLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(4.8f, 2.7f, 0), Vector3.zero, true, 2.7f);

		GameObject flower = Make.Shown("Flower", new Vector3(1.2f, 3.1f, 1), false);
		Rigidbody body = flower.AddComponent<Rigidbody>();
		body.useGravity = false;
		GameObject flowerBase = Make.Box("FlowerBase", new Vector3(1.2f, 2.7f, 1), new Vector3(0.8f, 0.4f, 0.2f)).gameObject;
		flowerBase.AddComponent<FlowerBase>();
		Make.Shown("FlowerBase2", new Vector3(1.2f, 2.6f, 1.1f), true);
		GameObject branch = Make.Shown("PickingBranch", new Vector3(1.7f, 2.9f, 1), true);
		Make.Shown("bedofleaves", new Vector3(1.2f, 2.5f, 1.1f), false);
		Make.Shown("Particles_BranchHint", new Vector3(1.7f, 3.1f, 1), true);
		GameObject poof = Make.Prefab(Make.Shown("Particles_FlowerPoof", Vector3.zero, true));

		Flower script = flower.AddComponent<Flower>();
		script.branchObj = branch;
		script.flowerBase = flowerBase;
		script.particles_flowerPoof = poof;
		script.dragLimitBoundary = 60;
		script.targetDragDistance = 2000;
		script.dragRate = 1;
		script.dragDecreaseRate = 200;
		script.tracingStartPos = new Vector2(120, 270);
		script.damageDelayTime = 1;
		script.allowedAttempts = 4;

		Make.Object("Dummy", Vector3.zero);
		Zone("Border", 4.8f, 3.9f, 8, 0.2f);
		Zone("Border", 4.8f, 1.5f, 8, 0.2f);
		Zone("Border", 0.6f, 2.7f, 0.2f, 2.6f);
		Zone("Border", 4f, 3.4f, 0.2f, 1f);
		Zone("DeadZone", 6.2f, 1.95f, 0.6f, 0.9f);
		Zone("FinishZone", 8.5f, 2.7f, 0.6f, 2.2f);

		GameObject plane = Make.Shown("ObstaclePlane", Vector3.zero, true);
		Make.Trigger(plane, new Vector3(0.4f, 0.01f, 0.4f));
		ObstacleSpawner spawner = Make.Object<ObstacleSpawner>("ObstacleSpawner", Vector3.zero);
		spawner.obstaclePlane = Make.Prefab(plane);
		spawner.spawnOffset = 40;
		spawner.popOutDistance = 60;
		spawner.popOutTime = 0.4f;
		spawner.spawnFrequency = 4;
		spawner.frequencySpeedupPerFling = 0.5f;
		spawner.fastestSpawnFrequency = 1.5f;
		spawner.appearBoundary = 80;
		spawner.flingers = new[] { Flinger("Monkey", "Coconut", 15), Flinger("Crab", "Shell", 20) };

		FlowerMouseController mouse = Make.Object("FlowerMouseController", Vector3.zero).AddComponent<FlowerMouseController>();
		mouse.normalCursor = Make.Cursor("Cursor_Normal");
		mouse.walkCursor = Make.Cursor("Cursor_Walk");
		mouse.branchCursor = Make.Cursor("Cursor_Branch");
		mouse.handCursor = Make.Cursor("Cursor_Hand");
		mouse.flowerObj = flower;

		FlowerGUI gui = Make.Object<FlowerGUI>("FlowerGUI", Vector3.zero);
		gui.flowerObject = flower;
		gui.flowerTextStyle = new GUIStyle();
		gui.instructionsBoxBorder = Make.Texture("Flower_InstructionsBox");
		gui.flowerShakingBorder = Make.Texture("Flower_ShakingBorder");
		gui.flowerStickBackground = Make.Texture("Flower_StickBackground");
		gui.unlockedFlowerStick = Make.Texture("Flower_StickUnlocked");
		gui.flowerSplash = Make.Texture("Flower_Splash");
		gui.sliderBackground = Make.Texture("Flower_SliderBackground");
		gui.sliderMarker = Make.Texture("Flower_SliderMarker");
		gui.flowerShakingBorderPos = new Vector2(20, 100);
		gui.flowerStickPos = new Vector2(880, 20);
		gui.flowerStickOffset = new Vector2(4, 4);
		gui.sliderPosition = new Vector2(20, 180);
		gui.flowerStickImages = new Texture2D[script.allowedAttempts + 1];
		for(int i = 0; i <= script.allowedAttempts; i++)
			gui.flowerStickImages[i] = Make.Texture("Flower_Stick" + i);
	}

	/// <summary>A trigger box on the course at the flower's depth, by centre and size in world units.</summary>
	static void Zone(string name, float x, float y, float width, float height)
	{
		Make.Box(name, new Vector3(x, y, 1), new Vector3(width, height, 0.4f), true);
	}

	static FlingerSet Flinger(string thrower, string thrown, float speed)
	{
		FlingerSet set = new FlingerSet();
		set.name = thrower;
		set.throwSpeed = speed;
		set.flingFromBottomImage = Make.Texture(thrower);
		set.flingObjImage = Make.Texture(thrown);
		set.sounds = new[] { Make.Clip(thrower + "_throw") };
		return set;
	}
}
