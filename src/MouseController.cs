/*
 * Each frame after Update, unless a modal GUI block is open, casts a ray from the mouse into the
 * world. On a left press, or on every held frame when treatMouseHoldAsClick is set, it builds a
 * Click and offers it to the enabled IClickable components on the hit collider; if none takes it,
 * the subclass's ProcessMiss handles it. The cursor is then taken from the first clickable that
 * has one, else from ProcessCursorMiss. OnGUI draws that cursor when the software cursor option is
 * on.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class MouseController : MonoBehaviour {
	public class Click {
		public Ray mouseRay;
		public bool doubleClick;
		
		public Click(Ray mouseRay, bool doubleClick) {
			this.mouseRay = mouseRay;
			this.doubleClick = doubleClick;
		}
	}
	
	public const float doubleClickTime = 0.3f;
	
	private static MouseController instance;
	public static MouseController get {
		get { return instance; }
	}
	
	public MouseCursor normalCursor;
	public MouseCursor walkCursor;
	public bool treatMouseHoldAsClick = false;
	
	protected Click lastClick;
	protected CursorInfo cursor;
	
	/// <summary>
	/// Starting at negative infinity keeps the first press from ever counting as a double click.
	/// </summary>
	private float lastPressTime = float.NegativeInfinity;
	private bool pressIsDoubleClick = false;
	
	void Awake() {
		instance = this;
		Init();
	}
	
	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}
	
	protected virtual void Init() {
		cursor = normalCursor != null ? normalCursor.info : null;
	}
	
	void LateUpdate() {
		// While a modal block (a notification, the in-game menu) is open the world takes no clicks.
		if(GUIController.exist && GUIController.get.modalOpen) {
			return;
		}
		
		// The player's own body (layer 10) and what ignores raycasts (layer 2) take no clicks.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		bool hitSomething = Physics.Raycast(ray, out hit, Mathf.Infinity, ~((1<<2) | (1<<10)));
		
		bool pressed = Input.GetMouseButtonDown(0);
		if(pressed) {
			// Presses at 1.00 s and then 1.25 s differ by 0.25 s, which is within 0.3 s, so the
			// second press is a double click.
			pressIsDoubleClick = Time.realtimeSinceStartup - lastPressTime <= doubleClickTime;
			lastPressTime = Time.realtimeSinceStartup;
		}
		// A held button yields a new Click every frame, each carrying the double-click flag of the
		// last real press.
		if(pressed || (treatMouseHoldAsClick && Input.GetMouseButton(0))) {
			lastClick = new Click(ray, pressIsDoubleClick);
			if(!hitSomething || !ProcessHit(hit, lastClick)) {
				ProcessMiss(lastClick);
			}
		}
		
		if(!hitSomething || !ProcessCursorHit(hit)) {
			ProcessCursorMiss(ray);
		}
	}
	
	void OnGUI() {
		if(Options.softwareCursor) {
			GUI.depth = -100;
			DrawCursor(cursor);
		}
	}
	
	protected void DrawCursor(CursorInfo info) {
		if(info == null || info.icon == null) {
			return;
		}
		Vector3 mouse = Input.mousePosition;
		// GUI coordinates grow downwards while mouse coordinates grow upwards, so y is flipped;
		// subtracting the offset puts the icon's hotspot on the mouse.
		GUI.DrawTexture(new Rect(mouse.x - info.offset.x, Screen.height - mouse.y - info.offset.y, info.icon.width, info.icon.height), info.icon);
	}
	
	protected virtual bool ProcessHit(RaycastHit hit, Click click) {
		foreach(IClickable clickable in GetClickables(hit)) {
			if(clickable.Click()) {
				return true;
			}
		}
		return false;
	}
	
	protected abstract void ProcessMiss(Click click);
	
	protected virtual bool ProcessCursorHit(RaycastHit hit) {
		foreach(IClickable clickable in GetClickables(hit)) {
			if(clickable.cursor != null) {
				// When several clickables have a cursor, the first in component order wins.
				cursor = clickable.cursor.info;
				return true;
			}
		}
		return false;
	}
	
	protected abstract void ProcessCursorMiss(Ray ray);
	
	private List<IClickable> GetClickables(RaycastHit hit) {
		List<IClickable> clickables = new List<IClickable>();
		foreach(Component component in hit.collider.gameObject.GetComponents(typeof(MonoBehaviour))) {
			IClickable clickable = component as IClickable;
			if(clickable != null && clickable.enabled) {
				clickables.Add(clickable);
			}
		}
		return clickables;
	}
}
