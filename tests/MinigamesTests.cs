/*
 * Plays the Stacking, Mayhem and Memory minigames through Play commands and checks outcomes,
 * scores and stored variables. Field reads non-public fields by reflection, so the tests can steer
 * by game state: the stacking grid, the falling pieces and whether spawned objects finished their
 * init. The Stacking win test uses Choose, which tries each rotation and reachable column, drops
 * the shape and scores the landing spot. The test then sends one key per step to turn, slide or
 * drop the piece toward that target. Mayhem helpers convert between screen and world points to
 * park the cursor away from hats or move onto a target. Memory helpers read which zone marker is
 * visible and the button labels of the last recorded GUI frame.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MinigamesTests
{
	static T Field<T>(object target, string name)
	{
		// Looks up a non-public instance field on the object's runtime type. A wrong name gives
		// null from GetField, and GetValue then throws; a wrong T makes the cast throw.
		return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
	}

	/// <summary>A key pressed n times; each press needs a frame with the key up before it.</summary>
	static string[] Keys(string key, int n)
	{
		// For example, Keys("UpArrow", 2) yields "key UpArrow", "frames 1", "key UpArrow", "frames
		// 1".
		return Enumerable.Repeat(new[] { "key " + key, "frames 1" }, n).SelectMany(k => k).ToArray();
	}

	// ---- Stacking --------------------------------------------------------------------------

	static TetrisGUI Tetris { get { return GameObject.Find("TetrisGUI").GetComponent<TetrisGUI>(); } }
	static Map2D<Tetris.Block> Grid { get { return Field<Map2D<Tetris.Block>>(Tetris, "blocks"); } }
	/// <summary>
	/// Null when the pieces list is empty, which happens between one piece landing and the next
	/// appearing.
	/// </summary>
	static Tetris.Piece Falling { get { return Field<List<Tetris.Piece>>(Tetris, "pieces").FirstOrDefault(); } }

	/// <summary>The top (y) of each block the screen draws in the field, left of the next piece; row r is at 65 + 30r.</summary>
	static int[] FieldBlocks()
	{
		// The x < 748 filter drops the next-piece preview, so only blocks in the field are
		// counted.
		return Regex.Matches(Play.Screen(), @"tex=Block_\w+ \[(\d+),(\d+)").Where(m => int.Parse(m.Groups[1].Value) < 748).Select(m => int.Parse(m.Groups[2].Value)).ToArray();
	}

	static Map2D<bool> Shape(Tetris.Piece piece)
	{
		// Builds a bool map with the piece's dimensions: true where the piece has a block.
		Map2D<bool> shape = new Map2D<bool>(piece.blocks.rows, piece.blocks.columns);
		shape.cells = piece.blocks.cells.Select(b => b != null).ToArray();
		return shape;
	}

	static bool Fits(Map2D<bool> shape, int row, int column, Tetris.Piece piece)
	{
		Map2D<Tetris.Block> grid = Grid;
		for(int r = 0; r < shape.rows; r++)
			for(int c = 0; c < shape.columns; c++)
				if(shape[r, c])
				{
					int gr = row + r, gc = column + c;
					// A cell blocks the shape if it is off the grid or holds a block that is not
					// part of this piece. This way the piece's own current cells never stop it
					// from turning or moving.
					if(gr < 0 || gc < 0 || gr >= grid.rows || gc >= grid.columns || grid[gr, gc] != null && !piece.blocks.Contains(grid[gr, gc]))
						return false;
				}
		return true;
	}

	/// <summary>
	/// A player's choice for a new piece: each turn of it that fits where it is, slid at its row to
	/// each column it can reach, dropped straight; the deepest drop that leaves fewest gaps under it.
	/// </summary>
	static KeyValuePair<Map2D<bool>, int> Choose(Tetris.Piece piece)
	{
		// Starts from the current shape and column, so Choose returns them unchanged if no
		// placement scores higher.
		Map2D<bool> shape = Shape(piece), best = shape;
		int bestColumn = piece.column;
		float bestScore = float.MinValue;
		for(int turn = 0; turn < 4; turn++, shape = Turned(shape))
		{
			// Skips a turn that would not fit at the piece's current spot. In the next test the
			// game refuses a turn against the wall.
			if(!Fits(shape, piece.row, piece.column, piece))
				continue;
			foreach(int step in new[] { -1, 1 })
				for(int column = piece.column; Fits(shape, piece.row, column, piece); column += step)
				{
					int row = piece.row;
					// Drops the shape straight down to the lowest row where it still fits.
					while(Fits(shape, row + 1, column, piece))
						row++;
					float score = 0;
					for(int r = 0; r < shape.rows; r++)
						for(int c = 0; c < shape.columns; c++)
							if(shape[r, c])
							{
								bool below = r + 1 < shape.rows && shape[r + 1, c];
								// Adds each filled cell's landing row, so deeper drops score
								// higher. It subtracts 6 when the grid cell under that cell is
								// free and the shape itself does not cover it. For example, a flat
								// two-cell piece landing on row 18 with a hole under one cell
								// scores 18 + 18 - 6 = 30.
								score += row + r - (below || !Fits(Dot, row + r + 1, column + c, piece) ? 0 : 6);
							}
					// A landing row above 3 is almost ruled out. The strict > in the next check
					// keeps the first of equal scores.
					if(row < 3)
						score -= 1000;
					if(score > bestScore)
					{
						bestScore = score;
						best = shape;
						bestColumn = column;
					}
				}
		}
		return new KeyValuePair<Map2D<bool>, int>(best, bestColumn);
	}

	/// <summary>
	/// A single true cell, used to ask whether one grid cell is free.
	/// </summary>
	static readonly Map2D<bool> Dot = new Map2D<bool>(1, 1) { cells = new[] { true } };

	static Map2D<bool> Turned(Map2D<bool> shape)
	{
		// Clones the cells so rotating the copy leaves the input map untouched.
		Map2D<bool> turned = new Map2D<bool>(shape.rows, shape.columns) { cells = (bool[])shape.cells.Clone() };
		turned.RotateRight();
		return turned;
	}

	[Fact]
	public void StackingPlayedWellEarnsThePlanThenContinueLoadsNavigator2()
	{
		Play.Start("Stacking", 1);
		Assert.Contains("Stack the blocks in the hold.", Play.Screen());
		Play.Do("click Start game");
		Tetris.Piece current = null;
		KeyValuePair<Map2D<bool>, int> target = default(KeyValuePair<Map2D<bool>, int>);
		// Capped at 9000 steps in case the round never shows its result.
		for(int frame = 0; !Play.Screen().Contains("You stacked") && frame < 9000; frame++)
		{
			Tetris.Piece piece = Falling;
			if(piece == null)
			{
				Play.Do("frames 1");
				continue;
			}
			// Reference comparison: a target is chosen once per new piece, not every frame.
			if(piece != current)
			{
				current = piece;
				target = Choose(piece);
			}
			// Checking the column count as well tells apart shapes whose flattened cells are
			// equal. For example, a 1x4 and a 4x1 bar are both four trues.
			if(!Shape(piece).cells.SequenceEqual(target.Key.cells) || piece.blocks.columns != target.Key.columns)
				Play.Do(Keys("UpArrow", 1));
			else if(piece.column != target.Value)
				Play.Do(Keys(piece.column < target.Value ? "RightArrow" : "LeftArrow", 1));
			else
				Play.Do(Keys("DownArrow", 1));
		}
		int stacked = int.Parse(Regex.Match(Play.Screen(), @"You stacked (\d+) blocks\.").Groups[1].Value);
		Assert.True(stacked >= 18, "stacked " + stacked);
		// A first good round sets both the high score and the game score to the stacked count.
		Assert.Equal(stacked, Play.Var("stackingGameHighScore"));
		Assert.Equal(stacked, Play.Var("Stat_Score"));
		Assert.True(InfoController.get.IsVariableSet("ach_stackem"));
		Assert.True(InfoController.get.IsVariableSet("Inventory_PlanBrooks"));

		// Try again starts afresh; a worse round leaves the high score and the game score alone.
		Play.Do("click Try again", "frames 1");
		// After a restart only the four blocks of the first falling piece are drawn.
		Assert.Equal(4, FieldBlocks().Length);
		Assert.Contains("Label \"0\"", Play.Screen());
		Play.Do("wait 60");
		// An idle 60 s round stacks a single-digit count, lower than the earlier one.
		Assert.Matches(@"You stacked [0-9] blocks\.", Play.Screen());
		Assert.Equal(stacked, Play.Var("stackingGameHighScore"));
		Assert.Equal(stacked, Play.Var("Stat_Score"));
		Play.Do("click Continue");
		Assert.Equal("Navigator2", Application.loadedLevelName);
	}

	[Fact]
	public void StackingMovesStopAtTheCardTurnsAndLandedPiecesScoreUntilOneLandsAboveTheKillLine()
	{
		Play.Start("Stacking", 2);
		Play.Do("click Start game");
		Tetris.Piece piece = Falling;
		Assert.Equal(0, piece.row);
		Assert.True(piece.blocks.rows > piece.blocks.columns);
		Play.Do(Keys("LeftArrow", 8));
		// Eight left presses stop with the piece at column 2.
		Assert.Equal(2, piece.column);
		Play.Do(Keys("RightArrow", 12));
		// Twelve right presses stop with the piece's right edge at column 10.
		Assert.Equal(10, piece.column + piece.blocks.columns - 1);

		// Turned against the right wall the piece would not fit: it stays; one step left it turns.
		Map2D<bool> shape = Shape(piece);
		// A click at (140, 295) turns the piece.
		Play.Do("clickat 140 295", "frames 1");
		Assert.Equal(shape.cells, Shape(piece).cells);
		Assert.Equal(shape.columns, piece.blocks.columns);
		Play.Do(Keys("LeftArrow", 1));
		Play.Do("clickat 140 295", "frames 1");
		Assert.Equal(Turned(shape).cells, Shape(piece).cells);
		Assert.Equal(shape.rows, piece.blocks.columns);
		Assert.Equal(10, piece.column + piece.blocks.columns - 1);

		Play.Do(Keys("DownArrow", 16));
		int landedRow = piece.row;
		// After 16 down presses the piece has landed but is still the falling piece.
		Assert.Same(piece, Falling);
		Play.Do("wait 1");
		Assert.NotSame(piece, Falling);
		// One second later a new piece is falling and the old one has kept its landed row.
		Assert.Equal(landedRow, piece.row);
		// Eight blocks are drawn: the landed piece and the new one.
		Assert.Equal(8, FieldBlocks().Length);
		Assert.Contains("Label \"1\"", Play.Screen());

		Play.Do("wait 60");
		int[] placed = FieldBlocks();
		int stacked = int.Parse(Regex.Match(Play.Screen(), @"You stacked (\d+) blocks\.").Groups[1].Value);
		// Every piece has four blocks. The count excludes one piece, per the test name the one
		// that landed above the kill line. For example, 24 drawn blocks mean 5 stacked.
		Assert.Equal(placed.Length / 4 - 1, stacked);
		// At least one block's top is above row 3, at y 155.
		Assert.Contains(placed, y => y < 65 + 3 * 30);
	}

	// ---- Mayhem ----------------------------------------------------------------------------

	static MayhemController Mayhem { get { return GameObject.Find("MayhemController").GetComponent<MayhemController>(); } }

	static IEnumerable<Transform> Live<T>() where T : MonoBehaviour
	{
		// Only objects whose private initDone flag is set count as live, so hats or pickups still
		// spawning are ignored.
		return GameObject.Find("DummyParent").GetComponentsInChildren<T>().Where(x => Field<bool>(x, "initDone")).Select(x => x.transform);
	}

	static float Nearest(Vector3 point)
	{
		// Gives 99 when no hat is live, so every point counts as far from hats.
		return Live<Mayhem_Hat>().Select(h => Vector2.Distance(h.position, point)).DefaultIfEmpty(99).Min();
	}

	static readonly Vector3[] corners = { new Vector3(20, 20), new Vector3(940, 20), new Vector3(20, 520), new Vector3(940, 520) };

	/// <summary>Waits a frame in the screen corner farthest from the live hats.</summary>
	static void Park()
	{
		Camera cam = Camera.main;
		// Command y runs downward from the top, so it is flipped for ScreenToWorldPoint; z 3 is
		// the depth from the camera. Picks the corner whose nearest live hat is farthest away.
		Vector3 best = corners.OrderByDescending(c => Nearest(cam.ScreenToWorldPoint(new Vector3(c.x, Screen.height - c.y, 3)))).First();
		Play.Do("mouse " + best.x + " " + best.y);
	}

	static void MoveTo(Transform target)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(target.position);
		// Flips y back to the commands' top-down screen coordinates. Two frames let the player
		// reach the point.
		Play.Do("mouse " + p.x + " " + (Screen.height - p.y), "frames 2");
	}

	[Fact]
	public void MayhemSixSmashedHatsWinThenContinueLoadsFortInt()
	{
		Play.Start("Mayhem", 1);
		Assert.Contains("Keep away from the hats.", Play.Screen());
		Play.Do("click Start game");
		// Starts at -10 so the first smash does not wait out a buff timer.
		float buffed = -10;
		for(int smash = 1; smash <= 6; smash++)
		{
			// A live pickup with no live hat beside it, then a live hat; the last buff's timer must have
			// run out, or it ends the new one.
			for(int frame = 0; frame < 600 && (Time.time < buffed + 3.1f || !Live<Mayhem_Pickup_Rights>().Any(p => Nearest(p.position) > 0.8f)); frame++)
				Park();
			// The same kind of pickup the wait loop looked for: more than 0.8 world units from
			// every live hat.
			Transform pickup = Live<Mayhem_Pickup_Rights>().First(p => Nearest(p.position) > 0.8f);
			MoveTo(pickup);
			MoveTo(Live<Mayhem_Hat>().First());
			Assert.Equal(smash, Mayhem.score);
			// Records when this buff began, so the next smash waits 3.1 s past it.
			buffed = Time.time;
		}
		Assert.Contains("Well done, you smashed enough hats!", Play.Screen());
		// The spawned objects' parent is gone once the game is won.
		Assert.Null(GameObject.Find("DummyParent"));
		Play.Do("click Continue");
		Assert.Equal("Fort_Int", Application.loadedLevelName);
		Assert.True(InfoController.get.IsVariableSet("Minigame_Mayhem_Complete"));
	}

	[Fact]
	public void MayhemPlayerStaysInBoundsBlinkingHatsAreHarmlessAShieldSmashesOnceAndABareTouchLoses()
	{
		Play.Start("Mayhem", 1);
		Play.Do("click Start game", "mouse 0 0", "frames 1");
		Transform player = GameObject.Find("Player").transform;
		// Mouse at (0, 0) leaves the player clamped at (-3.8, 2.1, 0).
		Assert.Equal(new Vector3(-3.8f, 2.1f, 0), player.position);
		Play.Do("wait 1.5");
		GameObject[] hats = GameObject.Find("DummyParent").GetComponentsInChildren<Mayhem_Hat>().Select(h => h.gameObject).ToArray();
		Assert.Equal(3, hats.Length);
		// The != null check only runs a frame inside the Select. The result records whether the
		// first hat was visible in each of ten frames.
		bool[] shown = Enumerable.Range(0, 10).Select(i => Play.Do("frames 1") != null && hats[0].renderer.enabled).ToArray();
		Assert.Contains(true, shown);
		Assert.Contains(false, shown);
		Play.Do("mouseat Mayhem_Hat(Clone)", "frames 2");
		// Touching the hat while it blinks does not end the game.
		Assert.False(Mayhem.gameOver);

		Play.Do("mouse 940 520", "wait 4");
		// However they spin, the hats move on the play plane, inside the borders.
		Assert.All(GameObject.Find("DummyParent").GetComponentsInChildren<Mayhem_Hat>(), h =>
			Assert.True(h.transform.position.z == 0 && Mathf.Abs(h.transform.position.x) < 4.1f && Mathf.Abs(h.transform.position.y) < 2.4f));
		Play.Do("mouseat Mayhem_Pickup_Rights(Clone)", "frames 2");
		Assert.True(Mayhem.isBuffed);
		Assert.True(GameObject.Find("Shield").renderer.enabled);
		Play.Do("mouseat Mayhem_Hat(Clone)", "frames 2");
		Assert.Equal(1, Mayhem.score);
		// A destroyed UnityEngine.Object converts to false, so the first hat was smashed.
		Assert.False(hats[0]);
		Assert.True(Mayhem.losingShield);
		Play.Do("mouseat Mayhem_Hat(Clone)", "frames 2");
		Assert.Equal(1, Mayhem.score);
		// A second touch while the shield is being lost neither scores nor ends the game.
		Assert.False(Mayhem.gameOver);

		// After 1.5 s away, touching a hat without a shield ends the game.
		Play.Do("mouse 940 520", "wait 1.5", "mouseat Mayhem_Hat(Clone)", "frames 2");
		Assert.True(Mayhem.gameOver);
		Assert.Contains("A hat caught you", Play.Screen());
		Play.Do("click Try again", "frames 1");
		Assert.Equal("Mayhem", Application.loadedLevelName);
		Assert.Contains("Keep away from the hats.", Play.Screen());
		Assert.False(InfoController.get.IsVariableSet("Minigame_Mayhem_Complete"));
	}

	// ---- Memory ----------------------------------------------------------------------------

	static readonly string[] places = { "The Netherlands", "Gold Coast", "Curacao", "Suriname", "Sint Eustatius", "Slave Coast", "Brazil" };

	/// <summary>The place whose zone marker is shown, as the question shows it on the map.</summary>
	static string ShownPlace()
	{
		MemoryZone[] zones = GameObject.Find("MemoryController").GetComponent<MemoryController>().zones;
		// Maps the index of the first zone with a visible marker to places at that index.
		return places[System.Array.FindIndex(zones, z => z.zoneObject.renderer.enabled)];
	}

	static string[] Answers()
	{
		// Labels of the buttons drawn in the most recently recorded GUI frame.
		return GUIRecorder.lastFrame.Where(i => i.isButton).Select(i => i.text).ToArray();
	}

	[Fact]
	public void MemoryAllRightGivesTwentyFivePointsThenContinueLoadsFortExt()
	{
		Play.Start("Memory", 1);
		// 10.1 s covers the countdown; 3.6 s in, 6 s are still shown.
		Play.Do("click Start game", "wait 10.1");
		for(int question = 0; question < 5; question++)
		{
			string place = ShownPlace();
			Play.Do("click " + place, "frames 1");
			Assert.Contains("Correct!", Play.Screen());
			Play.Do("click Next question", "frames 2");
		}
		Assert.Contains("You answered 5 questions right and scored 25 points.", Play.Screen());
		// Set before Continue; the test expects the next scene to be Fort_Ext.
		InfoController.get.SetVariable("Minigame_Mayhem_Complete");
		Play.Do("click Continue");
		Assert.Equal("Fort_Ext", Application.loadedLevelName);
		Assert.Equal(25, Play.Var("Stat_Score"));
		Assert.True(InfoController.get.IsVariableSet("Minigame_Memory_HighScore"));
		Assert.True(InfoController.get.IsVariableSet("Inventory_Humanrights"));
	}

	[Fact]
	public void MemoryCountsDownThenAsksFiveDifferentZonesWithFourDifferentAnswersAndScoresOnlyRightOnes()
	{
		// Seed 10 asks Curacao and Sint Eustatius and offers each as an early wrong answer: the other never shows with it.
		Play.Start("Memory", 10);
		Play.Do("click Start game", "wait 3.6");
		Assert.Contains("Time left: 6", Play.Screen());
		// During the countdown every zone marker is shown.
		Assert.True(GameObject.Find("MemoryController").GetComponent<MemoryController>().zones.All(z => z.zoneObject.renderer.enabled));
		Play.Do("wait 6.5");
		List<string> asked = new List<string>();
		for(int question = 0; question < 5; question++)
		{
			string place = ShownPlace();
			string[] answers = Answers();
			asked.Add(place);
			Assert.Equal(4, answers.Distinct().Count());
			Assert.Contains(place, answers);
			Assert.False(answers.Contains("Curacao") && answers.Contains("Sint Eustatius"));
			string wrong = answers.First(a => a != place);
			// Questions 0, 2 and 4 get the right answer and 1 and 3 a wrong one: 3 right for 15
			// points, so 5 points each.
			Play.Do("click " + (question % 2 == 0 ? place : wrong), "frames 1");
			string screen = Play.Screen();
			Assert.Contains(question % 2 == 0 ? "Correct!" : "Wrong!", screen);
			Assert.Contains("The right answer was: " + place, screen);
			Play.Do("click Next question", "frames 2");
		}
		Assert.Equal(5, asked.Distinct().Count());
		Assert.Contains("Curacao", asked);
		Assert.Contains("Sint Eustatius", asked);
		Assert.Contains("You answered 3 questions right and scored 15 points.", Play.Screen());
	}
}
