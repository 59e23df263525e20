using UnityEngine;

/// <summary>
/// The memory minigame: a map on the right of the screen with seven zone markers, in the order the
/// legend labels (MapKeyLabel1..7) name them. Zones 2 and 4 are the two Caribbean islands, which the
/// controller never offers as each other's wrong answer.
/// </summary>
[LevelBuilder("Memory", mission = "SlaveTrade")]
public static class MemoryLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		Make.Shown("Memory_Map", new Vector3(3, 0, 1));

		MemoryController controller = Make.Object<MemoryController>("MemoryController", Vector3.zero);
		controller.zones = new[] {
			Zone("Netherlands", 4.5f, 3.5f),
			Zone("GoldCoast", 5.8f, -0.5f),
			Zone("Curacao", -0.5f, 0.8f),
			Zone("Suriname", 1.5f, -0.6f),
			Zone("StEustatius", 0.2f, 1.8f),
			Zone("SlaveCoast", 7f, -0.2f),
			Zone("Brazil", 2.5f, -3f)
		};
		controller.timeToHideZones = 10;
		controller.NUM_QUESTIONS = 5;
		controller.ANSWERED_CORRECT_POINTS = 5;

		Make.Object<MemoryMouseController>("MemoryMouseController", Vector3.zero);
		MemoryGUI gui = Make.Object<MemoryGUI>("MemoryGUI", Vector3.zero);
		gui.controllerObj = controller.gameObject;
		// The key's colour column, beside the seven legend labels.
		gui.mapLegend = Make.Art("Memory_MapLegend", 20, 210);
		gui.mapLegendPos = new Vector2(28, 205);
		gui.memoryFontColor = Color.white;
	}

	static MemoryZone Zone(string name, float x, float y)
	{
		MemoryZone zone = new MemoryZone();
		zone.zoneObject = Make.Shown("Zone_" + name, new Vector3(x, y, 0));
		zone.zoneName = "MemoryZone_" + name;
		return zone;
	}
}
