/*
 * Shows the round's intro notification. When the player confirms, it starts the
 * SpotTheDifferenceController and opens a GUI block that draws score and time on every GUI pass.
 * When the controller reports game over, it sends a reward signal and closes the block. Two
 * seconds later it shows the result, with a choice to continue to another scene with the score
 * saved or to replay. An analytics timed event brackets the round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpotTheDifferenceGUI : IngameGUI {
    
    protected GUIController.GUIBlock spotTheDifferenceBlock = null;
    
    private SpotTheDifferenceController controllerScript;
    
    // Screen positions
    public Rect scoreArea = new Rect( 0,0,0,0);
    public Rect timeArea  = new Rect( 0,0,0,0);
    
    private bool finishedUp = false;
      
    // Use this for initialization
    protected override void Init() {
		base.Init();

		// Nothing starts until the OK button runs StartDifferenceGame.
		GUIController.get.ShowNotification(Local.STR["SpotDifferenceIntro"], Local.STR["SpotDifferenceTitle"], Notification.OKButton(Local.STR["StartGame"], StartDifferenceGame));
    }

    private void StartDifferenceGame() {
		Tracker.StartTimedEvent(Application.loadedLevelName + ":Played_Game");
		Debug.Log("Start: " + Application.loadedLevelName + ":Played_Game");

		// Start the spot the difference controller
		controllerScript = GameObject.Find("SpotTheDifferenceController").GetComponent(typeof(SpotTheDifferenceController)) as SpotTheDifferenceController;
		controllerScript.StartGame();
		// controllerScript is assigned just above and the draw callback reads it, so the block
		// must not open before that.
		ShowSpotTheDifferenceGUI();
    }
    
    public override void Clear() {
		base.Clear();
		
		HideSpotTheDifferenceGUI();
    }

    private void Update() {
    }
    
    protected void ShowSpotTheDifferenceGUI() {
        if(spotTheDifferenceBlock == null) {
            // The null check stops repeated calls from opening a second block.
            spotTheDifferenceBlock = GUIController.get.ShowBlock(DrawSpotTheDifferenceGUI,0);
        }
    }
    
    protected void HideSpotTheDifferenceGUI() {
	    // Closes only if a block was opened and a GUIController still exists.
	    if(spotTheDifferenceBlock != null && GUIController.exist) {
	        GUIController.get.CloseBlock(spotTheDifferenceBlock,0);
	    }
    }
    
    protected void DrawSpotTheDifferenceGUI(GUIController.GUIBlock block) {
		//layout area
        GUILayout.BeginArea(CameraController.get.screenRect);
        
        //area's used later
        Rect fullRect = CameraController.get.screenRect; 
        
        // Score
        Rect scoreRect = new Rect (scoreArea.x * fullRect.width, scoreArea.y * fullRect.height, scoreArea.width, scoreArea.height);    
        // The x and y of scoreArea and timeArea scale with screen size, while width and height
        // stay in pixels: x 0.8 on a 1000-pixel-wide screen puts the box at 800.
        GUILayout.BeginArea(scoreRect);    
	    controllerScript.DrawScore();
	    GUILayout.EndArea();
	    
	    // Time
	    Rect timeRect = new Rect (timeArea.x * fullRect.width, timeArea.y * fullRect.height, timeArea.width, timeArea.height);    
        GUILayout.BeginArea(timeRect);    
	    controllerScript.DrawTimeLeft();
	    GUILayout.EndArea();
	    
	    GUILayout.EndArea();

        // The draw callback runs on every GUI pass, so finishedUp makes the reward, close and end
        // sequence happen only once.
        if (controllerScript.IsGameOver() && !finishedUp) {
            GameController.get.SendSignal("s_Reward_SpotTheDifference");
            HideSpotTheDifferenceGUI();
            finishedUp = true;
            StartCoroutine("EndGame");
        }

    }

    private IEnumerator EndGame() {
    	// WaitForSeconds counts scaled game time.
    	yield return new WaitForSeconds(2);
		Tracker.EndTimedEvent(Application.loadedLevelName + ":Played_Game");
		Debug.Log("End: " + Application.loadedLevelName + ":Played_Game");
		// The score is filled into the outro text. OK saves it and moves on to the next scene, and
		// Cancel reloads the minigame scene.
		GUIController.get.ShowNotification(string.Format(Local.STR["SpotDifferenceOutro"], controllerScript.GetScore()), Local.STR["SpotDifferenceTitle"],Notification.OKButton(Local.STR["Cont"], UpdateScoreAndPerformSceneTransition), Notification.CancelButton(Local.STR["Retry"], ReloadGame));
    }
    
    private void UpdateScoreAndPerformSceneTransition() {
    	InfoController.get.SetVariable("ach_nowandthen");
    	InfoController.get.ModifyVariable("Stat_Score", controllerScript.GetScore());
        LevelLoader.get.Load("ChiefsHut_Int");
    }
    
    private void ReloadGame() {
		Tracker.LogEvent(Application.loadedLevelName + ":Reload_Game");
		Debug.Log(Application.loadedLevelName + ":Reload_Game");
    	LevelLoader.get.Load("SpotTheDifference");
    }
}
