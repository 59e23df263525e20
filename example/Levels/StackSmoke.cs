using UnityEngine;

[LevelBuilder("Stacking")]
public static class StackingSmoke
{
	public static void Build(string level)
	{
		TetrisController tc = Assets.Prefab<TetrisController>("PlayingHistory/EditMode/TetrisController");
		TetrisController.PieceTemplate t = new TetrisController.PieceTemplate();
		t.shape = new TetrisController.BoolMap();
		t.shape.rows = 2; t.shape.columns = 2; t.shape.cells = new bool[] { true, true, true, true };
		t.blocks = new TetrisController.TextureMap();
		t.blocks.rows = 2; t.blocks.columns = 2; t.blocks.cells = new Texture2D[] { Make.Texture("O"), Make.Texture("O"), Make.Texture("O"), Make.Texture("O") };
		tc._pieceTemplates = new[] { t };
		Make.Camera("Main Camera", new Vector3(0, 0, -10), Vector3.zero, true, 5);
		TetrisGUI gui = Make.Object<TetrisGUI>("TetrisGUI", Vector3.zero);
		gui.columns = 13;
		gui.up = Make.Style("Arrow_Up"); gui.down = Make.Style("Arrow_Down"); gui.left = Make.Style("Arrow_Left"); gui.right = Make.Style("Arrow_Right");
	}
}
