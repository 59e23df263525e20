using UnityEngine;

/// <summary>
/// The stacking minigame: the GUI that holds the field (13 columns for the card outline, 15 rows
/// down to its point), the on-screen arrows left of it, the score and the next piece right of it.
/// The piece templates are in the TetrisController prefab (AssetsMinigames).
/// </summary>
[LevelBuilder("Stacking", mission = "SlaveTrade")]
public static class StackingLevel
{
	public static void Build(string level)
	{
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		TetrisMouseController mouse = Make.Object<TetrisMouseController>("TetrisMouseController", Vector3.zero);
		mouse.normalCursor = Make.Cursor("Cursor_Normal");

		TetrisGUI gui = Make.Object<TetrisGUI>("TetrisGUI", Vector3.zero);
		gui.background = Make.Texture("Stacking_Background");
		gui.rows = 15;
		gui.columns = 13;
		gui.killLine = 3;
		gui.startBlockDropInterval = 1;
		gui.liveMoveInterval = 3;
		gui.completedLinesRect = new Rect(0.78f, 0.15f, 0.16f, 0.15f);
		gui.nextPiecePreviewRect = new Rect(0.78f, 0.4f, 0.16f, 0.25f);
		gui.up = Make.Style("Arrow_Up");
		gui.down = Make.Style("Arrow_Down");
		gui.left = Make.Style("Arrow_Left");
		gui.right = Make.Style("Arrow_Right");
		gui.upPos = new Vector2(0.12f, 0.5f);
		gui.leftPos = new Vector2(0.06f, 0.62f);
		gui.rightPos = new Vector2(0.18f, 0.62f);
		gui.downPos = new Vector2(0.12f, 0.74f);
		gui.aliveClips = new[] { Make.Clip("Alive_1"), Make.Clip("Alive_2") };
	}
}
