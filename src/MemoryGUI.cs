/*
 * Draws the memory quiz on screen and forwards the player's choices to a MemoryController. Init
 * shows an intro notification; its OK button finds the controller, starts the session and
 * registers DrawMemoryGUI as a GUIController block. Each draw reads the controller's state to pick
 * one phase: memorise with a countdown and map legend, question with four answer buttons, answer
 * shown with a Next Question button, or game over. Game over sends a reward signal, closes the
 * block and offers continue, which writes scores and loads Fort_Ext, or retry, which reloads
 * Memory.
 */
using UnityEngine;

public class MemoryGUI : IngameGUI {
	protected GUIController.GUIBlock memoryBlock;
    private bool isFinishing = false;
	private int playerGuessPosition=-1;//{0-3} or -1 if no selection
	private MemoryController controllerScript;
    public GameObject controllerObj;
    
    public Vector2 mapLegendPos = Vector2.zero;
    public Texture2D mapLegend;
    
    public Color memoryFontColor;

    /// <summary>
    /// The game does not start until the player presses the notification's OK button, which calls
    /// StartMemoryGame.
    /// </summary>
    protected override void Init(){
		base.Init();
		GUIController.get.ShowNotification(Local.STR["MemoryIntro"], Local.STR["MemoryTitle"],
			new Notification.Option[]{
				Notification.OKButton(Local.STR["StartGame"], new Callback(StartMemoryGame)),
		});
	}
	
    public override void Clear()
    {
        base.Clear();
        HideMemoryGUI();
    }

	void StartMemoryGame(){
        // The timed event opened here is ended in the game-over branch of DrawMemoryGUI.
        Tracker.StartTimedEvent(Application.loadedLevelName + ":Played_Game");
        Debug.Log("Start: " + Application.loadedLevelName + ":Played_Game");
        // controllerScript is set only here, so the draw callback must not be registered before
        // this line.
        controllerScript = controllerObj.GetComponent(typeof(MemoryController)) as MemoryController;
		controllerScript.StartGame();
		ShowMemoryGUI();
	}
	
    protected void ShowMemoryGUI()
    {
        // The null check keeps a second draw block from being registered.
        if (memoryBlock == null)
        {
            memoryBlock = GUIController.get.ShowBlock(DrawMemoryGUI, 0);
        }
    }

    protected void HideMemoryGUI()
    {
        if (memoryBlock != null && GUIController.exist)
        {
            GUIController.get.CloseBlock(memoryBlock);
        }
    }
	
	#region Memory Game Draw GUI
    protected void DrawMemoryGUI(GUIController.GUIBlock block)
    {
        // Everything below is laid out inside this screen rect shrunk by 15 on each side.
        Rect rctArea = Utilities.Shrink(CameraController.get.screenRect, 15, 15);
        float timeSinceStart = controllerScript.TimeSinceStart();
      
        // Set while drawing the top box and read by the Next Question button in the bottom box, so
        // the top box must be drawn first within the same call.
        bool quesIsCorrect = false;

        Rect topBoxRect = new Rect(30, 30, 320, 150);
        Rect bottomBoxRect = new Rect(40, 185, 285, 320);
        GUIStyle mainFontCenter = new GUIStyle(GUI.skin.label); //By default this will be the white color in the default skin
        mainFontCenter.alignment = TextAnchor.MiddleCenter;
        mainFontCenter.normal.textColor = memoryFontColor;
        
        GUI.BeginGroup(rctArea);

        // Draw map legend if we are at the start of the game
        if(!controllerScript.GameInitiated() && mapLegend){
            GUI.DrawTexture(new Rect(mapLegendPos.x, mapLegendPos.y,
                mapLegend.width, mapLegend.height),
                mapLegend);
        }
        
        GUILayout.BeginArea(topBoxRect);
        GUILayout.BeginVertical();
        
        GUILayout.BeginHorizontal();
        // Points shown are the controller's running total, which grows only when Next Question is
        // pressed after a correct answer.
        GUILayout.Box(Local.STR["CurrentPoints"] + ": " + controllerScript.GetPoints());
        
        // Show timer if we haven't reached questioning yet
        if (!controllerScript.GameInitiated())
        {
			GUILayout.Space(5);
            // Countdown until markers hide, e.g. with 10 s to hide and 3.4 s elapsed, Round(6.6)
            // shows 7.
            GUILayout.Label(Local.STR["TimeLeft"] + ": " + System.Convert.ToString(Mathf.Round(controllerScript.GetTimeTilHideZones() - timeSinceStart)), mainFontCenter);            
        }
        else
        {
            GUILayout.FlexibleSpace();
        }
        
        GUILayout.EndHorizontal();

        // Show remember if we are in the first section of the game
        if (!controllerScript.GameInitiated())
        {
            GUILayout.Label(Local.STR["RememberMsg"], mainFontCenter);
            
        }
        else if (controllerScript.ShowingQuestion())
        {
            // The question text is generic; the question is which highlighted zone is shown, and
            // the buttons below name the candidates.
            GUILayout.Label(Local.STR["MemoryQuestion"], mainFontCenter);
        }
        else if (controllerScript.ShowingAnswer() )
        {
            //Set Msg
            if (controllerScript.GetAnswerFromPosition(playerGuessPosition) == controllerScript.GetCurrentCorrectAnswer())
            {
                // The guess position set by DrawAnswerChoice is mapped back to an area ID and
                // compared with the current question's ID.
                GUILayout.Label(Local.STR["AnswerCorrect"], mainFontCenter);
                quesIsCorrect = true;
            }
            else
            {
                GUILayout.Label(Local.STR["AnswerWrong"], mainFontCenter);
            }
			// The correct name is always shown after a guess, right or wrong.
			GUILayout.Label(Local.STR["CorrectAnswerDisp"] + " " +
				controllerScript.GetLabel(controllerScript.GetCurrentCorrectAnswer()), mainFontCenter);
        }
        GUILayout.EndVertical();
        GUILayout.EndArea();
        
        GUILayout.BeginArea(bottomBoxRect);
        if (!controllerScript.GameInitiated())
        {
            GUILayout.BeginHorizontal();
            GUILayout.Space(10);
            GUILayout.BeginVertical();
            GUILayout.Space(25);
            GUILayout.Label(Local.STR["MapKeyLabel1"], mainFontCenter);
            GUILayout.Space(10);
            GUILayout.Label(Local.STR["MapKeyLabel2"], mainFontCenter);
            GUILayout.Space(10);
            GUILayout.Label(Local.STR["MapKeyLabel3"], mainFontCenter);
            GUILayout.Space(8);
            GUILayout.Label(Local.STR["MapKeyLabel4"], mainFontCenter);
            GUILayout.Space(8);
            GUILayout.Label(Local.STR["MapKeyLabel5"], mainFontCenter);
            GUILayout.Space(7);
            GUILayout.Label(Local.STR["MapKeyLabel6"], mainFontCenter);
            GUILayout.Space(6);
            GUILayout.Label(Local.STR["MapKeyLabel7"], mainFontCenter);
            GUILayout.Space(10);
            GUILayout.EndVertical();
            GUILayout.EndHorizontal();
        }
        // Show possible answers
        else if (controllerScript.ShowingQuestion())
        {
            // Four buttons are drawn, matching the controller's four answer slots; spacing goes
            // only between them.
            for (int i = 0; i < 4; i++)
            {
                DrawAnswerChoice(i);
                if(i<3)GUILayout.Space(10);
            }
        }
        // Route to Ext if game completed
        else if (controllerScript.GameOver() && !isFinishing)
        {
            // Flag activation
            GameController.get.SendSignal("s_Reward_Memory");
            
            // Game over is tested before the ShowingAnswer branch because after the last question
            // the controller still reports ShowingAnswer as true.
            HideMemoryGUI();
            Tracker.EndTimedEvent(Application.loadedLevelName + ":Played_Game");
            Debug.Log("End: " + Application.loadedLevelName + ":Played_Game");

            // Example: with 60 points the outro is formatted with 12 (integer division by 5) and
            // 60.
            GUIController.get.ShowNotification(string.Format(Local.STR["MemoryOutro"], controllerScript.GetPoints()/5, controllerScript.GetPoints()), Local.STR["MemoryTitle"],
                new Notification.Option[]{
                    Notification.OKButton(Local.STR["Cont"], new Callback(UpdateScoreAndPerformSceneTransition)),
                    Notification.CancelButton(Local.STR["Retry"], new Callback(ReloadGame))
            });
            
            // isFinishing stops this branch from sending the signal, logging and opening the
            // notification again on later draws.
            isFinishing = true;
        }
        // Go to next question, else check if game over
        else if (controllerScript.ShowingAnswer() && !controllerScript.GameOver() )
        {
            if (GUILayout.Button(Local.STR["NextQuestion"]))
            {
                // Points are added only on this click, so a correct answer earns nothing until the
                // player moves on.
                if(quesIsCorrect) controllerScript.AddPoints();
                controllerScript.GoToNextQuestion();
            }
        }
        GUILayout.EndArea();

        GUI.EndGroup();
    }
    #endregion
    #region Utility Methods
	
	/// <summary> Adds the player's final points to the score and transitions to the next scene </summary>
    private void UpdateScoreAndPerformSceneTransition()
    {
        // The session's points are added to the stored score variable.
        InfoController.get.ModifyVariable("Stat_Score", controllerScript.GetPoints());
        InfoController.get.SetVariable("ach_millions");
        // A session total of at least 15 sets the memory high-score flag.
        if (controllerScript.GetPoints() >= 15)
        {
            InfoController.get.SetVariable("Minigame_Memory_HighScore");
        }
        // The extra flag is set only when this flag and the Mayhem completion flag are both set,
        // whichever game was finished first.
        if (InfoController.get.IsVariableSet("Minigame_Mayhem_Complete") && InfoController.get.IsVariableSet("Minigame_Memory_HighScore"))
        {
            InfoController.get.SetVariable("Inventory_Humanrights");
        }
        LevelLoader.get.Load("Fort_Ext");
    }
    private void ReloadGame()
    {
        Tracker.LogEvent(Application.loadedLevelName + ":Reload_Game");
        Debug.Log(Application.loadedLevelName + ":Reload_Game");
        // Reloading the Memory level starts a fresh session with new questions.
        LevelLoader.get.Load("Memory");
    }
	
	/// <summary> Draws one of 4 possible answers that can be guessed by the player </summary>
    private void DrawAnswerChoice(int index)
    {
        // The button's text is the localized name held in this answer slot.
        if (GUILayout.Button(controllerScript.GetAnswerLabel(index), GUILayout.Width(150)))
        {
            controllerScript.ShowAnswer();
            // The controller switches to the answer phase before the guess position is stored;
            // both happen within this click, before the next draw reads them.
            playerGuessPosition = index;
            PlayGuessSound(playerGuessPosition, controllerScript);
        }
    }
	/// <summary> Play a sound depending if the user picked the right answer </summary>
    protected void PlayGuessSound(int playerGuessPosition, MemoryController controllerScript)
    {
        // Uses the same comparison as the top box, so the sound always agrees with the displayed
        // verdict.
        if (controllerScript.GetAnswerFromPosition(playerGuessPosition) == controllerScript.GetCurrentCorrectAnswer())
        {
            AudioController.get.PlaySound("Correct_answer");
        }
        else
        {
            AudioController.get.PlaySound("Wrong_answer");
        }
    }
    #endregion
}
