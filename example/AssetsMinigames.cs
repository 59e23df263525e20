using UnityEngine;

/// <summary>
/// The stacking, mayhem and memory minigames' Resources assets: the piece templates of the stacking
/// game and the sounds the three games play by name.
/// </summary>
public static partial class Assets
{
	static void RegisterMinigames()
	{
		TetrisController tetris = Prefab<TetrisController>("PlayingHistory/EditMode/TetrisController");
		tetris.blockSize = 30;
		tetris._pieceTemplates = new[] {
			Piece("I", false, "XXXX"),
			Piece("O", false, "XX", "XX"),
			Piece("T", false, "XXX", ".X."),
			Piece("S", true, ".XX", "XX."),
			Piece("Z", true, "XX.", ".XX"),
			Piece("L", false, "..X", "XXX"),
			Piece("J", false, "X..", "XXX")
		};

		Sounds(0.3f, "Tetris_Body_Drop", "Tetris_Body_Turn", "Tetris_Body_Move");
		Sounds(0.5f, "Shielded_sound_1", "Forcefield_fading_2", "Bounce_sound_3", "Score_sound", "Player_hit");
	}

	/// <summary>A piece template from rows of 'X' (block) and '.' (empty), every block the same placeholder texture.</summary>
	static TetrisController.PieceTemplate Piece(string name, bool alive, params string[] rows)
	{
		TetrisController.PieceTemplate template = new TetrisController.PieceTemplate();
		template.alive = alive;
		template.shape = new TetrisController.BoolMap();
		template.blocks = new TetrisController.TextureMap();
		template.shape.rows = template.blocks.rows = rows.Length;
		template.shape.columns = template.blocks.columns = rows[0].Length;
		template.shape.cells = new bool[rows.Length * rows[0].Length];
		template.blocks.cells = new Texture2D[template.shape.cells.Length];
		for(int i = 0; i < template.shape.cells.Length; i++)
		{
			template.shape.cells[i] = rows[i / rows[0].Length][i % rows[0].Length] == 'X';
			template.blocks.cells[i] = template.shape.cells[i] ? Make.Texture("Block_" + name) : null;
		}
		return template;
	}
}
