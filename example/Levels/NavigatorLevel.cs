using UnityEngine;

/// <summary>
/// The three navigator levels on one course: the ship sails north from the origin past a checkpoint
/// raft to the finish line, over the sea with a trail and a dead-water patch, between two islands.
/// Navigator adds a wind zone, Navigator2 a wave spawner, Navigator3 a chasing and a patrolling pirate.
/// </summary>
[LevelBuilder("Navigator", "Navigator2", "Navigator3", mission = "SlaveTrade")]
public static class NavigatorLevel
{
	static readonly float[] gameTimes = { 30, 40, 40 };

	public static void Build(string level)
	{
		int number = System.Array.IndexOf(new[] { "Navigator", "Navigator2", "Navigator3" }, level);
		Camera cam = Make.Camera("Main Camera", new Vector3(0, 40, -10), new Vector3(76, 0, 0), false, 60);

		// The guide is awake before NavigatorGUI, whose first signal on Navigator2 it answers.
		TreeConversationAgent guide = Make.Object<TreeConversationAgent>("Guide", new Vector3(0, 0, -5));
		guide.conversationFile = Resources.Load("Conversations/NavigatorGuide", typeof(TextAsset)) as TextAsset;

		NavigatorMouseController mouse = Make.Object<NavigatorMouseController>("MouseController", Vector3.zero);
		mouse.normalCursor = Make.Cursor("Cursor_Normal");

		GameObject ship = Make.Object("Ship", Vector3.zero);
		NavigatorShip shipScript = ship.AddComponent<NavigatorShip>();
		GameObject shipRoot = Make.Object("ShipRoot", Vector3.zero, ship.transform);
		shipRoot.AddComponent<MeshRenderer>();
		shipScript.idle = new AnimationClip("Ship_Idle", 2);
		shipScript.move = new AnimationClip("Ship_MoveNormal", 2);
		shipScript.bankLeft = new AnimationClip("Ship_BankLeft", 1);
		shipScript.bankRight = new AnimationClip("Ship_BankRight", 1);
		shipRoot.AddComponent<Animation>().clips = new[] { shipScript.idle, shipScript.move, shipScript.bankLeft, shipScript.bankRight };
		shipScript.shipRoot = shipRoot;
		shipScript.mainCamera = cam.gameObject;
		shipScript.LEFT_BOUNDARY = -60;
		shipScript.RIGHT_BOUNDARY = 60;
		shipScript.BOTTOM_BOUNDARY = -20;
		shipScript.TOP_BOUNDARY = 100;

		NavigatorController controller = Make.Object<NavigatorController>("NavigatorController", Vector3.zero);
		controller.totalGameTime = gameTimes[number];
		controller.shipObj = ship;
		controller.foodPosition = new Vector2(10, 10);
		controller.foodImage = Make.Texture("Provisions");
		controller.timePosition = new Vector2(60, 20);
		controller.timeImage = Make.Texture("TimeBar");

		GlobalWind wind = Make.Object<GlobalWind>("GlobalWind", Vector3.zero);
		wind.startingWindStrength = 0.05f;
		wind.startingWindDirection = 90;
		wind.strengthRandomizer = 0.02f;
		wind.directionRandomizer = 20;
		wind.maxStrength = 0.1f;
		wind.randomizerFrequency = 5;
		wind.guiCompass = Make.Texture("Compass");
		wind.windArrow = Make.Texture("WindArrow");
		wind.compassPosition = new Vector2(0, 10);
		wind.windArea = new Rect(0, 60, 0, 0);
		wind.windStyle = new GUIStyle();

		Minimap minimap = Make.Object<Minimap>("Minimap", Vector3.zero);
		minimap.minimapWidth = new float[] { 64, 64, 64 };
		minimap.minimapHeight = new float[] { 64, 64, 64 };
		minimap.topLeft = Make.Object("TopLeft", new Vector3(-80, 0, 120), minimap.transform);
		minimap.bottomRight = Make.Object("BottomRight", new Vector3(80, 0, -40), minimap.transform);

		NavigatorGUI gui = Make.Object<NavigatorGUI>("NavigatorGUI", Vector3.zero);
		gui.shipObj = ship;
		gui.minimaps = new[] { Make.Texture("Minimap_Navigator"), Make.Texture("Minimap_Navigator2"), Make.Texture("Minimap_Navigator3") };
		gui.minX = new float[] { 0, 0, 0 };
		gui.maxX = new float[] { 64, 64, 64 };
		gui.minY = new float[] { 0, 0, 0 };
		gui.maxY = new float[] { 64, 64, 64 };
		gui.minimapOffset = new Vector2[3];
		gui.playerBlip = Make.Texture("PlayerBlip");
		gui.leftArrow = Make.Style("Arrow_Left");
		gui.rightArrow = Make.Style("Arrow_Right");
		gui.leftArrowPos = new Vector2(0.02f, 0.8f);
		gui.rightArrowPos = new Vector2(0.91f, 0.8f);

		// The sea is pinned at -10; the trail and dead water lie just above it, where the ship's ray meets them first.
		Make.Box("Water", new Vector3(0, -10, 40), new Vector3(160, 1, 160)).gameObject.AddComponent<Water>();
		Make.Box("Water_Trail", new Vector3(0, -9, 30), new Vector3(8, 1, 60));
		Make.Box("Water_Dead", new Vector3(-25, -9, 40), new Vector3(20, 1, 30));
		Make.Box("terrain", new Vector3(-25, 0, 65), new Vector3(10, 10, 10)).gameObject.AddComponent<MeshRenderer>();
		Make.Box("terrain2", new Vector3(25, 0, 20), new Vector3(10, 10, 10)).gameObject.AddComponent<MeshRenderer>();

		NavigatorCheckpoint checkpoint = Make.Box("Checkpoint", new Vector3(0, 1, 30), new Vector3(12, 4, 2), true).gameObject.AddComponent<NavigatorCheckpoint>();
		checkpoint.timeBonus = 10;
		Make.Object("Raft", checkpoint.transform.position, checkpoint.transform).AddComponent<MeshRenderer>();
		Make.Box("FinishZone", new Vector3(0, 1, 75), new Vector3(60, 4, 4), true).gameObject.AddComponent<FinishZone>();

		if(number == 0)
		{
			Wind zone = Make.Box("WindZone", new Vector3(0, 1, 45), new Vector3(30, 4, 8), true).gameObject.AddComponent<Wind>();
			zone.transform.eulerAngles = new Vector3(0, 90, 0);
			zone.pushSpeed = 0.2f;
		}
		else if(number == 1)
		{
			GameObject wave = Make.Box("Wave", Vector3.zero, new Vector3(10, 2, 2), true).gameObject;
			wave.AddComponent<MeshRenderer>();
			wave.AddComponent<Wave>();
			WaveSpawner spawner = Make.Object<WaveSpawner>("WaveSpawner", new Vector3(-15, 0, 40));
			spawner.transform.eulerAngles = new Vector3(0, 90, 0);
			spawner.wave = Make.Prefab(wave);
		}
		else
		{
			Make.Object<ObstacleController>("ObstacleController", Vector3.zero);
			GameObject ball = Make.Object("Cannonball", Vector3.zero);
			ball.AddComponent<SphereCollider>().isTrigger = true;
			ball.AddComponent<MeshRenderer>();
			ball.AddComponent<Cannonball>();
			Make.Prefab(ball);

			// The chaser sails as fast as the ship on open water (about 12 units/s), takes up a ship
			// that circles back to it again, holds on within 45 units, and fires from closer, more
			// often and with faster, heavier balls, so a ship that circles near it is sunk.
			PirateShip pirate = Pirate<PirateShip>("PirateShip", new Vector3(20, 0, 35), 12);
			pirate.transform.eulerAngles = new Vector3(0, 270, 0);
			pirate.repeatable = true;
			pirate.activateRadius = 20;
			pirate.chaseRadius = 45;
			pirate.territoryRadius = 30;
			pirate.cannonBallObj = ball;
			pirate.shootDistance = 6;
			pirate.shootRadius = 8;
			pirate.cannonBallMoveSpeed = 1600;
			pirate.cannonReloadTime = 1.5f;
			pirate.cannonBallDmgValue = 25;

			WaypointSet route = Make.Object<WaypointSet>("PatrolRoute", Vector3.zero);
			route.waypoints = new GameObject[4];
			Vector3[] corners = { new Vector3(-15, 0, 50), new Vector3(-15, 0, 65), new Vector3(15, 0, 65), new Vector3(15, 0, 55) };
			for(int i = 0; i < corners.Length; i++)
				route.waypoints[i] = Make.Object("Waypoint" + (i + 1), corners[i], route.transform);
			PatrolPirate patrol = Pirate<PatrolPirate>("PatrolPirate", corners[0], 4);
			patrol.waypoints = route.waypoints;
			patrol.shootRadius = 10;
			patrol.cannonReloadTime = 3;
			patrol.cannonBallObj = ball;
			patrol.cannonBallMoveSpeed = 800;
			patrol.cannonBallMoveDistance = 20;
			patrol.cannonBallDmgValue = 20;
		}
	}

	/// <summary>A pirate agent with its ship model as puppet, sailing at speed as the template's normal speed.</summary>
	static T Pirate<T>(string name, Vector3 position, float speed) where T : Agent
	{
		T pirate = Make.Object<T>(name, position);
		GameObject model = Make.Object(name + "Model", position, pirate.transform);
		model.AddComponent<MeshRenderer>();
		model.AddComponent<Animation>().clips = new[] { new AnimationClip("Ship_MoveNormal", 2), new AnimationClip("Idle", 2) };
		pirate.puppet = model.transform;
		pirate.template.movement.speed.normal = speed;
		pirate.template.movement.animation.normal = "Ship_MoveNormal";
		return pirate;
	}
}
