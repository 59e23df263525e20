/*
 * In-game GUI for the minigame: Init shows an intro notification whose start button finds
 * MayhemController, calls StartPreliminary and opens the score block. DrawMayhemGUI draws the
 * rounded score each GUI pass and, the first time it sees gameOver, sends the reward signal, ends
 * the timed tracking event and offers continue or retry. Continue records completion flags and
 * loads Fort_Int, and retry reloads the Mayhem level.
 */
using UnityEngine;

public class MayhemGUI : IngameGUI {
	
	#region Variables
	
	private MayhemController controllerScript;
	
	protected GUIController.GUIBlock mayhemBlock;
	
	public Rect scoreRect;
	public Vector2 guiRotatePivot = Vector2.zero;
	public float guiRotateAngle;
	
	public Font guiFont;

	/// <summary>
	/// Makes the game-over branch in DrawMayhemGUI run once, even though the draw callback keeps
	/// being called.
	/// </summary>
	private bool finishedUp;
	
	#endregion

	protected override void Init(){
		base.Init();

		GUIController.get.ShowNotification(Local.STR["MayhemIntro"], Local.STR["MayhemTitle"], Notification.OKButton (Local.STR["StartGame"], new Callback(StartMayhemGame)));
	}

	void StartMayhemGame(){

		Tracker.StartTimedEvent(Application.loadedLevelName + ":Played_Game");
		Debug.Log("Start: " + Application.loadedLevelName + ":Played_Game");
		
		controllerScript = GameObject.Find("MayhemController").GetComponent(typeof(MayhemController)) as MayhemController;
		controllerScript.StartPreliminary();

		ShowMayhemGUI();
	}
	
	public override void Clear () {
		base.Clear ();
		HideMayhemGUI();
	}
	
	/// <summary>
	/// The null check keeps repeated calls from opening a second block.
	/// </summary>
	protected void ShowMayhemGUI(){
		if(mayhemBlock == null){
			mayhemBlock = GUIController.get.ShowBlock(DrawMayhemGUI, 0f);
		}
	}
	
	protected void HideMayhemGUI(){
		if(mayhemBlock != null && GUIController.exist){
			GUIController.get.CloseBlock(mayhemBlock, 0f);
		}
	}
	
	protected void DrawMayhemGUI(GUIController.GUIBlock block){

		Rect shrunkScreenRect = Utilities.Shrink(CameraController.get.screenRect, 15f, 15f);
		GUILayout.BeginArea(shrunkScreenRect);

		// scoreRect is given in fractions of the shrunk area; with (0.8, 0, 0.2, 0.1) on a 1000 by
		// 600 area the score sits at (800, 0) sized 200 by 60.
		Rect scaledScoreRect = new Rect(scoreRect.x * shrunkScreenRect.width, scoreRect.y * shrunkScreenRect.height, scoreRect.width * shrunkScreenRect.width, scoreRect.height * shrunkScreenRect.height);
		GUILayout.BeginArea(scaledScoreRect);
		GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
		labelStyle.font = guiFont;
		GUILayout.Label(Mathf.RoundToInt(controllerScript.score).ToString(), labelStyle);
		GUILayout.EndArea();

		if(controllerScript.gameOver && !finishedUp){

			GameController.get.SendSignal ("s_Reward_Mayhem");

			Tracker.EndTimedEvent(Application.loadedLevelName + ":Played_Game");
			Debug.Log("End: " + Application.loadedLevelName + ":Played_Game");

			// A score of 6 or more counts as a win here and in
			// UpdateScoreAndPerformSceneTransition.
			string notificationText = (controllerScript.score >= 6.0f) ? Local.STR["MayhemVictory"] : Local.STR["MayhemDefeat"];


			HideMayhemGUI();
			finishedUp = true;
			GUIController.get.ShowNotification(notificationText, Local.STR["MayhemTitle"], Notification.OKButton(Local.STR["Cont"], new Callback(UpdateScoreAndPerformSceneTransition)), Notification.CancelButton(Local.STR["Retry"], new Callback(ReloadGame)));
		}

		GUILayout.EndArea();
	}

	void UpdateScoreAndPerformSceneTransition(){
	    if(controllerScript.score >= 6.0f) {
	        InfoController.get.SetVariable("Minigame_Mayhem_Complete");
	    }
	    
        // Inventory_Humanrights is set only once both this minigame's completion flag and
        // Minigame_Memory_HighScore are set, whichever finished last.
        if(InfoController.get.IsVariableSet("Minigame_Mayhem_Complete") && InfoController.get.IsVariableSet("Minigame_Memory_HighScore")){
             InfoController.get.SetVariable("Inventory_Humanrights");
        }

		LevelLoader.get.Load("Fort_Int");
	}

	void ReloadGame(){

		Tracker.LogEvent(Application.loadedLevelName + ":Reload_Game");
		Debug.Log(Application.loadedLevelName + ":Reload_Game");

	    LevelLoader.get.Load("Mayhem");
	}
}
