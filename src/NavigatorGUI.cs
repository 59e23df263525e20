/*
 * Runs the screen flow of a navigator minigame level. Init subscribes to game signals and, for the
 * second level, waits for a debunk sequence before showing an intro whose button starts the ship,
 * controller, wind and patrols. While playing, a GUI block draws the minimap with a player blip,
 * the time left, and two held arrow buttons that steer the ship through its keyPress field. At
 * game over it may send a reward, works out a time bonus, and shows an outro with continue and
 * retry. The level index comes from the loaded scene name and indexes the per-level minimap
 * arrays.
 */
#region Using Statements
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
#endregion

public class NavigatorGUI : IngameGUI
{
    /// <summary>
    /// Latches the end-of-game branch so the reward, bonus and outro run once, even though
    /// DrawNavigatorGUI is called every GUI pass.
    /// </summary>
    bool isFinishing = false;

    NavigatorShip shipScript;
    NavigatorController controllerScript;
    GlobalWind windScript;
    Minimap minimapScript;

    public GameObject shipObj;

    /// <summary>
    /// True while the second level waits for its debunk sequence; StartWait polls it each frame.
    /// </summary>
    protected bool debunkWait;
    /// <summary>
    /// Keeps Signal from being added to the signal event twice if Init runs again.
    /// </summary>
    protected bool registered;
    /// <summary>
    /// Handle of the drawing block; ShowNavigatorGUI opens a block only while this is null.
    /// </summary>
    protected GUIController.GUIBlock navigatorBlock;

    //Drawing/Rendering
    Texture2D minimapBackground;
    /// <summary>
    /// Indexed 0 to 2 by level, so it needs an entry for each level that is played, since the
    /// default is empty.
    /// </summary>
    public Texture2D[] minimaps = new Texture2D[0];
    /// <summary>
    /// Bounds in minimap pixels, per level index, inside which the player blip is drawn; outside
    /// them it is hidden.
    /// </summary>
    public float[] minX = new float[0],
                   maxX = new float[0],
                   minY = new float[0],
                   maxY = new float[0];
    /// <summary>
    /// Per-level pixel shift added to the blip position after scaling.
    /// </summary>
    public Vector2[] minimapOffset = new Vector2[0];
    public Texture2D playerBlip;
    public GUIStyle leftArrow, rightArrow;
    /// <summary>
    /// Fractions of screen size: (0.1, 0.8) on a 1000x600 screen puts a button's corner at (100,
    /// 480).
    /// </summary>
    public Vector2 leftArrowPos, rightArrowPos;

    /// <summary>
    /// Set at the end of levels two and three and cleared by their good-job signal; DelayEndPopup
    /// waits on it after a victory.
    /// </summary>
    protected bool delay = false;
    /// <summary>
    /// Score bonus from unused time, worked out at game over and added on Continue.
    /// </summary>
    float bonusFromTimeLeft;

    protected override void Init()
    {
        base.Init();

        if (!registered)
        {
            GameController.get.signalEvent += Signal;
            registered = true;
        }

        // Only the second level plays the debunk sequence first; StartWait holds the intro until
        // "Debunk_SlaveStacking_Done" arrives.
        if (Application.loadedLevelName == "Navigator2")
        {
            GameController.get.SendSignal("s_Mouse_Debunk_SlaveStacking");
            debunkWait = true;
        }

        StartCoroutine("StartWait");
    }

    protected void Signal(string signal)
    {
        if (signal == "Debunk_SlaveStacking_Done")
            debunkWait = false;

    	// Either good-job signal releases the outro; level one never sets delay.
    	if (signal == "Nav2_GoodJob_Done" || signal == "Nav3_GoodJob_Done") {
    		delay = false;
    	}
    }

    protected IEnumerator StartWait()
    {
        // For levels other than the second, debunkWait is false here, so the intro shows at once.
        while (debunkWait)
            yield return 0;

    	// The OK button calls StartNavigatorGame, so nothing moves until the player dismisses the
    	// intro.
    	GUIController.get.ShowNotification(GetIntroText(), GetIntroTitle(),
    		Notification.OKButton(Local.STR["StartGame"], StartNavigatorGame));
    }

    protected string GetIntroText()
    {
        switch (navigatorNumber)
        {
            case 0: return Local.STR["NavigatorIntro"];
            case 1: return Local.STR["NavigatorIntro2"];
            case 2: return Local.STR["NavigatorIntro3"];
        }

        return string.Empty;
    }

    protected string GetIntroTitle()
    {
        switch (navigatorNumber)
        {
            case 0: return Local.STR["NavigatorTitle"];
            case 1: return Local.STR["NavigatorTitle2"];
            case 2: return Local.STR["NavigatorTitle3"];
        }

        return string.Empty;
    }

    /// <summary>
    /// Also closes the drawing block, after the base clearing.
    /// </summary>
    public override void Clear()
    {
        base.Clear();
        HideNavigatorGUI();
    }

    //---------------------------------
    /// <summary>
    /// Starts the navigator.
    /// </summary>
    //---------------------------------
    void StartNavigatorGame()
    {
        //Analytics
        Tracker.StartTimedEvent(Application.loadedLevelName + ":Played_Game");
        Debug.Log("Start: " + Application.loadedLevelName + ":Played_Game");

        //Set up ship and other in-game stuff
        shipScript = shipObj.GetComponent(typeof(NavigatorShip)) as NavigatorShip;
        // Sets the ship's active flag, so its Update starts moving it.
        shipScript.ActivateShip();

        // The controller, wind and minimap objects are looked up by these exact scene object
        // names.
        controllerScript = GameObject.Find("NavigatorController").GetComponent(typeof(NavigatorController)) as NavigatorController;
        controllerScript.StartGame();

        windScript = GameObject.Find("GlobalWind").GetComponent(typeof(GlobalWind)) as GlobalWind;
        windScript.ActivateWind();
        // The signal PatrolPirate waits for before it starts following its waypoints.
        GameController.get.SendSignal("StartPatrol");

        // Must be set before the GUI block first draws, which is why ShowNavigatorGUI comes after.
        minimapScript = GameObject.Find("Minimap").GetComponent(typeof(Minimap)) as Minimap;

        ShowNavigatorGUI();
    }

    void Update()
    {

    }

    protected void ShowNavigatorGUI()
    {
        if (navigatorBlock == null)
            navigatorBlock = GUIController.get.ShowBlock(DrawNavigatorGUI, 0f);
    }

    protected void HideNavigatorGUI()
    {
        // Skips closing when no GUIController exists.
        if (navigatorBlock != null && GUIController.exist)
            GUIController.get.CloseBlock(navigatorBlock, 0f);
    }

    /// <summary>
    /// Maps the scene name to 0 to 2; any other name falls back to 0 and uses level one's minimap
    /// data and texts.
    /// </summary>
    public int navigatorNumber
    {
    	get {
    	switch (Application.loadedLevelName)
    		{
    			case "Navigator": return 0;
    			case "Navigator2": return 1;
    			case "Navigator3": return 2;
    		}

    		return 0;
    	}
    }

    protected void DrawNavigatorGUI(GUIController.GUIBlock block)
    {
        GUILayout.BeginArea(CameraController.get.screenRect);

        switch (Application.loadedLevelName)
        {
            case "Navigator": minimapBackground = minimaps[0]; break;
            case "Navigator2": minimapBackground = minimaps[1]; break;
            case "Navigator3": minimapBackground = minimaps[2]; break;
        }

        //ORIGINAL MINIMAP DRAW CODE
        Rect minimapRect = new Rect(5, CameraController.get.screenHeight - minimapBackground.height, minimapBackground.width, minimapBackground.height);
        // The minimap sits 5 px from the left, flush with the screen bottom, at its texture size:
        // a 200x150 texture on a 600-high screen gives (5, 450, 200, 150).
        GUILayout.BeginArea(minimapRect);

        GUI.DrawTexture(new Rect(0, 0, minimapRect.width, minimapRect.height), minimapBackground, ScaleMode.ScaleToFit);

        // Example: offset position (10, 0, 20), both ratios 2, level offset (100, 80) gives blip
        // point (120, 40), in coordinates relative to the minimap area.
        Vector3 offsetpos = minimapScript.OffsetPosition(shipObj.transform.position);

        float xOffset = offsetpos.x * minimapScript.widthRatio; //x and y have spaces around them b/c 0,0 is in the middle not the edge (?)
        float yOffset = -offsetpos.z * minimapScript.heightRatio; //had to multiply y by -1 b/c y increases as it goes upward, not downward
        xOffset += minimapOffset[navigatorNumber].x;
        yOffset += minimapOffset[navigatorNumber].y;

        if (xOffset >= minX[navigatorNumber] && xOffset <= maxX[navigatorNumber] &&
            yOffset >= minY[navigatorNumber] && yOffset <= maxY[navigatorNumber]) {
            // Drawn 7 pixels left of and above the computed point.
            GUI.DrawTexture(new Rect(xOffset - 7, yOffset - 7, playerBlip.width, playerBlip.height), playerBlip, ScaleMode.ScaleToFit);
        }

        // Closes only the minimap area; what follows draws in the full-screen area again.
        GUILayout.EndArea();

        //Time left
        if (GameObject.Find("NavigatorController"))
            controllerScript.DrawTimeLeft();

        //Left and right arrow buttons
        float buttonWidth = leftArrow.normal.background.width;
        // Both buttons take their size from the left arrow's background texture.
        float buttonHeight = leftArrow.normal.background.height;
        bool buttonWasPressed = false;

        // RepeatButton reports true on every GUI pass while held, so steering lasts as long as the
        // press. If both are held, right is assigned last and wins.
        if (GUI.RepeatButton(new Rect(leftArrowPos.x * CameraController.get.screenWidth, leftArrowPos.y * CameraController.get.screenHeight, buttonWidth, buttonHeight), string.Empty, leftArrow))
        {
            shipScript.keyPress = KeyPress.LEFT;
            buttonWasPressed = true;
        }

        if (GUI.RepeatButton(new Rect(rightArrowPos.x * CameraController.get.screenWidth, rightArrowPos.y * CameraController.get.screenHeight, buttonWidth, buttonHeight), string.Empty, rightArrow))
        {
            shipScript.keyPress = KeyPress.RIGHT;
            buttonWasPressed = true;
        }

        // Clears steering when neither button is held, so the ship stops turning on release.
        if (!buttonWasPressed)
            shipScript.keyPress = KeyPress.NONE;

        if (controllerScript.GameOver() && !isFinishing)
        {
            // The reward is sent only for a victory with health and time left.
            if (controllerScript.victory && !controllerScript.outOfHealth && !controllerScript.outOfTime)
            {
                GameController.get.SendSignal("s_Reward_" + Application.loadedLevelName);
            }
            
            HideNavigatorGUI();

        	// One point per started 5 seconds: 12 s left gives ceil(2.4) = 3; with no time left
        	// the bonus stays 0.
        	if (controllerScript.timeLeft > 0f)
        		bonusFromTimeLeft = Mathf.Ceil(controllerScript.timeLeft / 5f);

            // On these levels the outro waits for a good-job signal, but only after a victory.
            if (Application.loadedLevelName == "Navigator2" || Application.loadedLevelName == "Navigator3")
                delay = true;

        	StartCoroutine("DelayEndPopup");

            isFinishing = true;
        }

        // Closes the full-screen area opened at the top.
        GUILayout.EndArea();
    }

    /// <summary>
    /// After a victory this yields each frame while delay is set; after a loss the outro shows
    /// immediately.
    /// </summary>
    protected IEnumerator DelayEndPopup() {
    	if (controllerScript.victory && !controllerScript.outOfHealth && !controllerScript.outOfTime) {
    		while (delay) {
    			yield return 0;
    		}
    	}

        //Analytics
        Tracker.EndTimedEvent(Application.loadedLevelName + ":Played_Game");
        Debug.Log("End: " + Application.loadedLevelName + ":Played_Game");

    	string cont = Local.STR["Cont"];
        string retry = Local.STR["Retry"];
    	// Continue adds the bonus and moves on; Retry reloads the scene without adding it. The
    	// title reuses the intro title.
    	GUIController.get.ShowNotification(controllerScript.GetOutroText(bonusFromTimeLeft), GetIntroTitle(),
    		Notification.OKButton(cont, UpdateScoreAndPerformSceneTransition), Notification.CancelButton(retry, ReloadGame));
    }

    private void UpdateScoreAndPerformSceneTransition()
    {
        // Added before the scene changes, only on the Continue path.
        InfoController.get.ModifyVariable("Stat_Score", bonusFromTimeLeft);

        // Each level chains to its next scene, level three also setting the quest stat before
        // loading directly.
        switch (Application.loadedLevelName)
        {
            //Navigator Level 1 complete
            case "Navigator":
                GameController.get.SendSignal("s_Load_Beach");
                break;

            //Navigator Level 2 complete
            case "Navigator2":
                GameController.get.SendSignal("s_Load_BeachToShip_BelowDeck");
                break;

            //Navigator Level 3 complete
            case "Navigator3":
            	//Update quest
            	InfoController.get.SetVariable("Stat_Quest", 45);
                LevelLoader.get.Load("Fort_Ext");
                break;
        }
    }

    private void ReloadGame()
    {
        //Analytics
        Tracker.LogEvent(Application.loadedLevelName + ":Reload_Game");
        Debug.Log(Application.loadedLevelName + ":Reload_Game");

        // Reloading the same scene restarts the whole intro-to-outro flow.
        LevelLoader.get.Load(Application.loadedLevelName);
    }
}
