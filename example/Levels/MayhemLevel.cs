using UnityEngine;

/// <summary>
/// The mayhem minigame, seen from the front by an orthographic camera: the play plane is z = 0
/// (objectSpawnDepth in front of the camera), 8.9 x 5 units on screen. The player follows the mouse
/// inside the four PlayerScreenDummy points; hats and pickups spawn under DummyParent and bounce off
/// the four Border triggers just outside those points. Colliders are deep in z.
/// </summary>
[LevelBuilder("Mayhem", mission = "SlaveTrade")]
public static class MayhemLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -3), Vector3.zero, true, 2.5f);
		Make.Shown("Mayhem_Background", new Vector3(0, 0, 5), true);

		GameObject player = Make.Shown("Player", Vector3.zero, false);
		Make.Trigger(player, new Vector3(0.4f, 0.4f, 20));
		player.AddComponent<Rigidbody>().isKinematic = true;
		GameObject shield = Make.Shown("Shield", Vector3.zero, false);
		shield.transform.parent = player.transform;
		GameObject particles = Make.Shown("PlayerParticles", Vector3.zero, false);
		particles.transform.parent = player.transform;

		Make.Object("PlayerScreenDummy_Left", new Vector3(-3.8f, 0, 0));
		Make.Object("PlayerScreenDummy_Right", new Vector3(3.8f, 0, 0));
		Make.Object("PlayerScreenDummy_Top", new Vector3(0, 2.1f, 0));
		Make.Object("PlayerScreenDummy_Bottom", new Vector3(0, -2.1f, 0));
		Make.Box("Border_Left", new Vector3(-4, 0, 0), new Vector3(0.2f, 5, 20), true);
		Make.Box("Border_Right", new Vector3(4, 0, 0), new Vector3(0.2f, 5, 20), true);
		Make.Box("Border_Top", new Vector3(0, 2.3f, 0), new Vector3(8.2f, 0.2f, 20), true);
		Make.Box("Border_Bottom", new Vector3(0, -2.3f, 0), new Vector3(8.2f, 0.2f, 20), true);
		Make.Object("DummyParent", Vector3.zero);

		GameObject hat = Make.Shown("Mayhem_Hat", Vector3.zero, true);
		Make.Trigger(hat, new Vector3(0.5f, 0.35f, 0.5f));
		Rigidbody hatBody = hat.AddComponent<Rigidbody>();
		hatBody.isKinematic = true;
		hatBody.useGravity = false;
		hat.AddComponent<Mayhem_Hat>().particles_hatDestroyed = Make.Prefab(Make.Shown("Particles_HatDestroyed", Vector3.zero, true));
		Make.Prefab(hat);

		GameObject pickup = Make.Shown("Mayhem_Pickup_Rights", Vector3.zero, true);
		Make.Trigger(pickup, new Vector3(0.35f, 0.35f, 0.35f));
		pickup.AddComponent<Mayhem_Pickup_Rights>();
		Make.Prefab(pickup);

		MayhemController controller = Make.Object<MayhemController>("MayhemController", Vector3.zero);
		controller.playerObject = player;
		controller.playerRenderObj = player;
		controller.shieldObj = shield;
		controller.playerParticlesObj = particles;
		controller.kkkHatObj = hat;
		controller.pickup_rightsObj = pickup;
		controller.objectSpawnDepth = 3;
		controller.VICTORY_SCORE = 6;
		controller.NUM_FIRST_WAVE_SPAWNS = 3;
		controller.delayBeforeFirstWaveSpawns = 1;
		controller.timeToStartSpawningMoreHats = 10;
		controller.hatSpawnFrequency = 8;
		controller.timeToStartSpawningRights = 3;
		controller.rightsSpawnFrequency = 6;
		controller.shieldBuffDownTime = 1;
		controller.shieldBlinkFrequency = 0.1f;

		Make.Object<MayhemMouseController>("MayhemMouseController", Vector3.zero);
		MayhemGUI gui = Make.Object<MayhemGUI>("MayhemGUI", Vector3.zero);
		gui.scoreRect = new Rect(0.9f, 0, 0.1f, 0.1f);
	}
}
