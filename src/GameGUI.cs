/*
 * Builds the in-game overlay: a health side bar with a score button, conversation icons above
 * agents, trigger hints, an inventory strip, a quest tracker, and a pausing menu with score,
 * achievements and options/save/load pages. Each piece is a GUIController block that a Show method
 * opens, a Draw callback paints on every GUI pass, and a Hide method closes. The block field being
 * null marks the piece as hidden, so repeated Show or Hide calls do nothing. Init opens the
 * lasting blocks and starts a per-frame poll for newly picked-up items, and Clear closes them.
 * OnEnable hooks ProcessInput and the score and health change handlers, and OnDisable unhooks
 * them. Menu state (tab, side panel, scroll positions, selected achievement and savegame) lives in
 * fields that ResetMenu restores.
 */
using UnityEngine;
using System.Collections;

public class GameGUI : IngameGUI 
{
	// --- Health ---

	public Texture2D				healthBarOverlay;
	public Texture2D				healthBar;

	/// <summary>
	/// Handle of the open side bar block, or null while it is hidden; the other block fields in
	/// this class follow the same rule.
	/// </summary>
	protected GUIController.GUIBlock sideBarBlock;
	
	/// <summary>
	/// Blend factor from 0 to 1 toward GameInfo's flash colour. FlashHealthBar writes it and
	/// DrawSideBar reads it.
	/// </summary>
	private float					healthBarFlashLerp;
	/// <summary>
	/// Stays true while FlashHealthBar is running, so HealthChanged does not start a second flash
	/// on top of it.
	/// </summary>
	private bool					healthBarFlashing;

	// --- Icons ---

	protected GUIController.GUIBlock iconsBlock;

	// --- Conversation ---

	protected GUIController.GUIBlock conversationIconsBlock;

	public Texture2D				agentIcon;

	// --- Trigger Hint ---

	protected GUIController.GUIBlock triggerHintBlock;
	
	/// <summary>
	/// Snapshot that ShowTriggerHint takes when the hint block opens. It starts as an empty array,
	/// so DrawTriggerHint loops over nothing until the first snapshot.
	/// </summary>
	protected TriggerBox[]			triggerBoxes = new TriggerBox[0];
	
	// --- Inventory ---

	public Texture2D				inventoryEmptyOpen;
	/// <summary>
	/// DrawInventory picks one of these four as the button background, by whether any drawable item
	/// exists and whether the strip is open.
	/// </summary>
	public Texture2D				inventoryEmptyClosed;
	public Texture2D				inventoryNonemptyOpen;
	public Texture2D				inventoryNonemptyClosed;
	
	public GUIStyle					inventoryButton = new GUIStyle();

	/// <summary>
	/// Flipped by the inventory button in DrawInventory; when true, the item strip is drawn next to
	/// the button.
	/// </summary>
	protected bool					inventoryOpen = false;
	/// <summary>
	/// Scroll offset of the item strip; HideInventory sets it back to zero.
	/// </summary>
	protected Vector2				inventoryScroll = Vector2.zero;

	/// <summary>
	/// Text colour of the remaining-uses count drawn over the goggles item.
	/// </summary>
	public Color					numberColor = Color.white;

	protected GUIController.GUIBlock inventoryBlock;

	// --- Ingame Menu ---

	public Texture2D				menuBackground;

	public GUIStyle					menuTab = new GUIStyle();
	public GUIStyle					menuTabSelected = new GUIStyle();
	public GUIStyle					closeButton = new GUIStyle();

	/// <summary>
	/// The three menu tabs, drawn left to right in this order by DrawMenu.
	/// </summary>
	public enum MenuPlace { SCORE, ACHIEVEMENTS, OPTIONS };

	/// <summary>
	/// Current tab. ShowMenu sets it when the menu opens, and DrawTab sets it when a tab is
	/// clicked.
	/// </summary>
	protected MenuPlace				menuPlace = MenuPlace.SCORE;
	protected GUIController.GUIBlock menuBlock;

	protected Vector2				achievementTextScroll = Vector2.zero;
	protected Vector2				achievementsScroll = Vector2.zero;

	/// <summary>
	/// May be null; the achievements page then shows an empty title and text, and the arrow buttons
	/// ask GameInfo for neighbours of null.
	/// </summary>
	protected GameInfo.Achievement	selectedAchievement = null;

	/// <summary>
	/// Pages of the right-hand panel on the options tab.
	/// </summary>
	public enum SidePanelPlace { SAVE, LOAD, OPTIONS };

	public Texture2D				soundLow;
	public Texture2D				soundHigh;

	/// <summary>
	/// Starts on OPTIONS, and ResetMenu returns it there each time the menu closes or a tab is
	/// clicked.
	/// </summary>
	protected SidePanelPlace		sidePanelPlace = SidePanelPlace.OPTIONS;

	/// <summary>
	/// Index into the list InitMenu builds of resolutions of at least 960x540; it is 0 when the
	/// current resolution is not in that list.
	/// </summary>
	public int						selectedResolution = 0;
	/// <summary>
	/// Name typed or clicked on the save and load pages. ActuallyDoSave and DoLoad read it only
	/// when they run, so it must still hold the chosen name at that moment.
	/// </summary>
	protected string				selectedSavegame;
	protected Vector2				saveScroll = Vector2.zero;
	protected Vector2				questScroll = Vector2.zero;
	
	// --- Navigation Help ---

	public GUIStyle					navigationHelpButton = new GUIStyle();
	/// <summary>
	/// Seconds the trigger hints stay visible after the help button is clicked. With 0, the first
	/// ProcessInput pass with a positive frame time hides them again.
	/// </summary>
	public float					navigationHelpDelay = 0.0f;

	/// <summary>
	/// Set by the help button in DrawQuestTracker; while it is true, ProcessInput keeps the trigger
	/// hints shown and counts time up in showNavigationHelpTime.
	/// </summary>
	public bool						showNavigationHelp = false;
	public float					showNavigationHelpTime = 0.0f;

	// --- Quest Tracker ---

	protected GUIController.GUIBlock questTrackerBlock;
	
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	/// <summary>
	/// Gets the GameGUI singleton, if it exists.
	/// </summary>
	public static GameGUI get {
		get {
			// The as cast yields null when the shared instance is null or is another IngameGUI
			// type, so callers must check the result.
			return instance as GameGUI;
		}
	}
	
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	/// <summary>
	/// Initialize Game GUI.
	/// </summary>
	protected override void Init()
	{
		// Runs the base setup before any block is opened.
		base.Init();

		// Only these five blocks open here; the trigger hint and the menu open on demand from
		// ProcessInput and ToggleMenu.
		ShowSideBar();
		ShowIcons();
		ShowInventory();
		ShowQuestTracker();
		ShowConversationIcons();

		// The coroutine loops without end, checking once per frame for items that need their first
		// preview popup.
		StartCoroutine(CheckForNewInventoryItems());
	}
	
	/// <summary>
	/// Clears the GUI.
	/// </summary>
	public override void Clear()
	{
		// Each Hide method does nothing when its block is already closed, so Clear may be called
		// at any time.
		base.Clear();
		
		HideSideBar();
		HideIcons();
		HideInventory();
		HideQuestTracker();
		HideTriggerHint();
		HideConversationIcons();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		
		// ProcessInput runs each time GUIController raises processInput; OnDisable removes it
		// again.
		GUIController.get.processInput += ProcessInput;
		
		// Both handlers receive the variable's value before and after the change.
		InfoController.get.SubscribeToVariable("Stat_Score",		ScoreChanged);
		InfoController.get.SubscribeToVariable("Stat_Health",	HealthChanged);
	}
	
	protected override void OnDisable()
	{
		base.OnDisable();
		
		// The exist checks let OnDisable run even when a controller no longer exists, where
		// calling get would not be wanted.
		if(GUIController.exist) {
			GUIController.get.processInput -= ProcessInput;
		}
		
		if(InfoController.exist) {
			InfoController.get.UnsubscribeFromVariable("Stat_Score", 		ScoreChanged);
			InfoController.get.UnsubscribeFromVariable("Stat_Health",		HealthChanged);
		}
	}

	/// <summary>
	/// Processes the input and handles clicks on navigation on trigger hints.
	/// </summary>
	protected void ProcessInput()
	{
		// Counts time since the help button was clicked and ends the help display once the delay
		// is passed.
		if(showNavigationHelp) {
			showNavigationHelpTime += Time.deltaTime;
			if(showNavigationHelpTime > navigationHelpDelay) {
				showNavigationHelp = false;
			}
		}

		// A left click sends the current scene's trimmed escape signal, as Escape does, when a
		// mission is set and the signal is not empty.
		if(Input.GetMouseButtonDown(0) && MissionController.get.currentMission != null && Utilities.Trim(MissionController.get.currentMission.GetCurrentScenePrefabCollection().escapeSignal) != string.Empty) {
			GameController.get.SendSignal(Utilities.Trim(MissionController.get.currentMission.GetCurrentScenePrefabCollection().escapeSignal));
		}
		
		// Called every frame: the hints are shown while the hint key is held or help is active,
		// and hidden otherwise. Because Show does nothing while the block is open, triggerBoxes is
		// refreshed only when the hints are opened again.
		if(Options.GetKey("HintButton") || showNavigationHelp) {
			ShowTriggerHint();
		}
		else {
			HideTriggerHint();
		}
		
		// Escape sends the scene's escape signal when one is set; only when there is none does it
		// open or close the menu.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// ---------------------------
			// -- Toggle EscapeSignal   --
			// ---------------------------
			if(MissionController.get.currentMission != null && Utilities.Trim(MissionController.get.currentMission.GetCurrentScenePrefabCollection().escapeSignal) != string.Empty){
				GameController.get.SendSignal(Utilities.Trim(MissionController.get.currentMission.GetCurrentScenePrefabCollection().escapeSignal));
			}
			else{

				// Opens the menu on the options tab, or closes it when it is already open.
				ToggleMenu(MenuPlace.OPTIONS);
			}

		}
	}

	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	/// <summary>
	/// Shows the side bar (which contains the health bar).
	/// </summary>
	protected void ShowSideBar()
	{
		if(sideBarBlock == null) {
			sideBarBlock = GUIController.get.ShowBlock(DrawSideBar);
			// Depths used in this class: side bar, icons and inventory 19, quest tracker 9,
			// conversation icons and trigger hints 1, menu 20.
			sideBarBlock.depth = 19;
		}
	}
	
	/// <summary>
	/// Hide the side bar (which contains the health bar).
	/// </summary>
	protected void HideSideBar()
	{
		if(sideBarBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(sideBarBlock);
			sideBarBlock = null;
		}
	}
	
	/// <summary>
	/// Draws the side bar (which contains the health bar).
	/// </summary>
	/// <param name="block">Block.</param>
	protected void DrawSideBar(GUIController.GUIBlock block)
	{
		// Everything below is placed relative to the camera's screen rectangle.
		GUI.BeginGroup(CameraController.get.screenRect);
		
		// Health is read on a scale of 0 to 100 and clamped, so 150 gives 1 and -5 gives 0.
		float normalizedHealth = Mathf.Clamp01(GameInfo.get.health / 100.0f);
		
		// The bar's bottom stays at y = 200 and it grows up to 120 px. For example, health 50
		// gives n = 0.5, a top of 140 and a height of 60.
		Rect healthRect = new Rect(13.0f, 200.0f - 120.0f * normalizedHealth, 27.0f, 120.0f * normalizedHealth);
		// The texture keeps its full 120 px extent, with its bottom edge at the group's bottom (y
		// = 120n). The group clips it, so less of it shows as health drops.
		Rect healthSubRect = new Rect(0.0f, 120.0f * normalizedHealth, 27.0f, -120.0f);

		// The hue follows health: full health gives 160, clamped to 120; half gives 60; below 0.2
		// it is always 0.
		float hue = Mathf.Clamp(200.0f * normalizedHealth - 40.0f, 0.0f, 120.0f);
		
		// Remember old color
		Color c = GUI.color;

		// Change color
		GUI.color = Utilities.HSV2Color(hue, 1.0f, 1.0f);

		// Flash health bar if necessary
		GUI.color = Color.Lerp(GUI.color, GameInfo.get.healthBarFlashColor, healthBarFlashLerp);

		// Set alpha back to original value
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, c.a);

		// Draw healt bar
		if(healthBar) {
			GUI.BeginGroup(healthRect);
				GUI.DrawTexture(healthSubRect, healthBar, ScaleMode.ScaleAndCrop);
			GUI.EndGroup();
		}
		
		// Reset color
		GUI.color = c;

		// Draw overlay
		if(healthBarOverlay) {
			GUI.DrawTexture(new Rect(0.0f, 0.0f, healthBarOverlay.width, healthBarOverlay.height), healthBarOverlay, ScaleMode.ScaleToFit);
		}

		// A copy of the skin style, so centring the text does not change the shared NumberString
		// style.
		GUIStyle defaultStyle = new GUIStyle(GUI.skin.GetStyle("NumberString"));
		defaultStyle.alignment = TextAnchor.MiddleCenter;
		// The score is shown with the format ##0, rounded to a whole number (12.6 shows as 13).
		// Clicking it opens the menu on the score tab.
		if(GUI.Button(new Rect(0.0f, 0.0f, 93.0f, 71.0f), InfoController.get.GetVariable<float>("Stat_Score").ToString("##0"), defaultStyle)) {
			ToggleMenu(MenuPlace.SCORE);
		}

		GUI.EndGroup();
	}
	
	/// <summary>
	/// Flashes the health bar.
	/// </summary>
	protected IEnumerator FlashHealthBar()
	{
		// The blend rises from 0 to 1 and falls back at healthBarFlashSpeed per second; a speed of
		// 4 takes about 0.25 s each way.
		healthBarFlashLerp = 0.0f;
		healthBarFlashing = true;
		while(healthBarFlashLerp < 1.0f) {
			healthBarFlashLerp = Mathf.Min(healthBarFlashLerp + Time.deltaTime * GameInfo.get.healthBarFlashSpeed, 1.0f);
			yield return 0;
		}
		while(healthBarFlashLerp > 0.0f) {
			healthBarFlashLerp = Mathf.Max(healthBarFlashLerp - Time.deltaTime * GameInfo.get.healthBarFlashSpeed, 0.0f);
			yield return 0;
		}
		healthBarFlashing = false;
	}
	
	/// <summary>
	/// Handles health change.
	/// </summary>
	/// <param name="before">Before.</param>
	/// <param name="after">After.</param>
	protected void HealthChanged(float before, float after)
	{
		// Only a drop in health starts a flash, and further drops during a flash do not restart
		// it.
		if(after < before && !healthBarFlashing) {
			StartCoroutine(FlashHealthBar());
		}
	}
	
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	
	protected void ShowIcons()
	{
		if(iconsBlock == null) {
			iconsBlock = GUIController.get.ShowBlock(DrawIcons);
			// Same depth as the side bar and the inventory.
			iconsBlock.depth = 19;
		}
	}
	
	protected void HideIcons()
	{
		if(iconsBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(iconsBlock);
			iconsBlock = null;
		}
	}

	protected void DrawIcons(GUIController.GUIBlock block)
	{
		// Inset 15 px on each side, like the inventory and the quest tracker.
		Rect screenRect = Utilities.Shrink(CameraController.get.screenRect, 15.0f, 15.0f);
		
		GUI.BeginGroup(screenRect);
		
		GUILayout.BeginArea(new Rect(0.0f, 0.0f, screenRect.width, screenRect.height));

		GUILayout.EndArea();

		GUI.EndGroup();
	}
	
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	public void ShowConversationIcons()
	{
		if(conversationIconsBlock == null) {
			// Opened with different ShowBlock arguments from the other overlay blocks, and at
			// depth 1.
			conversationIconsBlock = GUIController.get.ShowBlock(DrawConversationIcons, 0f, false);
			conversationIconsBlock.depth = 1;
		}
	}

	public void HideConversationIcons()
	{
		if(conversationIconsBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(conversationIconsBlock);
			conversationIconsBlock = null;
		}
	}

	protected void DrawConversationIcons(GUIController.GUIBlock block)
	{
		// Nothing is drawn without an icon texture.
		if(agentIcon != null) {
			foreach(Agent agent in GameController.get.agents) {
				ConversationAgent conversationAgent = agent as ConversationAgent;
				
				// Only conversation agents with a puppet are used; the puppet must have a
				// Collider, because its height sets the icon's position.
				if (conversationAgent != null && conversationAgent.puppet != null) {
					Bounds bounds = conversationAgent.puppet.GetComponent<Collider>().bounds;
					// The icon is anchored at the agent's position, raised by the height of its
					// collider.
					Vector3 worldPosition = conversationAgent.realPosition + new Vector3(0,bounds.size.y,0);
					Vector3 position = CameraController.main.WorldToScreenPoint(worldPosition);
					
					// Do not draw icons for agents behind gui icons
					if(position.z > 0.0f) {
						// WorldToScreenPoint gives z > 0 only for points in front of the camera.
						// Agents of type PHAnachronisticConversationAgent never get an icon.
						bool pickup = !(conversationAgent is PHAnachronisticConversationAgent);
						Vector3 ray = CameraController.get.position - worldPosition;
						// Casts from the icon point toward the camera, ignoring layers 2 and 10.
						// Any hit tagged BlockCursor hides the icon.
						RaycastHit[] cols = Physics.RaycastAll(
							new Ray(worldPosition, ray), 
							ray.magnitude , 
							~((1<<2) | (1<<10))
							);
						foreach(RaycastHit hit in cols){
							if(hit.collider.tag == "BlockCursor"){
								pickup = false;
								break;
							}
						}

						if(pickup){
						
							// Screen points have their origin at the bottom left and GUI rects at
							// the top left. The icon is centred horizontally on the point, with
							// its bottom edge at the point.
							GUI.DrawTexture(
								new Rect(position.x - agentIcon.width / 2, Screen.height - (position.y + agentIcon.height), agentIcon.width, agentIcon.height), 
								agentIcon);
						}
					}
				}
			}
		}
	}

	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	protected void ShowTriggerHint()
	{
		if(triggerHintBlock == null) {
			// Trigger boxes that appear later are not seen until the hint block is closed and
			// opened again.
			triggerBoxes = FindObjectsOfType(typeof(TriggerBox)) as TriggerBox[];
			triggerHintBlock = GUIController.get.ShowBlock(DrawTriggerHint, 0f, true);
			triggerHintBlock.depth = 1;
		}
	}
	
	protected void HideTriggerHint()
	{
		if(triggerHintBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(triggerHintBlock);
			triggerHintBlock = null;
		}
	}
	
	protected void DrawTriggerHint(GUIController.GUIBlock block)
	{
		foreach(TriggerBox triggerBox in triggerBoxes) {
			// A destroyed box tests false here; only enabled, ready-to-fire boxes with a cursor
			// and showHint set get a hint.
			if(triggerBox && triggerBox.enabled && triggerBox.canFire && triggerBox.cursor != null && triggerBox.showHint) {
				// The hint is placed at the centre of the box's collider in world space.
				Vector3 worldPosition = triggerBox.transform.TransformPoint(triggerBox.collider.center);
				Vector3 position = CameraController.main.WorldToScreenPoint(worldPosition);
			
				CursorInfo info = triggerBox.cursor.info;
				
				// The y value is flipped into GUI space and moved down by a third of the screen
				// height. For example, with height 600, point y 300 and a 64 px icon: 600 - 300 -
				// 32 + 200 = 468. The rect is then clamped into the screen rect.
				Rect rect = new Rect(position.x - info.icon.width / 2, CameraController.get.screenRect.height - position.y - (info.icon.height / 2) + (CameraController.get.screenRect.height / 3.0f), info.icon.width, info.icon.height);
				rect = Utilities.Clamp(rect, CameraController.get.screenRect);
				GUI.DrawTexture(rect, info.icon);
			}
		}
	}
	
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	
	protected void ShowInventory()
	{
		if(inventoryBlock == null) {
			inventoryBlock = GUIController.get.ShowBlock(DrawInventory);
			inventoryBlock.depth = 19;
		}
	}
	
	protected void HideInventory()
	{
		if(inventoryBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(inventoryBlock);
			inventoryBlock = null;
			// Scrolling starts again at the start when the inventory is next shown.
			inventoryScroll = Vector2.zero;
		}
	}
	
	protected void DrawInventory(GUIController.GUIBlock block)
	{
		Rect screenRect = Utilities.Shrink(CameraController.get.screenRect, 15.0f, 15.0f);
		
		GUI.BeginGroup(screenRect);
		// The area is only as tall as the inventory button's fixed height.
		GUILayout.BeginArea(new Rect(0.0f, 0.0f, screenRect.width, inventoryButton.fixedHeight));
		GUILayout.BeginHorizontal();
		// The left 20% of the width stays empty, and the flexible space pushes the strip and the
		// button to the right.
		GUILayout.Space(screenRect.width * 0.2f);
		GUILayout.FlexibleSpace();

		if(inventoryOpen) {
			// The strip may use 80% of the width minus the button; with a width of 1000 and an 80
			// px button that is 720.
			float maxWidth = screenRect.width * 0.8f - inventoryButton.fixedWidth;
			
			inventoryScroll = GUILayout.BeginScrollView(inventoryScroll, GUILayout.MaxWidth(maxWidth));
			GUILayout.BeginHorizontal ();
			GUILayout.FlexibleSpace();
			DrawInventoryItems();
			GUILayout.EndHorizontal ();
			GUILayout.EndScrollView();
		}
		
		// oldOpen tells whether the button click in this pass changed the state. The inventory
		// counts as empty when no ordinary or template item is both unlocked and has an image,
		// which are the same items DrawInventoryItem skips.
		bool oldOpen = inventoryOpen;
		
		// Exclude templates
		bool empty = System.Array.TrueForAll(
			InventoryController.get.itemsCopy,
			item => !item.unlocked || item.image == null);
		// Include templates
		empty &= System.Array.TrueForAll(
			TemplateInventoryController.get.itemsCopy,
			item => !item.unlocked || item.image == null);

		// The tooltip text depends on whether the strip is open.
		string inventoryTooltip = inventoryOpen ? Local.STR["Inventory_Open_Tooltip"] : Local.STR["Inventory_Tooltip"];
		
		GUIStyle style = new GUIStyle(inventoryButton);
		if(empty) {
			style.normal.background = inventoryOpen ? inventoryEmptyOpen : inventoryEmptyClosed;
		}
		else {
			style.normal.background = inventoryOpen ? inventoryNonemptyOpen : inventoryNonemptyClosed;
		}
		// The button has no text, only the tooltip and the background chosen above.
		if(GUILayout.Button(new GUIContent(string.Empty, inventoryTooltip), style)) {
			inventoryOpen = !inventoryOpen;
		}
		
		// Play sound on open/close
		if(oldOpen != inventoryOpen) {
			// Deselect last selected item when opening inventory
			if(InventoryController.get.selectedItem != null) {
				InventoryController.get.selectedItem = null;
				// When an item is selected, the click only clears the selection and undoes the
				// toggle, so the strip keeps its state.
				inventoryOpen = !inventoryOpen;
			}

			if(oldOpen != inventoryOpen) {
				// Play the sound now if the inventory is still changing
				if(inventoryOpen) {
					AudioController.get.PlaySound("Open_inventory", AudioController.Volume(0.5f));
				}
				else {
					AudioController.get.PlaySound("Close_inventory", AudioController.Volume(0.5f));
				}
			}
		}
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		GUI.EndGroup();
	}
	
	protected void DrawInventoryItems()
	{
		// Every ordinary item is passed on; DrawInventoryItem itself skips items that are locked
		// or have no image.
		foreach(InventoryItem item in InventoryController.get.itemsCopy) {
			DrawInventoryItem(item);
		}
		foreach(TemplateInventoryItem item in TemplateInventoryController.get.itemsCopy) {
			// Template items are drawn only for the player's current template or for
			// TemplateID.Invalid.
			if(item.templateID == Player.get.templateID || item.templateID == TemplateID.Invalid) {
				DrawInventoryItem(item);
			}
		}
	}
	
	protected void DrawInventoryItem(InventoryItem item)
	{
		if(item.unlocked && item.image != null) {
			GUILayout.BeginVertical(GUILayout.ExpandWidth(false));
				GUILayout.FlexibleSpace();
				
				// The tooltip comes from the key codeName + "_Tooltip" when that key exists, and
				// is empty otherwise.
				GUIContent content = new GUIContent(item.image, Local.STR.ContainsKey(item.codeName + "_Tooltip") ? Local.STR[item.codeName + "_Tooltip"] : string.Empty);
				// The slot is exactly the size of the item's image.
				Rect r = GUILayoutUtility.GetRect(content, GUIStyle.none, GUILayout.Width(item.image.width), GUILayout.Height(item.image.height));

				// With nothing selected, a click selects the item. With an item selected, a click
				// calls UseWith on the clicked item and clears the selection, even when the
				// clicked item is the selected one.
				if(GUI.Button(r, content, GUIStyle.none)) {
					if(InventoryController.get.selectedItem != null) {
						InventoryController.get.selectedItem.UseWith(item);
						InventoryController.get.selectedItem = null;
					}
					else {
						InventoryController.get.selectedItem = item;
					}
				}

				// Draw uses on goggles
				if(item.codeName == "Inventory_Goggles") {
					GUIStyle headlineStyle = new GUIStyle(GUI.skin.label);
					headlineStyle.alignment = TextAnchor.LowerRight;
					headlineStyle.normal.textColor = numberColor;
					// The count comes from _AnachronisticUses, cut down to a whole number and
					// drawn at the lower right of the slot.
					GUI.Label(r, ((int)InfoController.get.GetVariable<float>("_AnachronisticUses")).ToString(), headlineStyle);
				}

				GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.Space(10.0f);
		}
	}
	
	/// <summary>
	/// Each frame, an item whose codeName variable is set but whose codeName + "_Popup" variable is
	/// not gets that flag set and a preview popup. This way each item's popup appears once for as
	/// long as the flag stays set.
	/// </summary>
	protected IEnumerator CheckForNewInventoryItems() {
		while(true) {
			System.Array.ForEach(InventoryController.get.items, item => {
				if(InfoController.get.IsVariableSet(item.codeName) && !InfoController.get.IsVariableSet(item.codeName + "_Popup")) {
					InfoController.get.SetVariable(item.codeName + "_Popup");
					ShowPreviewPopup(item);
				}
			});
			System.Array.ForEach(
				TemplateInventoryController.get.items,
				item => {
					if(InfoController.get.IsVariableSet(item.codeName) && !InfoController.get.IsVariableSet(item.codeName + "_Popup")) {
						InfoController.get.SetVariable(item.codeName + "_Popup");
						ShowPreviewPopup(item);
						// Only template items are also logged, with level name, item and current
						// quest, both to Tracker and to the Unity console.
						Tracker.LogEvent(
							Application.loadedLevelName + ":Picked_Up_Item:_" +item.codeName +"_On_Quest:_" +PHTracker.instance.currentQuest);
						Debug.Log(Application.loadedLevelName + ":Picked_Up_Item:_" +item.codeName +"_On_Quest:_" +PHTracker.instance.currentQuest);
					}
				});
			// Waits one frame before the next check.
			yield return 0;
		}
	}
	
	public void ShowPreviewPopup(IPreviewable previewObject)
	{
		ShowPreviewPopup(previewObject, null);
	}
	
	public void ShowPreviewPopup(IPreviewable previewObject, Callback onClose)
	{
		// Each call opens a new PreviewWindow through GUIController.
		GUIController.get.ShowWindow(new PreviewWindow(previewObject, onClose), true);
	}
	
	/// <summary>
	/// Popup with the object's image on the left and its description on the right. OK sends the
	/// signal "s_" + id, closes the window and then runs the optional callback.
	/// </summary>
	protected class PreviewWindow : GUIController.BaseWindow {
		protected IPreviewable previewObject;
		protected Callback onClose;
		
		public PreviewWindow(IPreviewable previewObject) : this(previewObject, null) {}
		
		/// <summary>
		/// Scroll offset of the description box, kept for the life of this window.
		/// </summary>
		protected Vector2 scroll = Vector2.zero;
		
		public PreviewWindow(IPreviewable previewObject, Callback onClose)
		{
			this.previewObject = previewObject;
			this.onClose = onClose;
		}
		
		protected override void DoWindow(int id)
		{
			Rect screenRect = CameraController.get.screenRect;
			GUIStyle style = new GUIStyle(GUI.skin.box);
			style.padding = new RectOffset();

			// portrait up to half the screen width
			float maxWidth = screenRect.width * 0.5f;
			// 80% of the screen height
			float maxHeight = screenRect.height * 0.8f;
		
			// Left half of popup
			GUILayout.BeginHorizontal();
			// Both halves are maxWidth/2 wide and maxHeight/2 tall; on a 1280x720 screen that is
			// 320 by 288.
			GUILayout.BeginVertical(GUI.skin.box, GUILayout.Width(maxWidth / 2.0f), GUILayout.Height(maxHeight / 2.0f));
			GUILayout.FlexibleSpace();

			// Item image
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(previewObject.previewImage != null) {
				// The image is capped at the box's inner size (minus the skin's box padding), and
				// ScaleToFit keeps its aspect ratio.
				Rect previewImageRect = GUILayoutUtility.GetRect(
					Mathf.Min(previewObject.previewImage.width, maxWidth / 2.0f - (GUI.skin.box.padding.left + GUI.skin.box.padding.right)), 
					Mathf.Min(previewObject.previewImage.height, maxHeight / 2.0f - (GUI.skin.box.padding.top + GUI.skin.box.padding.bottom)));
				GUI.DrawTexture(previewImageRect, previewObject.previewImage, ScaleMode.ScaleToFit);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			
			GUILayout.Space(5.0f);
			
			// Item description box
			GUILayout.BeginVertical(GUI.skin.box, GUILayout.Width(maxWidth / 2.0f), GUILayout.Height(maxHeight / 2.0f));
			scroll = GUILayout.BeginScrollView(scroll);
			GUILayout.Label(previewObject.description, GUILayout.ExpandWidth(true));
			GUILayout.EndScrollView();
			GUILayout.EndVertical();
			GUILayout.EndHorizontal();

			GUILayout.Space(5.0f);
			
			// OK Button
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(GUIUtilities.Button(Local.STR["OK"])) {
				// The signal goes out before the window closes, and the callback runs last.
				GameController.get.SendSignal("s_" + previewObject.id);

				GUIController.get.CloseWindow(this);
				if(onClose != null) {
					onClose();
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
		}
	}

	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	
	protected void ResetMenu() {
		// Called after the menu closes and on every tab click. The first achievement shown is the
		// one GameInfo returns as next after null.
		sidePanelPlace = SidePanelPlace.OPTIONS;
		questScroll = Vector2.zero;
		achievementTextScroll = Vector2.zero;
		achievementsScroll = Vector2.zero;
		selectedAchievement = GameInfo.get.GetNextAchievement(null);
		saveScroll = Vector2.zero;
		// Set to an empty string rather than null, so the save text field has a value.
		selectedSavegame = "";
	}
	
	protected void ShowMenu() {
		ShowMenu(MenuPlace.SCORE);
	}
	
	protected void ShowMenu(MenuPlace menuPlace) {
		if(menuBlock == null) {
			// Looping music under the name IngameMenuMusic; HideMenu stops it by that name.
			AudioController.get.PlaySound("IngameMenuMusic", "Track_2_End_SoftPiano16bit", AudioController.Loop(true));
			
			// The menu block sits at depth 20, and the game is paused while it is open.
			menuBlock = GUIController.get.ShowBlock(DrawMenu, true);
			menuBlock.depth = 20;
			GameController.get.PauseGame();
			
			// The tab is set only when the menu is newly opened; if it is already open, this call
			// changes nothing.
			this.menuPlace = menuPlace;
		}
	}
	
	protected void HideMenu() {
		if(menuBlock != null && GUIController.exist) {
			// Undoes ShowMenu step by step: music, block, pause.
			AudioController.get.StopSound("IngameMenuMusic");
			
			GUIController.get.CloseBlock(menuBlock);
			menuBlock = null;
			GameController.get.UnpauseGame();

			// Clears the menu state after closing, so the next opening starts fresh; the tab is
			// set again by ShowMenu.
			ResetMenu();
		}
	}
	
	protected void ToggleMenu() {
		ToggleMenu(MenuPlace.SCORE);
	}
	
	protected void ToggleMenu(MenuPlace menuPlace) {
		if(menuBlock == null) {
			// The menu does not open while GUIController is waiting for the user, and InitMenu
			// runs before the block is shown.
			if(!GUIController.get.waitingForUser) {
				InitMenu();
				ShowMenu(menuPlace);
			}
		}
		else {
			// An open menu closes only when its block is accepting input.
			if(menuBlock.processInput) {
				HideMenu();
			}
		}
	}
	
	protected void InitMenu() {
		// Resolutions smaller than 960x540 are skipped. If several filtered entries equal the
		// current resolution, the last match wins.
		selectedResolution = 0;
		System.Collections.Generic.List<Resolution> resolutions = new System.Collections.Generic.List<Resolution>();
		foreach(Resolution resolution in Screen.resolutions){
			if(resolution.width >= 960 && resolution.height >= 540){
				resolutions.Add(resolution);
			}
		}
		for(int i = 0; i < resolutions.Count; i++){
			if(System.Object.Equals(resolutions[i],Screen.currentResolution)){
				selectedResolution = i;
			}
		}
	}
	
	protected void DrawMenu(GUIController.GUIBlock block) {
		// Without a background nothing is drawn. The tab style's normal background must be set,
		// because its size is read here.
		if(menuBackground != null) {
			Rect screenRect = CameraController.get.screenRect;
			float tabWidth = menuTab.normal.background.width;
			float tabHeight = menuTab.normal.background.height;
			float backgroundWidth = menuBackground.width;
			float backgroundHeight = menuBackground.height + tabHeight;
			
			// The background and the tab row above it are centred together in the screen rect.
			float left = screenRect.x + (screenRect.width - backgroundWidth) / 2.0f;
			float top = screenRect.y + (screenRect.height - backgroundHeight) / 2.0f;
			
			// Three tabs and four equal gaps: a 900 px background and 200 px tabs give 75 px gaps,
			// with tabs at left + 75, 350 and 625.
			float space = (backgroundWidth - 3.0f * tabWidth) / 4.0f;
			
			Rect tab1 = new Rect(left + space, top, tabWidth, tabHeight);
			Rect tab2 = new Rect(tab1.x + tab1.width + space, top, tabWidth, tabHeight);
			Rect tab3 = new Rect(tab2.x + tab2.width + space, top, tabWidth, tabHeight);
			// The background starts below the tab row.
			Rect background = new Rect(left, top + tabHeight, backgroundWidth, menuBackground.height);

			// Background			
			GUI.DrawTexture(background, menuBackground);
			
			// Tabs
			DrawTab(tab1, Local.STR["ScoreTab"], MenuPlace.SCORE);
			DrawTab(tab2, Local.STR["AchievementsTab"], MenuPlace.ACHIEVEMENTS);
			DrawTab(tab3, Local.STR["OptionsTab"], MenuPlace.OPTIONS);

			// The page content is inset from the background by Shrink with 70 and 15.
			Rect contentRect = Utilities.Shrink(background, 70.0f, 15.0f);
			
			GUILayout.BeginArea(contentRect, GUI.skin.window);

			switch(menuPlace) {
				case MenuPlace.SCORE:
					DrawScoreScreen(contentRect);
					break;
				case MenuPlace.ACHIEVEMENTS:
					DrawAchievementsScreen(contentRect);
					break;
				case MenuPlace.OPTIONS:
					DrawOptionsScreen(contentRect);
					break;
				default:
					Debug.LogWarning(string.Format("Menu place {0} not implemented", menuPlace));
					break;
			}
			
			GUILayout.EndArea();
			
			// Close Button
			GUILayout.BeginArea(background);
			GUILayout.Space(15.0f);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if(GUILayout.Button(string.Empty, closeButton)) {
				HideMenu();
			}
			GUILayout.Space(15.0f);
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
		}
	}
	
	protected void DrawTab(Rect rect, string title, MenuPlace place) {
		bool selected = menuPlace == place;
		
		if(!selected) {
			// Tabs that are not selected start 3 px lower, so the selected tab stands taller.
			rect.yMin += 3.0f;
		}

		if(GUI.Button(rect, title, selected ? menuTabSelected : menuTab)) {
			AudioController.get.PlaySound("Button_tab");

			// Any tab click, even on the current tab, resets scroll positions, the selected
			// achievement and the side panel.
			ResetMenu();
			menuPlace = place;
		}
	}
	
	protected void DrawAchievementsScreen(Rect area) {
		GUILayout.BeginHorizontal();
			GUILayout.Space(60.0f);

			GUILayout.BeginVertical();
			GUILayout.Space(15.0f);
			// Each arrow is disabled when there is no neighbour in that direction, and GUI.enabled
			// is set back to true right after.
			GUI.enabled = GameInfo.get.GetPreviousAchievement(selectedAchievement) != null;
			if(GUIUtilities.Button(string.Empty, GUI.skin.GetStyle("ArrowLeft"))) {
				selectedAchievement = GameInfo.get.GetPreviousAchievement(selectedAchievement);
				achievementTextScroll = Vector2.zero;
			}
			GUI.enabled = true;
			GUILayout.EndVertical();

			// The achievement title is centred in a box that stretches across the row.
			GUILayout.BeginHorizontal(GUIUtilities.SetStretchWidthHeight(GUI.skin.box, true, false));
				GUILayout.FlexibleSpace();
				GUILayout.Label(selectedAchievement != null ? selectedAchievement.title : string.Empty, GUI.skin.GetStyle("Headline"));
				GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();

			GUILayout.BeginVertical();
			GUILayout.Space(15.0f);
			GUI.enabled = GameInfo.get.GetNextAchievement(selectedAchievement) != null;
			if(GUIUtilities.Button(string.Empty, GUI.skin.GetStyle("ArrowRight"))) {
				selectedAchievement = GameInfo.get.GetNextAchievement(selectedAchievement);
				achievementTextScroll = Vector2.zero;
			}
			GUI.enabled = true;
			GUILayout.EndVertical();

			GUILayout.Space(60.0f);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical(GUIUtilities.SetStretchWidthHeight(GUI.skin.box, true, true));
			achievementTextScroll = GUILayout.BeginScrollView(achievementTextScroll);
			GUILayout.Label(selectedAchievement != null ? selectedAchievement.text : string.Empty);
			GUILayout.EndScrollView();
		GUILayout.EndVertical();


		// ---
		
		float height = ComputeAchievementMedalHeight();
		
		// The medal strip's height is the tallest medal texture plus the scrollbar height.
		achievementsScroll = GUILayout.BeginScrollView(achievementsScroll, GUILayout.Height(height));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		foreach(GameInfo.Achievement current in GameInfo.get.achievements) {
			// Unlocked achievements show their texture and locked ones show their shadow; entries
			// with neither texture are skipped but still add spacing.
			Texture2D texture = current.unlocked ? current.texture : current.textureShadow;
			
			if(texture) {
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();

				Rect rect = GUILayoutUtility.GetRect(texture.width, texture.height, Styles.get.none);
				GUILayout.FlexibleSpace();
				GUILayout.EndVertical();

				// The selected medal is tinted with the highlight colour; the colour is then set
				// to white, not back to its earlier value.
				GUI.color = current == selectedAchievement ? GameInfo.get.archievementHighlightColor : Color.white;
				
				GUI.DrawTexture(rect, texture);
				GUI.color = Color.white;
			}
			
			GUILayout.FlexibleSpace();
		}
		GUILayout.EndHorizontal();
		GUILayout.EndScrollView();
	}
	
	protected float ComputeAchievementMedalHeight() {
		// Null entries and missing textures are skipped; with no textures at all, the result is
		// just the scrollbar height.
		float max = 0.0f;
		
		foreach(GameInfo.Achievement a in GameInfo.get.achievements) {
			if(a != null) {
				if(a.texture) {
					max = Mathf.Max(max, a.texture.height);
				}
				
				if(a.textureShadow) {
					max = Mathf.Max(max, a.textureShadow.height);
				}
			}
		}

		max += GUI.skin.horizontalScrollbar.fixedHeight;

		return max;
	}
	
	protected void DrawOptionsScreen(Rect area) {
		GUILayout.BeginHorizontal();
		// A left column a third of the width holds the option buttons; the side panel fills the
		// rest.
		GUILayout.BeginVertical(GUILayout.Width(area.width / 3.0f));
		DrawOptionsScreenOptions();
		GUILayout.EndVertical();
		GUILayout.Space(10.0f);
		
		GUILayout.BeginVertical(GUI.skin.box, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true));
		DrawOptionsScreenSidePanel(sidePanelPlace);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
	}
	
	public void DrawOptionsScreenOptions() {
		GUILayout.BeginHorizontal();
		GUILayout.Space(35.0f);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		// The button for the panel already shown is disabled.
		GUI.enabled = sidePanelPlace!=SidePanelPlace.SAVE;
		if(GUIUtilities.Button(Local.STR["SaveButton"], GUILayout.ExpandWidth(true))) {
			sidePanelPlace = SidePanelPlace.SAVE;
		}
		GUI.enabled = true;

		GUI.enabled = sidePanelPlace!=SidePanelPlace.LOAD;
		if(GUIUtilities.Button(Local.STR["LoadButton"], GUILayout.ExpandWidth(true))) {
			sidePanelPlace = SidePanelPlace.LOAD;
		}
		GUI.enabled = true;

		GUILayout.FlexibleSpace();
		
		GUI.enabled = sidePanelPlace!=SidePanelPlace.OPTIONS;
		if(GUIUtilities.Button(Local.STR["OptionsButton"], GUILayout.ExpandWidth(true))) {
			sidePanelPlace = SidePanelPlace.OPTIONS;
		}
		GUI.enabled = true;

		// Closes the menu first, which unpauses the game, and then loads the Credits level.
		if(GUIUtilities.Button(Local.STR["Credits"], GUILayout.ExpandWidth(true))) {
			HideMenu();
			LevelLoader.get.Load("Credits");
		}
		
		GUILayout.FlexibleSpace();
		
		// Asks for confirmation; YES clears the scene and loads the Menu level, NO only closes the
		// notice.
		if(GUIUtilities.Button(Local.STR["QuitButton"], GUILayout.ExpandWidth(true))) {
			GUIController.get.ShowNotification(
				Local.STR["ConfirmGoToMenu"], 
				Notification.Button(Local.STR["YES"], delegate {
					GameController.get.ClearScene();
					LevelLoader.get.Load("Menu");
				}),
				Notification.Button(Local.STR["NO"]));
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.Space(35.0f);
		GUILayout.EndHorizontal();
		
		
		
		GUILayout.BeginHorizontal();
		// Shows the version string taken from Options.
		GUILayout.Label(Local.STR["Version"] + ": " + Options.get.version); 
		GUILayout.EndHorizontal();
		
	}
	
	protected void DrawOptionsScreenSidePanel(SidePanelPlace place) {
		switch(place) {
		case SidePanelPlace.SAVE:
			DrawSaveSidePanel();
			break;
		case SidePanelPlace.LOAD:
			DrawLoadSidePanel();
			break;
		case SidePanelPlace.OPTIONS:
			DrawOptionsSidePanel();
			break;
		default:
			Debug.LogWarning(string.Format("Side panel place {0} not implemented", place));
			break;
		}
	}
	
	protected void DrawOptionsSidePanel() {
		GUILayout.Label(Local.STR["Sound"] + ":", GUI.skin.GetStyle("headline"));
		// The slider writes the master volume directly on every pass, from 0 to 1.
		AudioController.get.masterVolume = GUILayout.HorizontalSlider(AudioController.get.masterVolume, 0.0f, 1.0f, GUILayout.ExpandWidth(true));
		GUILayout.BeginHorizontal();
		GUIUtilities.DrawLayoutTexture(soundLow);
		GUILayout.FlexibleSpace();
		GUIUtilities.DrawLayoutTexture(soundHigh);
		GUILayout.EndHorizontal();
	}
	
	protected void DrawSaveSidePanel() {
		// Guard so the text field never gets a null string.
		if(selectedSavegame == null) {
			selectedSavegame = "";
		}
		
		Hashtable savegames = SaveController.get.GetSavegameList();

		// Input is limited to 32 characters, and illegal characters are removed on every pass, as
		// the player types.
		selectedSavegame = GUILayout.TextField(selectedSavegame, 32, GUILayout.ExpandWidth(true));
		selectedSavegame = RemoveIllegalSavegameChars(selectedSavegame);

		if(GUIUtilities.Button(Local.STR["NewSave"], GUIUtilities.SetStretchWidthHeight(GUI.skin.button, true, false))) {
			// The name is trimmed first. An empty name shows a notice, an existing name asks
			// before overwriting, and a new name saves right away.
			selectedSavegame = Utilities.Trim(selectedSavegame);
			
			if(selectedSavegame == "") {
				GUIController.get.ShowNotification(Local.STR["NoSaveName"]);
			}
			else if(SaveController.get.DoesExist(selectedSavegame)) {
				GUIController.get.ShowNotification(
					Local.STR["ConfirmSaveMessage1"],
					Notification.OKButton(Local.STR["YES"], DoSave),
					Notification.CancelButton(Local.STR["NO"]));
			}
			else {
				DoSave();
			}
		}
		
		GUILayout.Space(15.0f);
		
		saveScroll = GUILayout.BeginScrollView(saveScroll);
		// Each key is a savegame name and its value a DateTime. Clicking one copies its name and
		// asks before saving over it.
		foreach(string key in savegames.Keys) {
			if(SavegameButton(key, (System.DateTime)savegames[key])) {
				selectedSavegame = key;
				GUIController.get.ShowNotification(
					Local.STR["ConfirmSaveMessage2"], 
					Notification.OKButton(Local.STR["YES"], DoSave),
					Notification.CancelButton(Local.STR["NO"]));
			}
			
			GUILayout.Space(5.0f);
		}
		GUILayout.EndScrollView();
	}
	
	private void DoSave() {
		// Invoke later in order to save after screenshot has been taken
		Invoke("ActuallyDoSave", 0.0f);
	}
	
	/// <summary>
	/// Called by name through Invoke, so renaming it breaks saving. It reads selectedSavegame when
	/// it runs, not when the save was scheduled.
	/// </summary>
	private void ActuallyDoSave() {
		SaveController.get.Save(selectedSavegame);
	}
	
	protected void DrawLoadSidePanel() {
		saveScroll = GUILayout.BeginScrollView(saveScroll);
		// The list is fetched again on every GUI pass.
		Hashtable savegames = SaveController.get.GetSavegameList();
		foreach(string key in savegames.Keys) {
			if(SavegameButton(key, (System.DateTime)savegames[key])) {
				selectedSavegame = key;
				GUIController.get.ShowNotification(
					Local.STR["ConfirmLoadMessage"], 
					Notification.OKButton(Local.STR["YES"], DoLoad),
					Notification.CancelButton(Local.STR["NO"]));
			}
			
			GUILayout.Space(5.0f);
		}
		GUILayout.EndScrollView();
	}
	
	protected void DoLoad() {
		Debug.Log("DoLoad");
		// Loads whatever name selectedSavegame holds when the confirmation is accepted.
		SaveController.get.Load(selectedSavegame);
	}
	
	/// <summary>
	/// Shows a two-line button with the name and the timestamp; the format g gives short date and
	/// time in the current culture.
	/// </summary>
	public static bool SavegameButton(string savegamename, System.DateTime timestamp) {
		string text = "";
		text += Local.STR["Name"] + ": " + savegamename + "\n";
		text += Local.STR["Time"] + ": " + timestamp.ToString("g");
		
		if(GUIUtilities.Button(text, GUIUtilities.SetAlignment(GUIUtilities.SetStretchWidthHeight(GUI.skin.button, true, false), TextAnchor.MiddleCenter))) {
			return true;
		}
		
		return false;
	}
	
	private string RemoveIllegalSavegameChars(string s) {
		// Remove all occurrances of illegal characters
		foreach(string x in GameInfo.get.illegalSavegameChars) {
			// Each entry is removed as a substring wherever it occurs, so entries may be longer
			// than one character.
			s = s.Replace(x, "");
		}
		return s;
	}
	
	protected void DrawScoreScreen(Rect area) {
	    GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
	
	    GUILayout.BeginHorizontal();
		
		// The highest unlocked medal must have a large texture, because its size sets the image
		// rect.
		GameInfo.Medal medal = GameInfo.get.highestUnlockedMedal;
		Rect rect = GUILayoutUtility.GetRect(medal.large.width, medal.large.height, Styles.get.none);
		GUI.DrawTexture(rect, medal.large);
	    GUILayout.Space(10.0f);
	    GUILayout.BeginVertical();
	    GUILayout.Label(Local.STR["Score"].ToUpper() + ":", GUI.skin.GetStyle("Headline"));
	    // Shows the score as "score/maxScore".
	    GUILayout.Box(GameInfo.get.score + "/" + GameInfo.get.maxScore, GUIUtilities.SetAlignment(GUI.skin.box, TextAnchor.MiddleCenter), GUILayout.ExpandWidth(true));
	    GUILayout.FlexibleSpace();
		GUILayout.Label(Local.STR["Medal"].ToUpper() + ":", GUI.skin.GetStyle("Headline"));
		// The text keys are built from the medal index; index 2 reads Medal2 and, below,
		// MedalRank2.
		GUILayout.Label(Local.STR["Medal" + GameInfo.get.highestUnlockedMedalIndex]);
		GUILayout.FlexibleSpace();
		GUILayout.Label(Local.STR["MedalRank"].ToUpper() + ":", GUI.skin.GetStyle("Headline"));
		GUILayout.Label(Local.STR["MedalRank" + GameInfo.get.highestUnlockedMedalIndex]);
		GUILayout.FlexibleSpace();
	    GUILayout.EndVertical();
	
	    GUILayout.EndHorizontal();
	    
		GUILayout.Space(10.0f);
	    if(GUIUtilities.Button(Local.STR["ReturnToGame"], GUILayout.ExpandWidth(true))) {
			HideMenu();
	    }

		GUILayout.EndVertical();
		
		GUILayout.Space(20.0f);
		
		// The quest column takes 3/7 of the area width; a 700 px area gives 300.
		GUILayout.BeginVertical(GUI.skin.box, GUILayout.Width(area.width * 3 / 7));
		questScroll = GUILayout.BeginScrollView(questScroll);
		GUILayout.Label(Local.STR["CurrentQuests"] + ":", GUI.skin.GetStyle("Headline"), GUILayout.ExpandWidth(true));
		GUILayout.Label(GameInfo.get.GetQuestText(), GUILayout.ExpandWidth(true));
		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();
	}

	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	protected void ScoreChanged(float before, float after)
	{
		// Plays a sound only when the score goes up.
		if(after > before) {
			AudioController.get.PlaySound("BiBling", AudioController.Volume(0.5f));
		}
	}
	
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------
	// ------------------------------------------------------------------------------------------

	protected void ShowQuestTracker()
	{
		if(questTrackerBlock == null) {
			questTrackerBlock = GUIController.get.ShowBlock(DrawQuestTracker);
			// Depth 9, unlike the other overlay blocks at 19.
			questTrackerBlock.depth = 9;
		}
	}

	protected void HideQuestTracker()
	{
		if(questTrackerBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock(questTrackerBlock);
			questTrackerBlock = null;
		}
	}
	
	protected void DrawQuestTracker(GUIController.GUIBlock block)
	{
		Rect screenRect = Utilities.Shrink(CameraController.get.screenRect, 15.0f, 15.0f);
		
		GUILayout.BeginArea(screenRect);
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		// The quest title is centred at the bottom of the inset area, at least 600 px wide.
		GUILayout.Label(GameInfo.get.GetQuestTitle(), GUI.skin.GetStyle("QuestTracker"), GUILayout.MinWidth(600.0f));
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		// The help button sits in the bottom-right corner of the inset area. Clicking it starts
		// the help display again from zero, and ProcessInput then shows the trigger hints for
		// navigationHelpDelay seconds.
		if(GUI.Button(new Rect(screenRect.width - navigationHelpButton.fixedWidth, screenRect.height - navigationHelpButton.fixedHeight, navigationHelpButton.fixedWidth, navigationHelpButton.fixedHeight), string.Empty, navigationHelpButton)) {
			showNavigationHelp = true;
			showNavigationHelpTime = 0.0f;
		}
		
		GUILayout.EndArea();
	}
}
