/*
 * Registers the adventure's prefabs under Resources paths and fills their fields with fixed
 * values. It uses Prefab and Sounds from Assets.cs. Assets.Register finds RegisterAdventure by its
 * "Register" prefix, because it is a static non-public method. Medal, Achievement, Item and Use
 * build the plain records those prefabs hold, and each takes its textures from Make by names
 * derived from its arguments.
 */
using UnityEngine;

/// <summary>
/// The adventure's prefabs and assets: GameInfo (medals, achievements, quests), the mission, the
/// inventories, the quest tracker, the sounds and the cursors the adventure levels use.
/// </summary>
public static partial class Assets
{
	/// <summary>
	/// A direct cast passes a null result from Resources.Load through as null.
	/// </summary>
	static TextAsset Text(string path)
	{
		return (TextAsset)Resources.Load(path, typeof(TextAsset));
	}

	static void RegisterAdventure()
	{
		GameInfo info = Prefab<GameInfo>("PlayingHistory/EditMode/GameInfo");
		info.playerStartHealth = 100;
		info.playerMaxHealth = 100;
		info.maxScore = 100;
		info.healthBarFlashColor = Color.white;
		info.healthBarFlashSpeed = 2;
		info.gogglesColorTint = Color.green;
		info.anachronisticGlowTint = new Color(0, 1, 0, 0);
		info.anachronisticTime = 10;
		info.maxAnachronisticUses = 3;
		info.gogglesFadeIn = 1;
		info.gogglesFadeOut = 1;
		info.autoSaveInterval = 5;
		info.nrOfAutoSaves = 3;
		// These nine strings are the characters Windows reserves in file names.
		info.illegalSavegameChars = new[] { "/", "\\", ":", "*", "?", "\"", "<", ">", "|" };
		info.archievementHighlightColor = Color.red;
		info.medals = new[] {
			Medal("Bronze", "Deckhand"), Medal("Silver", "Sailor"), Medal("Gold", "Navigator"), Medal("Platinum", "Captain")
		};
		// Each achievement's text file, texture and shadow texture are all named after its first
		// argument.
		info.achievements = new[] {
			Achievement("Achievement_Docks", string.Empty),
			Achievement("Achievement_Guide", "Guide_Start_Seen"),
			Achievement("Achievement_Goggles", "Inventory_Goggles"),
			Achievement("Achievement_Stranger", "Stranger_Start_Seen")
		};
		info.quest = new[] { Text("Quests/Quest_FindGuide"), Text("Quests/Quest_FindGoggles"), Text("Quests/Quest_UseGoggles") };

		// The mission's one scene, Ship_BelowDeck, ends on "_endDemo". This is the same signal
		// AdventureLevel's Gangway and FortGate exits send.
		PHMission mission = Make.Prefab(new GameObject("SlaveTrade")).AddComponent<PHMission>();
		Mission.ScenePrefabCollection below = new Mission.ScenePrefabCollection();
		below.scene = "Ship_BelowDeck";
		below.escapeSignal = "_endDemo";
		mission.scenes = new[] { below };
		MissionController missions = Prefab<MissionController>("Standard/Instantiated/MissionController");
		// "SlaveTrade" is also the mission named in the LevelBuilder attributes of AdventureLevel
		// and FlowerLevel. Host.Start copies that name into spawnMissionName, so the two strings
		// must stay equal.
		MissionController.MissionTemplate slaveTrade = new MissionController.MissionTemplate();
		slaveTrade.name = "SlaveTrade";
		slaveTrade.startScene = "Docks";
		slaveTrade.prefab = mission;
		missions.missions = new[] { slaveTrade };

		InventoryController inventory = Prefab<InventoryController>("PlayingHistory/InventoryController");
		// The "other" names are the codes the pickups and the notice set, such as
		// "Inventory_Goggles".
		inventory.items = new[] {
			Item("Goggles", Use("Inventory_Goggles", "EnableGoggles")),
			Item("PlanBrooks", Use("Inventory_Goggles", string.Empty)),
			Item("Humanrights", Use("Inventory_PlanBrooks", string.Empty))
		};
		Prefab<TemplateInventoryController>("PlayingHistory/EditMode/TemplateInventoryController");

		Prefab<PHTracker>("Standard/InScene/PHTracker", "PHTracker");

		Sounds(0.5f, "BiBling", "Open_inventory", "Close_inventory", "Button_tab", "Player_infection_increase",
			"Player_infection_decrease", "Item_in_inventory_Item_picked_up", "Footsteps_Walk", "Footsteps_Run");
		// This 60-second clip is the one EndSceneLevel names as its background music.
		Sounds(60, "Track_2_End_SoftPiano16bit");
	}

	/// <summary>
	/// For example, Medal("Gold", "Navigator") uses the textures Medal_Gold_Small and
	/// Medal_Gold_Shadow, and makes Medal_Gold_Large through Make.Art at 128 by 128.
	/// </summary>
	static GameInfo.Medal Medal(string name, string rank)
	{
		GameInfo.Medal medal = new GameInfo.Medal();
		medal.name = name;
		medal.rank = rank;
		medal.small = Make.Texture("Medal_" + name + "_Small");
		medal.smallShadow = Make.Texture("Medal_" + name + "_Shadow");
		medal.large = Make.Art("Medal_" + name + "_Large", 128, 128);
		return medal;
	}

	/// <summary>
	/// For example, "Achievement_Guide" loads Achievements/Achievement_Guide and the textures
	/// Achievement_Guide and Achievement_Guide_Shadow.
	/// </summary>
	static GameInfo.Achievement Achievement(string file, string condition)
	{
		GameInfo.Achievement achievement = new GameInfo.Achievement();
		achievement.achievementFile = Text("Achievements/" + file);
		achievement.texture = Make.Texture(file);
		achievement.textureShadow = Make.Texture(file + "_Shadow");
		achievement.condition = condition;
		return achievement;
	}

	/// <summary>
	/// The item's image texture has the item's own name.
	/// </summary>
	static InventoryItem Item(string name, params BaseItem.Interaction[] interactions)
	{
		InventoryItem item = new InventoryItem();
		item.name = name;
		item.image = Make.Texture(name);
		item.interactions = interactions;
		return item;
	}

	/// <summary>Using the item with other sends signal (empty: "s_&lt;item&gt;_&lt;other&gt;").</summary>
	static BaseItem.Interaction Use(string other, string signal)
	{
		BaseItem.Interaction interaction = new BaseItem.Interaction();
		interaction.other = other;
		interaction.signal = signal;
		return interaction;
	}
}
