using UnityEngine;

/// <summary>
/// The spot-the-difference minigame: two pictures side by side, the left half and the right half
/// of the screen, and four differences between them, one block on each picture, in front of it.
/// One world unit is 100 screen pixels; the camera sees x 0..9.6, y 0..5.4.
/// </summary>
[LevelBuilder("SpotTheDifference", mission = "SlaveTrade")]
public static class SpotTheDifferenceLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(4.8f, 2.7f, 0), Vector3.zero, true, 2.7f);
		Block("Picture_Left", new Vector3(2.4f, 2.7f, 2), new Vector3(4.4f, 4.4f, 0.1f), null);
		Block("Picture_Right", new Vector3(7.2f, 2.7f, 2), new Vector3(4.4f, 4.4f, 0.1f), null);

		SpotTheDifferenceController controller = Make.Object<SpotTheDifferenceController>("SpotTheDifferenceController", Vector3.zero);
		controller.pointsForCorrect = 100;
		controller.pointsForWrong = 50;
		controller.totalGameTime = 60;
		controller.startupTime = 3;
		controller.differenceBlocks = new[] {
			Difference("Hat", DifferenceBlocks.DifferenceBlocksType.DISSAPEAR, 1.2f, 4.2f, false, false),
			Difference("Bird", DifferenceBlocks.DifferenceBlocksType.PAIR, 3.3f, 3.6f, false, true),
			Difference("Boat", DifferenceBlocks.DifferenceBlocksType.PAIR, 2.2f, 2f, true, false),
			Difference("Tree", DifferenceBlocks.DifferenceBlocksType.PAIR_SHOW, 3.6f, 1f, false, true)
		};

		SpotTheDifferenceMouseController mouse = Make.Object("MouseController (SpotTheDifference)", Vector3.zero).AddComponent<SpotTheDifferenceMouseController>();
		mouse.normalCursor = Make.Cursor("Cursor_Normal");
		mouse.walkCursor = Make.Cursor("Cursor_Walk");
		mouse.mistakeCursor = Make.Texture("Cursor_Mistake");
		mouse.correctCursor = Make.Texture("Cursor_Correct");
		mouse.dualCursorImage = Make.Texture("Cursor_Dual");
		mouse.mistakeCursorOffset = new Vector2(-32, -32);
		mouse.correctCursorOffset = new Vector2(-32, -32);
		mouse.dualCursorOffset = new Vector2(-32, -32);

		SpotTheDifferenceGUI gui = Make.Object<SpotTheDifferenceGUI>("SpotTheDifferenceGUI", Vector3.zero);
		gui.scoreArea = new Rect(0.02f, 0.02f, 120, 40);
		gui.timeArea = new Rect(0.86f, 0.02f, 120, 40);
	}

	/// <summary>
	/// A difference: a DifferenceBlocks parent with a block on the left picture at (x, y) and its
	/// sibling at the same place on the right picture; either may be the invisible one.
	/// </summary>
	static GameObject Difference(string name, DifferenceBlocks.DifferenceBlocksType type, float x, float y, bool leftInvisible, bool rightInvisible)
	{
		DifferenceBlocks blocks = Make.Object<DifferenceBlocks>("Difference_" + name, Vector3.zero);
		blocks.type = type;
		blocks.blocks = new[] {
			Block(name + "_Left", new Vector3(x, y, 1.5f), new Vector3(0.6f, 0.6f, 0.1f), blocks.transform, leftInvisible),
			Block(name + "_Right", new Vector3(x + 4.8f, y, 1.5f), new Vector3(0.6f, 0.6f, 0.1f), blocks.transform, rightInvisible)
		};
		return blocks.gameObject;
	}

	/// <summary>A shown box with a renderer; a block under a DifferenceBlocks parent gets its DifferenceBlock.</summary>
	static GameObject Block(string name, Vector3 position, Vector3 size, Transform parent, bool invisibleSibling = false)
	{
		GameObject go = Make.Box(name, position, size, false, parent).gameObject;
		MeshRenderer renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material(Shader.Find("Transparent/Diffuse")) { name = name };
		renderer.enabled = !invisibleSibling;
		if(parent != null)
		{
			DifferenceBlock block = go.AddComponent<DifferenceBlock>();
			block.invisibleSibling = invisibleSibling;
			block.timeToFade = 1.5f;
		}
		return go;
	}
}
