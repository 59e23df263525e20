/*
 * Builds one shared layout for every adventure level. It creates the camera, the mouse controller,
 * the ground and walk meshes, the player, the agents, the points of interest, the pickups and
 * exits, the scenery, the tracker and the GUI. The level name goes only into the height and path
 * meshes. Everything stands on y 0 inside the rectangle x -8..8, z -5..10. The helpers that call
 * Renderer rely on Build first resetting the materials cache.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The adventure scenes: a quay the player walks on, with the HUD, the mouse, the agents to talk
/// to, things to look at and pick up, the goggles' anachronistic things and the exits. Every
/// adventure scene the code loads holds this layout; its meshes are named after the scene.
/// </summary>
[LevelBuilder("Docks", "Fort_Ext", "Fort_Int", "Barracoon", "Beach", "ChiefsHut_Int", "Ship_BelowDeck", mission = "SlaveTrade")]
public static class AdventureLevel
{
	/// <summary>
	/// Keyed by texture name, so objects with the same texture share one Material. It is recreated
	/// on each Build, so no material carries over between levels.
	/// </summary>
	static Dictionary<string, Material> materials;

	public static void Build(string level)
	{
		materials = new Dictionary<string, Material>();

		// The camera sits 8 units up and 10 back from the origin, pitched 35 degrees about x.
		Make.Camera("Main Camera", new Vector3(0, 8, -10), new Vector3(35, 0, 0), false, 60);

		PHMouseController mouse = Make.Object<PHMouseController>("MouseController", Vector3.zero);
		mouse.normalCursor = Make.Cursor("Cursor_Normal");
		mouse.walkCursor = Make.Cursor("Cursor_Walk");

		HeightMesh ground = new HeightMesh();
		ground.level = level;
		ground.vertices = new[] { new Vector3(-8, 0, -5), new Vector3(8, 0, -5), new Vector3(8, 0, 10), new Vector3(-8, 0, 10) };
		// The two triangles cover the whole 16 by 15 rectangle.
		ground.triangles = new[] { 0, 2, 1, 0, 3, 2 };
		Make.Object<HeightFinder>("HeightFinder", Vector3.zero).meshes = new[] { ground };
		PathMesh paths = new PathMesh();
		paths.level = level;
		// The quay around the crates' stack (x 1..4, z 3..5), which the walks go around.
		paths.nodes = new[] {
			Node(-8, 1, -5, 3), Node(1, 4, -5, 3), Node(4, 8, -5, 3),
			Node(-8, 1, 3, 5), Node(4, 8, 3, 5),
			Node(-8, 1, 5, 10), Node(1, 4, 5, 10), Node(4, 8, 5, 10) };
		Make.Object<PathFinder>("PathFinder", Vector3.zero).meshes = new[] { paths };

		PHPlayer player = Make.Object<PHPlayer>("Player", new Vector3(0, 0, -2));
		// The player's puppet goes on layer 10. The talkers' puppets go on layer 9.
		player.puppet = Puppet("PlayerPuppet", player.transform, 10);
		player.gogglesStencil = Make.Texture("Goggles_Stencil");
		player.moveNormalSound = "Footsteps_Walk";
		player.moveFastSound = "Footsteps_Run";
		player.template.movement.speed.normal = 3;
		player.template.movement.speed.fast = 6;
		// The lantern rides on the puppet, 0.4 to the right and 1 up.
		Make.Object("Lantern", player.puppet.position + new Vector3(0.4f, 1, 0), player.puppet).AddComponent<FreezeLocal>();

		Talker<PHConversationAgent>("Mouse_Docks", new Vector3(-4, 0, 4), "Guide");
		PHConversationAgent sailor = Talker<PHConversationAgent>("Sailor_Sick", new Vector3(5, 0, 5), "Sailor");
		// "Infected FX" is the name of the flies object made just below. The two strings must
		// match.
		sailor.visibleProps.Add("Infected FX");
		sailor.infectionDamage = 25;
		// The flies hang 1 unit above the sailor, as a child of the sailor's puppet.
		GameObject flies = Make.Object("Infected FX", sailor.transform.position + Vector3.up, sailor.puppet);
		Renderer(flies, "Flies");
		AnimatedTexture fliesAnimation = flies.AddComponent<AnimatedTexture>();
		fliesAnimation.tiles = new Vector2(4, 1);
		fliesAnimation.framesPerSec = 8;
		Talker<PHAnachronisticConversationAgent>("Stranger", new Vector3(6, 0, 0), "Stranger");

		InterestPoint notice = Make.Box("Notice", new Vector3(-7, 1, 8), new Vector3(1.2f, 1.6f, 0.2f)).gameObject.AddComponent<InterestPoint>();
		// Inventory_PlanBrooks, set here, is the "other" of the Humanrights item's interaction.
		Look(notice, "Docks_Notice", "SET Inventory_PlanBrooks", "MODIFY Stat_Score 10");
		InterestPoint poster = Make.Box("Poster", new Vector3(-2, 1.5f, 9.5f), new Vector3(1.2f, 1.6f, 0.2f)).gameObject.AddComponent<AnachronisticInterestPoint>();
		Look(poster, "Docks_Poster", "MODIFY Stat_Score 10");

		// These codes match the achievement conditions and EndSceneLevel's award variables.
		Pickup<InventorySceneItem>("Goggles", new Vector3(3, 0.2f, 1), "Inventory_Goggles");
		Pickup<AnachronisticSceneItem>("Humanrights", new Vector3(-5, 0.2f, 0), "Inventory_Humanrights");

		// Both demo exits send "_endDemo", the mission's escape signal. The Rift sends "Rift".
		TriggerBox gangway = Exit<TriggerBox>("Gangway", new Vector3(8, 1, 8), "_endDemo");
		ChangeTriggerBox web = gangway.gameObject.AddComponent<ChangeTriggerBox>();
		web.iOSCursor = Make.Cursor("Cursor_Exit_Touch");
		web.webCursor = Make.Cursor("Cursor_Exit_Web");
		Exit<TriggerBoxWithPurchaseCheck>("FortGate", new Vector3(-8, 1, 8), "_endDemo");
		Exit<AnachronisticTriggerBox>("Rift", new Vector3(1, 1, 9), "Rift")._cursor = Make.Cursor("Cursor_Rift");

		GameObject lantern = Make.Object("QuayLantern", new Vector3(-3, 2.5f, 9));
		ColorAnimator flicker = lantern.AddComponent<ColorAnimator>();
		flicker.colors = new[] { new Color(1, 0.6f, 0.2f), new Color(1, 0.9f, 0.4f), new Color(0.8f, 0.4f, 0.1f) };
		// The colour target is the Glass child's transform, at the lantern's own position.
		flicker.target = Renderer(Make.Object("Glass", lantern.transform.position, lantern.transform), "Lantern_Glass").transform;
		flicker.mode = ColorAnimator.SelectionMode.RANDOM;
		flicker.timeBetweenSequences = 2;
		flicker.randomSequenceTimeModifier = 1;
		flicker.lerpTime = 0.5f;

		GameObject crates = Make.Object("Crates", new Vector3(1.5f, 0, 4));
		crates.AddComponent<CombineChildren>();
		for(int i = 0; i < 3; i++)
			Renderer(Make.Object("Crate" + i, crates.transform.position + new Vector3(i, 0.5f, 0), crates.transform), "Wood").gameObject.AddComponent<MeshFilter>().sharedMesh = Quad();

		// The sack is placed 5 up at x 7.5, z 11, past the ground's far edge at z 10.
		GameObject sack = Make.Object("Sack", new Vector3(7.5f, 5, 11));
		Renderer(sack, "Sack");
		sack.AddComponent<Rigidbody>();
		sack.AddComponent<DestroyWhenInvisible>();

		Make.Object<PHTracker>("PHTracker", Vector3.zero);

		GameGUI gui = Make.Object<GameGUI>("GameGUI", Vector3.zero);
		gui.gameObject.AddComponent<IngamePurchaseGUI>();
		gui.healthBarOverlay = Make.Art("HealthBar_Overlay", 93, 220);
		gui.healthBar = Make.Art("HealthBar", 27, 120);
		gui.agentIcon = Make.Texture("Icon_Talk");
		gui.inventoryEmptyOpen = Make.Texture("Inventory_Empty_Open");
		gui.inventoryEmptyClosed = Make.Texture("Inventory_Empty_Closed");
		gui.inventoryNonemptyOpen = Make.Texture("Inventory_Open");
		gui.inventoryNonemptyClosed = Make.Texture("Inventory_Closed");
		gui.inventoryButton = Make.Fixed(new GUIStyle(), 64, 64);
		gui.menuBackground = Make.Art("IngameMenu_Background", 900, 440);
		gui.menuTab = new GUIStyle();
		gui.menuTab.normal.background = Make.Art("Tab", 200, 40);
		gui.menuTabSelected = new GUIStyle();
		gui.menuTabSelected.normal.background = Make.Art("Tab_Selected", 200, 40);
		gui.closeButton = Make.Fixed(Make.Style("Button_Close"), 32, 32);
		gui.soundLow = Make.Texture("Sound_Low");
		gui.soundHigh = Make.Texture("Sound_High");
		gui.navigationHelpButton = Make.Fixed(Make.Style("Button_Help"), 48, 48);
		gui.navigationHelpDelay = 5;
	}

	/// <summary>
	/// Corners run near-left, near-right, far-right, far-left at y 0. For example, Node(1, 4, -5,
	/// 3) gives (1,0,-5), (4,0,-5), (4,0,3), (1,0,3).
	/// </summary>
	static NavNode Node(float left, float right, float near, float far)
	{
		NavNode node = new NavNode();
		node.corners = new[] { new Vector3(left, 0, near), new Vector3(right, 0, near), new Vector3(right, 0, far), new Vector3(left, 0, far) };
		return node;
	}

	/// <summary>The visible body of an agent, with its collider and animations, on the given layer.</summary>
	static Transform Puppet(string name, Transform agent, int layer)
	{
		// The body is a 1 by 2 by 1 box at the agent's position, parented to the agent. Its
		// renderer's texture has the puppet's name.
		BoxCollider body = Make.Box(name, agent.position, new Vector3(1, 2, 1), false, agent);
		body.gameObject.layer = layer;
		Renderer(body.gameObject, name);
		Animation animation = body.gameObject.AddComponent<Animation>();
		animation.clips = new[] { new AnimationClip("Idle", 2), new AnimationClip("Walk", 1), new AnimationClip("Run", 0.6f) };
		return body.transform;
	}

	static T Talker<T>(string name, Vector3 position, string conversation) where T : PHConversationAgent
	{
		// The agent's own collider is a 1.4 by 2.4 by 1.4 box. The conversation is loaded from
		// "Conversations/<conversation>", and the puppet is named after the agent.
		T agent = Make.Box(name, position, new Vector3(1.4f, 2.4f, 1.4f)).gameObject.AddComponent<T>();
		agent.conversationFile = (TextAsset)Resources.Load("Conversations/" + conversation, typeof(TextAsset));
		agent._cursor = Make.Cursor("Cursor_Talk");
		agent.puppet = Puppet(name + "Puppet", agent.transform, 9);
		return agent;
	}

	static void Look(InterestPoint point, string description, params string[] effects)
	{
		point._cursor = Make.Cursor("Cursor_Look");
		// The preview texture comes from the object's name, so "Notice" uses "Notice_Preview".
		point._image = Make.Texture(point.name + "_Preview");
		point.descriptionID = description;
		point.effects = effects;
	}

	static void Pickup<T>(string name, Vector3 position, string codeName) where T : InventorySceneItem
	{
		// Each pickup is a 0.8 by 0.4 by 0.8 box.
		T item = Make.Box(name, position, new Vector3(0.8f, 0.4f, 0.8f)).gameObject.AddComponent<T>();
		item._cursor = Make.Cursor("Cursor_Take");
		item.codeName = codeName;
	}

	static T Exit<T>(string name, Vector3 position, string signal) where T : TriggerBox
	{
		// Each exit is a 2 by 2 by 1 box.
		T box = Make.Box(name, position, new Vector3(2, 2, 1)).gameObject.AddComponent<T>();
		box._cursor = Make.Cursor("Cursor_Exit");
		box.signal = signal;
		return box;
	}

	static MeshRenderer Renderer(GameObject go, string texture)
	{
		Material material;
		// The first "Wood" crate creates the material, and the other two reuse it. Build must have
		// created the dictionary before this runs.
		if(!materials.TryGetValue(texture, out material))
		{
			materials[texture] = material = new Material(Shader.Find("Diffuse"));
			material.name = texture;
			material.mainTexture = Make.Texture(texture);
		}
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = material;
		return renderer;
	}

	static Mesh Quad()
	{
		Mesh mesh = new Mesh();
		// A unit square centred on the origin in the x-y plane. Each call makes a new Mesh.
		mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0) };
		mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
		return mesh;
	}
}
