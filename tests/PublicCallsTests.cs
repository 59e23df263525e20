/*
 * Calls game classes directly, without the command host: Tetris piece templates and rotation,
 * copying inventory items into edit-mode templates, navigation path smoothing and storage,
 * key-string shifting and formatting, and merging child meshes. Each test class builds its own
 * objects through small static helpers and reads the results back through public members. The
 * inventory test reaches one non-public method by reflection. Several tests call Engine.Reset
 * first. The mesh test needs one Engine.Step before the merged mesh exists.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Calls the editor side of the game makes directly: piece templates, inventory import, paths, keys, mesh merge.</summary>
public class PublicCallsTetrisTests
{
	/// <summary>
	/// Row-major cells of a 3x2 grid; a null marks an empty shape cell, so the shape below has four
	/// filled cells.
	/// </summary>
	static readonly string[] cellNames = { "a", null, "b", null, "c", "d" };

	// a .
	// b .
	// c d
	static TetrisController.PieceTemplate LShape()
	{
		TetrisController.PieceTemplate template = new TetrisController.PieceTemplate();
		// The shape is true wherever a name is given, so only those cells should carry blocks in a
		// built piece.
		template.shape = new TetrisController.BoolMap { rows = 3, columns = 2, cells = cellNames.Select(n => n != null).ToArray() };
		// The texture map still needs one texture per cell, so empty cells get a placeholder name;
		// the piece must drop them, which Layout shows as ".".
		template.blocks = new TetrisController.TextureMap { rows = 3, columns = 2, cells = cellNames.Select(n => new Texture2D(8, 8) { name = n ?? "unused" }).ToArray() };
		return template;
	}

	/// <summary>
	/// Renders a piece row by row, joining rows with "/" and writing "." for an empty cell or the
	/// block's texture name, so "a./b./cd" is the L shape above.
	/// </summary>
	static string Layout(Tetris.Piece piece)
	{
		List<string> rows = new List<string>();
		for(int row = 0; row < piece.blocks.rows; row++)
		{
			string text = string.Empty;
			for(int column = 0; column < piece.blocks.columns; column++)
				text += piece.blocks[row, column] == null ? "." : piece.blocks[row, column].texture.name;
			rows.Add(text);
		}
		return string.Join("/", rows);
	}

	static TetrisController Controller(params TetrisController.PieceTemplate[] templates)
	{
		TetrisController controller = new GameObject("PublicCallsTetris").AddComponent<TetrisController>();
		// Sets the backing array directly, so the test controls exact references, including
		// duplicates.
		controller._pieceTemplates = templates;
		return controller;
	}

	[Fact]
	public void CreateAppendsAnEmptyTemplateAndDeleteRemovesEveryReference()
	{
		Engine.Reset(1);
		TetrisController.PieceTemplate a = LShape(), b = LShape(), c = LShape();
		TetrisController controller = Controller(a, b);

		// Appending keeps the existing templates by reference and adds a blank one whose shape has
		// zero rows.
		controller.CreateNewPieceTemplate();
		Assert.Equal(3, controller.pieceTemplates.Length);
		Assert.Same(a, controller.pieceTemplates[0]);
		Assert.Same(b, controller.pieceTemplates[1]);
		Assert.Equal(0, controller.pieceTemplates[2].shape.rows);

		// b appears twice here so the delete can be checked for removing every occurrence, not
		// just the first.
		controller._pieceTemplates = new[] { a, b, c, b };
		controller.DeletePieceTemplate(b);
		Assert.Equal(new[] { a, c }, controller.pieceTemplates);
	}

	[Fact]
	public void PieceTakesTheShapeCellsAndRotatesGridAndBlocksTogether()
	{
		Tetris.Piece piece = new Tetris.Piece(LShape());
		Assert.Equal("a./b./cd", Layout(piece));

		// One right turn rotates the grid clockwise: the left column read bottom-up, c b a,
		// becomes the top row, and each block's own rotation becomes 90.
		piece.RotateRight();
		Assert.Equal("cba/d..", Layout(piece));
		Assert.All(piece.blocks.Where(b => b != null), b => Assert.Equal(90, b.rotation));
		// Two left turns from 90 pass 0 and end at -90, giving the 180-degree opposite of the
		// right turn.
		piece.RotateLeft();
		piece.RotateLeft();
		Assert.Equal("..d/abc", Layout(piece));
		Assert.All(piece.blocks.Where(b => b != null), b => Assert.Equal(-90, b.rotation));

		// A lone block shows the wrap: four left turns return to 0, three right turns give 270,
		// and a fourth right turn gives 0 rather than 360.
		Tetris.Block block = new Tetris.Block(null);
		for(int i = 0; i < 4; i++)
			block.RotateLeft();
		Assert.Equal(0, block.rotation);
		block.RotateRight();
		block.RotateRight();
		block.RotateRight();
		Assert.Equal(270, block.rotation);
		block.RotateRight();
		Assert.Equal(0, block.rotation);
	}

	[Fact]
	public void RandomPieceComesFromATemplateInOneOfFourMatchingOrientations()
	{
		Engine.Reset(3);
		// The expected grid for each block rotation a random piece can carry; the -180 entry is
		// the L shape turned upside down.
		Dictionary<int, string> layoutByAngle = new Dictionary<int, string> {
			{ 0, "a./b./cd" }, { 90, "cba/d.." }, { -90, "..d/abc" }, { -180, "dc/.b/.a" } };
		TetrisController.PieceTemplate single = new TetrisController.PieceTemplate { alive = true };
		single.shape = new TetrisController.BoolMap { rows = 1, columns = 1, cells = new[] { true } };
		single.blocks = new TetrisController.TextureMap { rows = 1, columns = 1, cells = new[] { new Texture2D(8, 8) { name = "s" } } };
		TetrisController controller = Controller(LShape(), single);

		HashSet<int> angles = new HashSet<int>();
		int singles = 0;
		// Sixty draws with the Engine.Reset above should reach both templates and all four
		// orientations of the L shape.
		for(int i = 0; i < 60; i++)
		{
			Tetris.Piece piece = controller.GetRandomPiece();
			// Only the one-cell template yields a single-row piece; it must keep the template's
			// alive flag, and its rotation is not checked.
			if(piece.blocks.rows == 1)
			{
				singles++;
				Assert.True(piece.alive);
				continue;
			}
			// Every block of a piece shares one rotation, so the first non-empty block gives the
			// orientation, which must match the grid layout.
			int angle = piece.blocks.First(b => b != null).rotation;
			Assert.Equal(layoutByAngle[angle], Layout(piece));
			angles.Add(angle);
		}
		Assert.Equal(4, angles.Count);
		// Both templates must be drawn at least once, so the count of single pieces lies strictly
		// between 0 and 60.
		Assert.InRange(singles, 1, 59);
	}
}

public class PublicCallsTemplateInventoryTests
{
	[Fact]
	public void ImportAppendsACloneOfEveryInventoryItem()
	{
		Engine.Reset(1);
		InventoryController inventory = new GameObject("PublicCallsInventory").AddComponent<InventoryController>();
		Texture2D goggles = new Texture2D(8, 8) { name = "Goggles" };
		inventory.items = new[] {
			new InventoryItem { name = "Goggles", image = goggles, interactions = new[] { new BaseItem.Interaction { other = "Inventory_Rope", signal = "s_tie" } } },
			new InventoryItem { name = "Rope" } };
		// Registering under these resource paths is what lets the controllers' get accessors find
		// these instances.
		Resources.Register("PlayingHistory/InventoryController", inventory);
		TemplateInventoryController templates = new GameObject("PublicCallsTemplates").AddComponent<TemplateInventoryController>();
		templates.items = new[] { new TemplateInventoryItem { name = "Old" } };
		Resources.Register("PlayingHistory/EditMode/TemplateInventoryController", templates);

		// The import method is not public, so it is invoked by reflection on the registered
		// template controller.
		typeof(TemplateInventoryController).GetMethod("ImportItemFromInventoryController", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
			.Invoke(TemplateInventoryController.get, null);

		// Imported items are appended after the existing template, in inventory order.
		Assert.Equal(new[] { "Old", "Goggles", "Rope" }, templates.items.Select(i => i.name));
		TemplateInventoryItem imported = templates.items[1];
		// The image is shared by reference, and the code name is "Inventory_" followed by the item
		// name.
		Assert.Same(goggles, imported.image);
		Assert.Equal("Inventory_Goggles", imported.codeName);
		BaseItem.Interaction interaction = Assert.Single(imported.interactions);
		// Interactions are copied into new objects with the same field values, so later edits to a
		// template leave the inventory item untouched.
		Assert.NotSame(inventory.items[0].interactions[0], interaction);
		Assert.Equal("Inventory_Rope", interaction.other);
		Assert.Equal("s_tie", interaction.signal);
		// An item with no interactions imports with an empty array, and the source inventory keeps
		// its two items.
		Assert.Empty(templates.items[2].interactions);
		Assert.Equal(2, inventory.items.Length);
	}
}

public class PublicCallsNavPathTests
{
	static NavNode Square(float x, float z)
	{
		// A unit square in the XZ plane with its lower corner at (x, z); the paths below run
		// through corridors of these squares.
		return new NavNode { corners = new[] { new Vector3(x, 0, z), new Vector3(x + 1, 0, z), new Vector3(x + 1, 0, z + 1), new Vector3(x, 0, z + 1) } };
	}

	/// <summary>
	/// A path needs its nodes added in corridor order and then PostProcess to reduce them to
	/// waypoints.
	/// </summary>
	static NavPath Path(Vector3 start, Vector3 end, params NavNode[] corridor)
	{
		NavPath path = new NavPath(start, end);
		foreach(NavNode node in corridor)
			path.AddNode(node);
		path.PostProcess();
		return path;
	}

	static Vector3 P(float x, float z) { return new Vector3(x, 0, z); }

	/// <summary>
	/// Enumerating a path yields its waypoints; the start point is not among them.
	/// </summary>
	static Vector3[] Points(NavPath path) { return path.Cast<Vector3>().ToArray(); }

	[Fact]
	public void StraightPathsHeadForTheEndPoint()
	{
		// With the three-argument constructor and true, the path is just the end point; a corridor
		// the straight line never leaves also reduces to the end point alone.
		Assert.Equal(new[] { P(3, 3) }, Points(new NavPath(P(0, 0), P(3, 3), true)));
		Assert.Equal(new[] { P(0.8f, 0.8f) }, Points(Path(P(0.2f, 0.2f), P(0.8f, 0.8f), Square(0, 0))));
		Assert.Equal(new[] { P(2.5f, 0.5f) }, Points(Path(P(0.5f, 0.5f), P(2.5f, 0.5f), Square(0, 0), Square(1, 0), Square(2, 0))));
	}

	// A staircase of unit squares from (0,0) up to (3,3), then up and right: the sight line must
	// turn at (1,1) and (2,2); when the end lies on that diagonal, (2,2) is on a line and dropped.
	static readonly NavNode[] stairs = {
		Square(0, 0), Square(1, 0), Square(1, 1), Square(2, 1), Square(2, 2), Square(2, 3), Square(3, 3) };

	[Fact]
	public void PostProcessKeepsCornersOnlyWhereTheSightLineLeavesTheCorridor()
	{
		Vector3 start = P(0.5f, 0.9f);
		// From (0.5, 0.9) the sight line to (3.5, 3.6) must bend at the inner corners (1,1) and
		// (2,2) before reaching the end.
		Assert.Equal(new[] { P(1, 1), P(2, 2), P(3.5f, 3.6f) }, Points(Path(start, P(3.5f, 3.6f), stairs)));

		// With the end at (3.5, 3.5), the points (1,1), (2,2) and (3.5,3.5) are collinear, so
		// (2,2) is dropped.
		NavPath diagonal = Path(start, P(3.5f, 3.5f), stairs);
		Assert.Equal(new[] { P(1, 1), P(3.5f, 3.5f) }, Points(diagonal));
		// The travel distance is sqrt(0.5² + 0.1²) = sqrt(0.26) from the start to (1,1), plus
		// 2.5·√2 along the diagonal, compared to 4 decimal places.
		Assert.Equal(Mathf.Sqrt(0.26f) + 2.5f * Mathf.Sqrt(2f), diagonal.GetTravelDistance(start), 4);
	}

	[Fact]
	public void StorageRoundTripKeepsTheWaypoints()
	{
		NavPath path = Path(P(0.5f, 0.9f), P(3.5f, 3.6f), stairs);
		// The restored path starts with zero points, so any matching waypoint must come from the
		// thawed storage data.
		NavPath restored = new NavPath(Vector3.zero, Vector3.zero);
		restored.storageData = (Hashtable)Store.Thaw(Store.Freeze(path.storageData));

		Assert.Equal(Points(path), Points(restored));
		Assert.Equal(path.GetTravelDistance(P(0, 0)), restored.GetTravelDistance(P(0, 0)));
	}
}

public class PublicCallsKeyStringTests
{
	[Fact]
	public void IncreaseCharValueShiftsWithinTheSetAndWraps()
	{
		// Each character moves by the given amount within KeyString.AllowedChars: A→B, B→C and
		// Z→3, so 3 follows Z in that set.
		Assert.Equal("BC3", KeyString.IncreaseCharValue("ABZ", 1));
		Assert.Equal("A", KeyString.IncreaseCharValue("9", 1));
		// Wrapping works both ways: 9 + 1 gives A and A − 1 gives 9. A − 31 also gives 9, so the
		// set has 30 characters.
		Assert.Equal("9", KeyString.IncreaseCharValue("A", -1));
		Assert.Equal("9", KeyString.IncreaseCharValue("A", -31));
		string all = KeyString.AllowedChars;
		// Shifting the whole set forward by 47 and back by 47 restores it, so the shifts are
		// inverses across wraps.
		Assert.Equal(all, KeyString.IncreaseCharValue(KeyString.IncreaseCharValue(all, 47), -47));
	}

	[Fact]
	public void KeyNumberLengthIsTheBase30LengthOfTheLargestNumber()
	{
		Assert.Equal(5, KeyString.GetKeyNumberLength());
	}

	[Fact]
	public void HumanizeInsertsDashesThatDehumanizeRemoves()
	{
		string key = "ABCDEFGHJKLMN";
		// A 13-character key becomes groups of 5, 4 and 4 joined by dashes; Dehumanize strips them
		// back to the plain key.
		Assert.Equal("ABCDE-FGHJ-KLMN", KeyString.Humanize(key));
		Assert.Equal(key, KeyString.Dehumanize(KeyString.Humanize(key)));
	}
}

public class PublicCallsCombineChildrenTests
{
	/// <summary>
	/// A single triangle with indices 0,2,1; the merged index list below shows how the second copy
	/// is offset.
	/// </summary>
	static Mesh Triangle()
	{
		return new Mesh {
			vertices = new[] { new Vector3(0, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0) },
			normals = new[] { Vector3.back, Vector3.back, Vector3.back },
			triangles = new[] { 0, 2, 1 } };
	}

	/// <summary>
	/// Places a child at a local position with identity rotation and a uniform scale, with one
	/// triangle and one material.
	/// </summary>
	static MeshRenderer Child(Transform parent, Vector3 position, float scale, Material material)
	{
		GameObject child = new GameObject("PublicCallsPart");
		child.transform.parent = parent;
		child.transform.localPosition = position;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one * scale;
		child.AddComponent<MeshFilter>().sharedMesh = Triangle();
		MeshRenderer renderer = child.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = new[] { material };
		return renderer;
	}

	[Fact]
	public void ChildrenSharingAMaterialMergeIntoOneMeshInTheParentsSpace()
	{
		Engine.Reset(1);
		Material stone = new Material(Shader.Find("Diffuse")) { name = "Stone" };
		Material wood = new Material(Shader.Find("Diffuse")) { name = "Wood" };
		GameObject wall = new GameObject("PublicCallsWall");
		wall.transform.position = new Vector3(10, 0, 0);
		// The parent is moved and turned, so vertices at its plain local coordinates prove the
		// merge works in the parent's space, not world space.
		wall.transform.rotation = Quaternion.Euler(0, 90, 0);
		MeshRenderer first = Child(wall.transform, new Vector3(1, 0, 0), 1, stone);
		MeshRenderer second = Child(wall.transform, new Vector3(0, 2, 0), 2, stone);
		wall.AddComponent<CombineChildren>();

		GameObject shed = new GameObject("PublicCallsShed");
		Child(shed.transform, Vector3.zero, 1, stone);
		Child(shed.transform, Vector3.zero, 1, wood);
		shed.AddComponent<CombineChildren>();
		// One engine step lets the CombineChildren components run before the meshes are read.
		Engine.Step();

		Mesh merged = wall.GetComponent<MeshFilter>().sharedMesh;
		// The first child adds (1,0,0) to the triangle, giving (1,0),(2,0),(1,1). The second
		// doubles it and adds (0,2,0), giving (0,2),(2,2),(0,4).
		Vector3[] expected = { P(1, 0), P(2, 0), P(1, 1), P(0, 2), P(2, 2), P(0, 4) };
		Assert.Equal(expected.Length, merged.vertices.Length);
		for(int i = 0; i < expected.Length; i++)
			Assert.True((merged.vertices[i] - expected[i]).magnitude < 1e-4f, "vertex " + i + " " + merged.vertices[i]);
		// The second triangle's indices 0,2,1 are shifted by the first mesh's 3 vertices, giving
		// 3,5,4.
		Assert.Equal(new[] { 0, 2, 1, 3, 5, 4 }, merged.triangles);
		// The merged children stop drawing; the parent draws the combined mesh with the shared
		// material.
		Assert.False(first.enabled || second.enabled);
		Assert.True(wall.renderer.enabled);
		Assert.Same(stone, wall.renderer.sharedMaterial);

		// With two materials the parent gets no mesh of its own; one "Combined mesh" child per
		// material holds that material's three vertices.
		Assert.Null(shed.GetComponent<MeshFilter>());
		string[] combined = shed.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Combined mesh")
			.Select(f => f.renderer.sharedMaterial.name + f.sharedMesh.vertices.Length).OrderBy(s => s).ToArray();
		Assert.Equal(new[] { "Stone3", "Wood3" }, combined);
	}

	static Vector3 P(float x, float y) { return new Vector3(x, y, 0); }
}
