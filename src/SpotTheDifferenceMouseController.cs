using UnityEngine;
using System.Collections;

/// <summary>
/// Mouse and single-touch input for the spot-the-difference minigame. A hit on a DifferenceBlock
/// forwards the click to it, and any other hit costs points and flashes the mistake cursor.
/// </summary>
public class SpotTheDifferenceMouseController : MouseController {
	private float lastClickTime;	/// The last time the user clicked on an item. Used to prevent clicks in rapid succession
	private SpotTheDifferenceController controllerScript;	/// Store the controller script.
	public Texture2D mistakeCursor;	/// The cursor to show when the user makes a mistake.
	public Texture2D correctCursor;	/// The cursor to show when the user correctly identifies a change.
	private bool showingCorrect = false;	/// Controls whether the correct cursor is showing.
	private bool showingWrong = false;	/// Controls whether the wrong cursor is showing.
	private float reloadTime = 0.5f;	/// The time in seconds it takes for the cursor to revert from correct/wrong to the normal.
	private bool drawDualCursor = false;	/// determines if the dual cursor should be drawn.
	public Texture2D dualCursorImage;	/// The cursor image for the dual cursor.
	
	//offsets for each of our cursors.
	public Vector2 mistakeCursorOffset = Vector2.zero;
	public Vector2 correctCursorOffset = Vector2.zero;
	public Vector2 dualCursorOffset = Vector2.zero;
	
	void Update () {
		if (Input.touchCount == 1) {
			controllerScript = GameObject.Find ("SpotTheDifferenceController").GetComponent (typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
			if (controllerScript.IsGameOver ()) {return;}
			// Both touch and mouse paths share lastClickTime, so clicks are ignored for reloadTime
			// (0.5s) after the last counted one.
			if (lastClickTime + reloadTime > Time.time) { return; }	//don't allow clicking until the time interval has passed.
			RaycastHit hit;
			Ray ray = CameraController.get.orthographicCameras[0].ScreenPointToRay(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 0));
			if (Physics.Raycast (ray,out hit)) {
				if (hit.collider.gameObject.GetComponent(typeof(DifferenceBlock)) != null) {
					DifferenceBlock diff = hit.collider.gameObject.GetComponent(typeof(DifferenceBlock)) as DifferenceBlock;
					diff.Clicked();
				} else {
					controllerScript.SubtractPoints();
					ShowWrong();
				}
				// Only a click that hits a collider starts the cooldown, so clicks on empty space
				// never block the next one.
				lastClickTime = Time.time;
			}
		}
	}

	protected override bool ProcessHit (RaycastHit hit, Click click) {
		controllerScript = GameObject.Find ("SpotTheDifferenceController").GetComponent (typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
		// Unlike the touch path, mouse clicks are also ignored while isGameRunning is false.
		if (controllerScript.IsGameOver () || !controllerScript.isGameRunning) {return false;}
		if (lastClickTime + reloadTime > Time.time) { return false; }
		if (hit.collider.gameObject.GetComponent(typeof(DifferenceBlock)) != null) {
			DifferenceBlock diff = hit.collider.gameObject.GetComponent(typeof(DifferenceBlock)) as DifferenceBlock;
			diff.Clicked ();
		} else {
			controllerScript.SubtractPoints();
			ShowWrong ();
		}
		lastClickTime = Time.time;
		// Always returns false, whether the click hit a block or cost points.
		return false;
	}
	
	protected override void ProcessMiss (Click click) {}
	
	protected override bool ProcessCursorHit (RaycastHit hit) {
		// Offsets are negated here but added as-is in DrawDualCursor, so one inspector value
		// serves both drawing paths.
		CursorInfo mistakeInfo = new CursorInfo(mistakeCursor, -mistakeCursorOffset);
		CursorInfo correctInfo = new CursorInfo(correctCursor, -correctCursorOffset);
		
		if (showingCorrect) {
			cursor = correctInfo;
		} else if (showingWrong) {
			cursor = mistakeInfo;
		} else {
			// The normal cursor info is copied, and then its icon and offset are replaced with the
			// dual cursor image.
			cursor = MouseController.get.normalCursor.info;
			cursor.icon = dualCursorImage;
			cursor.offset = -dualCursorOffset;
		}
		
		return false;
	}
	
	protected override void ProcessCursorMiss (Ray ray) {}
	
	/// <summary>
	/// Calling this function will show the user the cursor correct image.
	/// Calling it multiple times in rapid succession should account for this.
	/// </summary>
	public void ShowCorrect () {
		// Each call starts a separate coroutine. An earlier one still waiting can clear
		// showingCorrect before the newest reloadTime has passed.
		StartCoroutine("DoShowCorrect");
	}
	
	public void ShowWrong () {
		StartCoroutine("DoShowWrong");
	}
	
	IEnumerator DoShowCorrect () {
		showingCorrect = true;
		yield return new WaitForSeconds(reloadTime);
		showingCorrect = false;
	}
	
	IEnumerator DoShowWrong () {
		showingWrong = true;
		yield return new WaitForSeconds(reloadTime);
		showingWrong = false;
	}
	
	public void StartDrawDualCursor () {
		drawDualCursor = true;
	}
	
	void OnGUI () {
		GUI.depth = -100;
		// On iPhone the cursor is drawn only while a correct or wrong flash is showing.
		if (Application.platform == RuntimePlatform.IPhonePlayer && !showingCorrect && !showingWrong) { return; }
		if (Options.softwareCursor) {
			DrawCursor(cursor);
		}
		
		controllerScript = GameObject.Find ("SpotTheDifferenceController").GetComponent (typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
		if (drawDualCursor && !controllerScript.IsGameOver()) {
			DrawDualCursor();
		}
	}
	
	protected void DrawDualCursor () {
		// Nothing is drawn while the mouse is outside the window.
		if (Input.mousePosition.x < 0 || Input.mousePosition.x > Screen.width || Input.mousePosition.y < 0 || Input.mousePosition.y > Screen.height) {return;}
		Vector3 mousePos = Input.mousePosition;
		Vector2 drawingPosition = Vector2.zero;
		// The dual cursor mirrors the pointer into the other half of the screen. With a width of
		// 1024, x=100 draws at 612 and x=700 draws at 188. The y value is flipped because GUI
		// space starts at the top.
		if (mousePos.x < CameraController.get.screenWidth / 2f) {
			drawingPosition.x = mousePos.x + Screen.width / 2;
			drawingPosition.y = Screen.height - mousePos.y;
		} else {
			drawingPosition.x = mousePos.x - Screen.width / 2;
			drawingPosition.y = Screen.height - mousePos.y;
		}
		
		if (showingWrong) {
			GUI.DrawTexture(new Rect(drawingPosition.x + mistakeCursorOffset.x, drawingPosition.y + mistakeCursorOffset.y, mistakeCursor.width, mistakeCursor.height), mistakeCursor);
		} else if (showingCorrect) {
			GUI.DrawTexture(new Rect(drawingPosition.x + correctCursorOffset.x, drawingPosition.y + correctCursorOffset.y, correctCursor.width, correctCursor.height), correctCursor);
		} else {
			GUI.DrawTexture(new Rect(drawingPosition.x + dualCursorOffset.x, drawingPosition.y + dualCursorOffset.y, dualCursorImage.width, dualCursorImage.height), dualCursorImage);
		}
	}
}
