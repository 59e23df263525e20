/*
 * Draws the main menu as a bar of buttons over a localized full-screen background. It also
 * provides two side panels, options and savegame loading, each registered as its own GUIController
 * block. Init opens the menu block and Clear closes all three. Each Show method registers its draw
 * callback only while its block field is null, and each Hide method closes the block and nulls the
 * field, so the fields record which blocks are open. The Load and Options buttons toggle their own
 * panel and close the other one. Loading a save goes through a confirmation notification whose YES
 * option calls DoLoad.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuGUI : IngameGUI {
	
	
	/// <summary>
	/// Vertical padding in layout pixels above each separator image, which lowers it against the
	/// 55-pixel-high buttons.
	/// </summary>
	const int seperatorOffset = 17;
	/// <summary>
	/// Name passed to LocalizationController to look up the background texture.
	/// </summary>
	public string localizedBackgroundName;
	public Texture2D seperator;
	public GUIStyle menuBar = new GUIStyle();
	
	/// <summary>
	/// Handles returned by GUIController.ShowBlock; null means that block is not open, which the
	/// Show and Hide guards depend on.
	/// </summary>
	protected GUIController.GUIBlock menuBlock;	
	protected GUIController.GUIBlock optionsBlock;
	protected GUIController.GUIBlock loadBlock;
	
	/// <summary>
	/// Scroll position of the savegame list, kept between OnGUI passes.
	/// </summary>
	protected Vector2 saveScroll = Vector2.zero;
	
	public Texture2D soundLow;
	public Texture2D soundHigh;
	
	//Data Members
	public int selectedResolution = 0;
	/// <summary>
	/// Name of the save clicked in the load list, held until DoLoad uses it after confirmation.
	/// </summary>
	protected string selectedSavegame = null;
	
	/// <summary>
	/// Snapshot taken in ShowLoad; keys are save names and values are cast to DateTime when drawn.
	/// </summary>
	protected Hashtable savegames;
	
	// Singleton-Reference
	public static MenuGUI get {
		get { 
			// Yields null if the shared IngameGUI instance is not a MenuGUI.
			return instance as MenuGUI; 
		}
	}
	
	protected override void Init () {
		base.Init ();
		// The menu bar appears as soon as initialization finishes.
		ShowMenu ();
	}
	
	public override void Clear () {
		base.Clear ();
		// Each Hide call does nothing for a block that is not open, so Clear is safe to call in
		// any state.
		HideMenu ();
		HideOptions ();
		HideLoad ();
	}
	
	protected override void OnEnable (){
		base.OnEnable ();
		GUIController.get.processInput += ProcessInput;
	}
	
	protected override void OnDisable () {
		base.OnDisable ();
		// Unsubscribes only while a controller exists, so disabling after teardown never goes
		// through GUIController.get.
		if (GUIController.exist){
			GUIController.get.processInput -= ProcessInput;
		}
	}
	
	protected void ProcessInput () {
	}
	
	public Texture2D background {
		get {
			// Looked up anew on every read; DrawMenu reads it twice per pass.
			return LocalizationController.get.GetTexture2DByName(localizedBackgroundName);
		}
	}
	
	protected void ShowMenu() {
		// Guard stops repeated calls from registering a second menu block.
		if (menuBlock == null) {
			menuBlock = GUIController.get.ShowBlock(DrawMenu);
			// The menu uses depth 19, one below the options and load panels, which use 20.
			menuBlock.depth = 19;
		}
	}
	
	protected void HideMenu () {
		// Changed order, was called BEFORE set to null which caused singleton to
		// recreate the GUI Controller. I think this stemmed from the 'test' menu
		// that needed to be added.
		if (menuBlock != null && GUIController.exist){
			GUIController.get.CloseBlock (menuBlock);		// Copied from ExitScene/CloseMenu
			menuBlock = null;
		}
	}

	/// <summary>
	/// Nothing but the empty area is drawn when the background texture is missing, so no buttons
	/// appear in that case.
	/// </summary>
	protected void DrawMenu(GUIController.GUIBlock block) {

		Rect paneRect = CameraController.get.screenRect;
		GUILayout.BeginArea (paneRect);

		if (background) {
			
			GUI.DrawTexture(
				new Rect(0, 0, paneRect.width,  paneRect.height),
				background
				); 

			// Flexible space above the bar pushes it toward the bottom; the final Space(15) leaves
			// a 15-pixel margin under it.
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();

			// Swaps in a plain, centered label style so that buttons drawn with GUI.skin.label
			// look like text; the original style is restored before the outer horizontal group
			// closes.
			GUIStyle old_style = GUI.skin.label;
			GUI.skin.label = new GUIStyle ();
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;

			GUILayout.BeginHorizontal(menuBar);
			
			if (GUIUtilities.Button(Local.STR["Start"].ToUpper(), GUI.skin.label, GUILayout.Height(55))) {
				Tracker.LogEvent("Menu:Clicked_on_Start_Button");
				Debug.Log("Menu:Clicked_on_Start_Button");
				// Start always targets this mission; if MissionController knows it, its start
				// scene loads, otherwise the next scene in build order.
				GameController.get.spawnMissionName = "SlaveTrade";
				if(MissionController.get.MissionExist(GameController.get.spawnMissionName)){
					LevelLoader.get.Load(MissionController.get.GetMissionTemplate(GameController.get.spawnMissionName).startScene);
				}
				else {
					LevelLoader.get.Load(Application.loadedLevel + 1);
				}
			}

			GUILayout.BeginVertical();
			GUILayout.Space(seperatorOffset);
			GUILayout.Box(seperator, GUI.skin.label);
			GUILayout.EndVertical();

			// Disables Load when there are no saves; resetting to true afterwards keeps the
			// following buttons clickable.
			GUI.enabled = SaveController.get.GetSavegameList().Count > 0;
			if (GUIUtilities.Button(Local.STR["LoadButton"].ToUpper(), GUI.skin.label, GUILayout.Height(55))) {
				Tracker.LogEvent("Menu:Clicked_on_Load_Button");
				Debug.Log("Menu:Clicked_on_Load_Button");
				// Opens the load panel, closing options first, or closes it if it is already open.
				if(loadBlock == null){
					HideOptions();
					ShowLoad();
				} else {
					HideLoad();
				}
			}
			GUI.enabled = true;

			GUILayout.BeginVertical();
			GUILayout.Space(seperatorOffset);
			GUILayout.Box(seperator, GUI.skin.label);
			GUILayout.EndVertical();

			if (GUIUtilities.Button(Local.STR["OptionsButton"].ToUpper(), GUI.skin.label, GUILayout.Height(55))) {
				Tracker.LogEvent("Menu:Clicked_on_Option_Button");
				Debug.Log("Menu:Clicked_on_Option_Button");
				// Same toggle as Load, but the load panel is the one closed first.
				if(optionsBlock == null){
					HideLoad();
					ShowOptions();
				} else {
					HideOptions();
				}
			}
			GUILayout.BeginVertical();
			GUILayout.Space(seperatorOffset);
			GUILayout.Box(seperator, GUI.skin.label);
			GUILayout.EndVertical();

			if (GUIUtilities.Button(Local.STR["Credits"].ToUpper(), GUI.skin.label, GUILayout.Height(55))) {
				Tracker.LogEvent("Menu:Clicked_on_Credits_Button");
				Debug.Log("Menu:Clicked_on_Credits_Button");
				LevelLoader.get.Load("Credits");
			}

			GUILayout.BeginVertical();
			GUILayout.Space(seperatorOffset);
			GUILayout.Box(seperator, GUI.skin.label);
			GUILayout.EndVertical();

			if (GUIUtilities.Button(Local.STR["Exit"].ToUpper(), GUI.skin.label, GUILayout.Height(55))) {
				Tracker.LogEvent("Menu:Clicked_on_Exit_Button");
				// Quits without a Debug.Log entry, unlike the other buttons.
				Application.Quit();
			}
			GUILayout.EndHorizontal();

			GUI.skin.label = old_style;
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
			
			GUILayout.Space(15);
		}
		GUILayout.EndArea();
	}
	
	protected void ShowOptions() {
		if (optionsBlock == null) {
			// Runs before the panel opens so the index reflects the screen's current resolution.
			InitSelectedResolution();
			optionsBlock = GUIController.get.ShowBlock(DrawOptions);
			optionsBlock.depth = 20;
		}
	}
	
	protected void HideOptions(){
		if (optionsBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock (optionsBlock);
			optionsBlock = null;
		} 
	}
	
	protected void DrawOptions(GUIController.GUIBlock block){
		BeginLeftPane();		
		DrawOptionsSidePanel();
		EndLeftPane();
	}
	
	/// <summary>
	/// Keeps the last match among resolutions of at least 960x540 and stays 0 if none match.
	/// Example: with 800x600, 1280x720 and 1920x1080 available and 1920x1080 current, the filtered
	/// list is [1280x720, 1920x1080], so the index is 1.
	/// </summary>
	protected void InitSelectedResolution(){
		
		selectedResolution = 0;
		List<Resolution> resolutions = new List<Resolution>();
		foreach (Resolution resolution in Screen.resolutions) {
			if(resolution.width >= 960 && resolution.height >= 540) {
				resolutions.Add(resolution);
			}
		}
		
		for(int i = 0; i < resolutions.Count; i++) {
			if(resolutions[i].Equals(Screen.currentResolution)) {
				selectedResolution = i;
			}
		}
	}
	
	protected void ShowLoad() {
		if(loadBlock == null) {
			// Snapshotted when the panel opens, so saves added while it is open show only after it
			// is reopened.
			savegames = SaveController.get.GetSavegameList();
			loadBlock = GUIController.get.ShowBlock(DrawLoad);
			loadBlock.depth = 20;
		}
	}
	
	protected void HideLoad(){
		if (loadBlock != null && GUIController.exist) {
			GUIController.get.CloseBlock (loadBlock);
			loadBlock = null;
		}
	}
	
	protected void DrawLoad(GUIController.GUIBlock block){
		BeginLeftPane();
		
		DrawLoadSidePanel();
		
		EndLeftPane();
	}
	
	/// <summary>
	/// Opens five nested groups: a full-screen area, a vertical group for centering, a row with a
	/// 20-pixel left margin, a window column 45% of screen width and 80% of height (864x864 on a
	/// 1920x1080 screen), and an inner box. EndLeftPane must follow to close them in reverse order.
	/// </summary>
	public static void BeginLeftPane() {
		Rect paneRect = CameraController.get.screenRect;
		GUILayout.BeginArea(paneRect);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		GUILayout.BeginVertical(GUI.skin.window, GUILayout.Width(paneRect.width*0.45f), GUILayout.Height(paneRect.height*0.8f));
		GUILayout.BeginVertical(GUI.skin.box);
	}
	
	public static void EndLeftPane() {
		GUILayout.EndVertical();
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
	
	protected void DrawOptionsSidePanel() {
		GUILayout.Label(Local.STR["Sound"] + ":", GUI.skin.GetStyle ("headline"));
		// The slider writes into masterVolume on every pass, in the range 0 to 1.
		AudioController.get.masterVolume = GUILayout.HorizontalSlider(AudioController.get.masterVolume, 0.0f, 1.0f, GUILayout.ExpandWidth(true));
		GUILayout.BeginHorizontal();
		GUIUtilities.DrawLayoutTexture(soundLow);
		GUILayout.FlexibleSpace();
		GUIUtilities.DrawLayoutTexture(soundHigh);
		GUILayout.EndHorizontal();
		
		GUILayout.Label(Local.STR["Quality"] + ":", GUI.skin.GetStyle ("headline"));
	
		// The stored level is rounded for display, and the cast truncates the result, so dragging
		// to 2.7 stores 2.
		Options.shadow.qualityLevel = (int)GUILayout.HorizontalSlider(Mathf.Round (Options.shadow.qualityLevel), 0, 5);
		GUILayout.BeginHorizontal ();
		GUILayout.Label (Local.STR["GraphicsLow"], GUI.skin.GetStyle("headline"));
		GUILayout.FlexibleSpace ();
		GUILayout.Label (Local.STR["GraphicsHigh"], GUI.skin.GetStyle("headline"));
		GUILayout.EndHorizontal ();
		
		GUILayout.FlexibleSpace ();
		
		List<Resolution> resolutions = new List<Resolution>();
		foreach (Resolution resolution in Screen.resolutions) {
			if(resolution.width >= 960 && resolution.height >= 540) {
				resolutions.Add(resolution);
			}
		}
		if(resolutions.Count == 0) {
			resolutions.Add(Screen.currentResolution);
		}
		
		// Applies pending changes only on the Repaint event, so they are applied once per frame
		// and not on every layout or input event.
		if(Event.current.type == EventType.Repaint && Options.hasChanges) {
			Options.Apply(Options.shadow);
		}
		
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button(Local.STR["Close"])){ 
			HideOptions();
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
	}
	
	protected void DrawLoadSidePanel() {
		saveScroll = GUILayout.BeginScrollView (saveScroll);
		foreach (string savegame in savegames.Keys) {
			// Clicking a save records its name and asks for confirmation; YES calls DoLoad, and NO
			// only dismisses the notification.
			if(GameGUI.SavegameButton(savegame, (System.DateTime)savegames[savegame])) {				
				selectedSavegame = savegame;
				
				GUIController.get.ShowNotification(Local.STR["ConfirmLoadMessage"], new Notification.Option[]{
					Notification.OKButton(Local.STR["YES"], DoLoad),
					Notification.CancelButton(Local.STR["NO"])
				});
			}
			GUILayout.Space(5);
		}
		GUILayout.EndScrollView();
		
		GUILayout.Space(15);
		
		GUILayout.BeginHorizontal();
		
		if(GUILayout.Button(Local.STR["Close"])){ 
			HideLoad();
		}
		
		GUILayout.FlexibleSpace();
		
		GUILayout.EndHorizontal();
	}
	
	protected void DoLoad() {
		// Loads the save recorded at click time, then clears the selection.
		SaveController.get.Load(selectedSavegame);
		selectedSavegame = null;
	}
}
