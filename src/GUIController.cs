using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Draws every GUI block of the game in depth order (lower depth first, so higher depths are drawn
/// on top), fades blocks in and out, raises processInput once a frame and shows modal
/// notifications and windows. A modal block takes the input from every block drawn under it.
/// </summary>
public class GUIController : MonoBehaviour
{
	public delegate void DrawCustomBlock(GUIBlock block);

	public class GUIBlock
	{
		/// <summary>
		/// Draw order; blocks of equal depth are drawn in the order they were shown.
		/// </summary>
		public int depth = 0;

		/// <summary>
		/// Opacity of the block, applied through GUI.color while it is drawn.
		/// </summary>
		public float alpha = 1.0f;

		internal GUIController controller;
		internal DrawCustomBlock draw;
		internal int order;
		internal bool modal;
		internal bool waiting;
		internal bool closing;
		internal float fadeSpeed;
		internal Notification notification;

		/// <summary>
		/// False once the block is closing or while a modal block (a notification, a modal window)
		/// is drawn above it.
		/// </summary>
		public bool processInput {
			get {
				return controller.TakesInput(this);
			}
		}
	}

	public abstract class BaseWindow
	{
		internal GUIBlock block;
		internal int windowID;
		private Rect windowRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);

		protected abstract void DoWindow(int id);

		internal void Draw(GUIBlock block)
		{
			// The window sizes itself to its layout and is kept in the middle of the screen.
			windowRect = GUILayout.Window(windowID, windowRect, DoWindow, string.Empty);
			windowRect.x = (Screen.width - windowRect.width) / 2.0f;
			windowRect.y = (Screen.height - windowRect.height) / 2.0f;
		}
	}

	private const int windowDepth = 100;
	private const int notificationDepth = 200;

	private static GUIController instance = null;

	/// <summary>
	/// Raised once a frame, except while a notification or modal window waits for the user.
	/// </summary>
	public event ProcessInput processInput;

	private List<GUIBlock> blocks = new List<GUIBlock>();
	private int nextOrder = 0;
	private int nextWindowID = 0;

	private float screenAlpha = 1.0f;
	private float screenFadeSpeed = 0.0f;
	private float lastRealtime;

	public static GUIController get {
		get {
			if(instance == null) {
				GameObject go = new GameObject("GUIController");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<GUIController>();
			}
			return instance;
		}
	}

	public static bool exist {
		get {
			return instance != null;
		}
	}

	/// <summary>
	/// True while a notification or a modal window is open.
	/// </summary>
	public bool waitingForUser {
		get {
			foreach(GUIBlock block in blocks) {
				if(block.waiting && !block.closing) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// True while a modal block is open: a notification, a modal window or a block shown as modal.
	/// </summary>
	public bool modalOpen {
		get {
			foreach(GUIBlock block in blocks) {
				if(block.modal && !block.closing) {
					return true;
				}
			}
			return false;
		}
	}

	// ------------------------------------------------------------------------------------------

	public GUIBlock ShowBlock(DrawCustomBlock draw)
	{
		return ShowBlock(draw, 0.0f, false);
	}

	public GUIBlock ShowBlock(DrawCustomBlock draw, float fadeTime)
	{
		return ShowBlock(draw, fadeTime, false);
	}

	public GUIBlock ShowBlock(DrawCustomBlock draw, bool modal)
	{
		return ShowBlock(draw, 0.0f, modal);
	}

	/// <summary>
	/// Shows a block drawn by draw every OnGUI until it is closed, fading its alpha from 0 to 1 over
	/// fadeTime seconds. A modal block takes the input from the blocks under it.
	/// </summary>
	public GUIBlock ShowBlock(DrawCustomBlock draw, float fadeTime, bool modal)
	{
		GUIBlock block = new GUIBlock();
		block.controller = this;
		block.draw = draw;
		block.order = nextOrder++;
		block.modal = modal;
		if(fadeTime > 0.0f) {
			block.alpha = 0.0f;
			block.fadeSpeed = 1.0f / fadeTime;
		}
		blocks.Add(block);
		return block;
	}

	public void CloseBlock(GUIBlock block)
	{
		CloseBlock(block, 0.0f);
	}

	/// <summary>
	/// Fades the block out over fadeTime seconds and then removes it; it takes no input while it
	/// fades. Closing a block that is not shown does nothing.
	/// </summary>
	public void CloseBlock(GUIBlock block, float fadeTime)
	{
		if(!blocks.Contains(block)) {
			return;
		}

		if(!block.closing) {
			block.closing = true;
			if(block.notification != null) {
				block.notification.Closed();
			}
		}

		if(fadeTime > 0.0f && block.alpha > 0.0f) {
			block.fadeSpeed = -block.alpha / fadeTime;
		}
		else {
			blocks.Remove(block);
		}
	}

	public GUIBlock ShowNotification(string text, params Notification.Option[] options)
	{
		return ShowNotification(text, null, options);
	}

	/// <summary>
	/// Shows a modal message box above every block; each of its buttons closes it and then runs
	/// the button's callback. Returns the notification's block, which CloseBlock also closes.
	/// </summary>
	public GUIBlock ShowNotification(string text, string title, params Notification.Option[] options)
	{
		Notification notification = new Notification(text, title, options);
		GUIBlock block = ShowBlock(notification.Draw, 0.0f, true);
		block.depth = notificationDepth;
		block.waiting = true;
		block.notification = notification;
		notification.Opened();
		return block;
	}

	/// <summary>
	/// Shows a window above the blocks; a modal window takes their input and makes the controller
	/// wait for the user until it is closed.
	/// </summary>
	public void ShowWindow(BaseWindow window, bool modal)
	{
		GUIBlock block = ShowBlock(window.Draw, 0.0f, modal);
		block.depth = windowDepth;
		block.waiting = modal;
		window.windowID = nextWindowID++;
		window.block = block;
	}

	public void CloseWindow(BaseWindow window)
	{
		CloseBlock(window.block);
	}

	/// <summary>
	/// Fades the whole GUI out or in over duration seconds (0 = at once), on top of each block's own
	/// alpha.
	/// </summary>
	public void Fade(FadeType fading, float duration)
	{
		float target = fading == FadeType.FADE_IN ? 1.0f : 0.0f;

		if(duration > 0.0f) {
			screenFadeSpeed = (target - screenAlpha) / duration;
		}
		else {
			screenAlpha = target;
			screenFadeSpeed = 0.0f;
		}
	}

	/// <summary>
	/// Closes every block drawn by owner and every notification with a button that calls owner.
	/// </summary>
	internal void CloseBlocksOf(object owner)
	{
		foreach(GUIBlock block in blocks.ToArray()) {
			if(block.draw.Target == owner || (block.notification != null && block.notification.Calls(owner))) {
				CloseBlock(block);
			}
		}
	}

	internal bool TakesInput(GUIBlock block)
	{
		if(block.closing || !blocks.Contains(block)) {
			return false;
		}
		foreach(GUIBlock other in blocks) {
			if(other.modal && !other.closing && CompareOrder(other, block) > 0) {
				return false;
			}
		}
		return true;
	}

	// ------------------------------------------------------------------------------------------

	private void Awake()
	{
		lastRealtime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		// Fades run on real time, so they go on while the game is paused.
		float now = Time.realtimeSinceStartup;
		float deltaTime = now - lastRealtime;
		lastRealtime = now;

		UpdateFades(deltaTime);

		if(!waitingForUser && processInput != null) {
			processInput();
		}
	}

	private void OnGUI()
	{
		GUISkin skin = Styles.get.skin;
		if(skin != null) {
			GUI.skin = skin;
		}

		foreach(GUIBlock block in SortedBlocks()) {
			// A block closed by a block drawn before it in this pass is not drawn any more.
			if(blocks.Contains(block)) {
				GUI.color = new Color(1.0f, 1.0f, 1.0f, block.alpha * screenAlpha);
				GUI.enabled = TakesInput(block);
				block.draw(block);
			}
		}

		GUI.color = Color.white;
		GUI.enabled = true;
	}

	private void UpdateFades(float deltaTime)
	{
		foreach(GUIBlock block in blocks.ToArray()) {
			if(block.fadeSpeed != 0.0f) {
				block.alpha = Mathf.Clamp01(block.alpha + block.fadeSpeed * deltaTime);
				if(block.fadeSpeed > 0.0f && block.alpha >= 1.0f) {
					block.fadeSpeed = 0.0f;
				}
				else if(block.fadeSpeed < 0.0f && block.alpha <= 0.0f) {
					// Only closing blocks fade out.
					blocks.Remove(block);
				}
			}
		}

		if(screenFadeSpeed != 0.0f) {
			screenAlpha = Mathf.Clamp01(screenAlpha + screenFadeSpeed * deltaTime);
			if((screenFadeSpeed > 0.0f && screenAlpha >= 1.0f) || (screenFadeSpeed < 0.0f && screenAlpha <= 0.0f)) {
				screenFadeSpeed = 0.0f;
			}
		}
	}

	private List<GUIBlock> SortedBlocks()
	{
		List<GUIBlock> sorted = new List<GUIBlock>(blocks);
		sorted.Sort(CompareOrder);
		return sorted;
	}

	private static int CompareOrder(GUIBlock a, GUIBlock b)
	{
		if(a.depth != b.depth) {
			return a.depth.CompareTo(b.depth);
		}
		return a.order.CompareTo(b.order);
	}
}
