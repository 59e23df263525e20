/*
 * Drives the flower minigame's screen layer. An intro notification's OK button caches the Flower
 * component, shows the scene objects and registers DrawFlowerGUI as a GUI block. Each draw pass
 * paints the attempt stick, the instruction text for the current phase and the end splash, then
 * checks the flower for victory or exhausted attempts. Victory cleans up the obstacle spawner and
 * runs DoEnding, which grows the splash before offering continue or retry; a loss offers only
 * retry. isFinishing makes either ending run once.
 */
using UnityEngine;
using System.Collections;

public class FlowerGUI : IngameGUI {
	
	public GameObject flowerObject;
	private Flower flowerScript;

	private bool isFinishing;
	
	public GUIStyle flowerTextStyle;
	
	protected GUIController.GUIBlock flowerBlock;

	protected override void Init() {
		base.Init();
		
		GUIController.get.ShowNotification(Local.STR["FlowerIntro"], 
			Local.STR["FlowerTitle"], 
			Notification.OKButton(Local.STR["StartGame"], StartFlowerGame));
	}
	
	public override void Clear() {
		base.Clear();
		HideFlowerGUI();
	}

	private void StartFlowerGame() {
		Tracker.StartTimedEvent(Application.loadedLevelName + ":" + "Played_Game");
        Debug.Log("Start: " + Application.loadedLevelName + ":" + "Played_Game");
    
        // flowerScript is set here, before the GUI block that reads it is registered.
        flowerScript = flowerObject.GetComponent(typeof(Flower)) as Flower;
    
        ShowObjects();
        ShowFlowerGUI();
	}

	private void ShowObjects() {
		GameObject.Find("Flower").renderer.enabled = true;
		GameObject.Find ("bedofleaves").renderer.enabled = true;
	}
	
	//game flower icon
	//branch of flower with drag intruction
	public Texture2D instructionsBoxBorder, flowerShakingBorder, flowerStickBackground,
		unlockedFlowerStick, flowerSplash;
	
	public Vector2 flowerShakingBorderPos = Vector2.zero;
	public Vector2 flowerStickPos = Vector2.zero, flowerStickOffset = Vector2.zero;
	
	public Texture2D[] flowerStickImages = new Texture2D[0];
	
    protected void ShowFlowerGUI() {
		// Registers the draw callback once; a call while a block already exists does nothing.
		if(flowerBlock == null)
			flowerBlock = GUIController.get.ShowBlock(DrawFlowerGUI, 0f);
	}
	
	protected void HideFlowerGUI() {
		// Closes the block only when one was opened and GUIController.exist is true.
		if(flowerBlock != null && GUIController.exist)
			GUIController.get.CloseBlock(flowerBlock, 0f);
	}

	public Texture2D sliderBackground;
	public Texture2D sliderMarker;
	public Vector2 sliderPosition = Vector2.zero;
	private float barPixelOffset = 8f;

	protected bool showingSplash = false;
	protected float splashSize = 0f;
	
	protected IEnumerator DoEnding() {
		showingSplash = true;
		float start = Time.time;
		float elapsed;
		
		// splashSize grows linearly with Time.time over 0.8 s, for example 0.5 at 0.4 s, and Lerp
		// clamps it to 1 on the last frame.
		do {
			elapsed = (Time.time - start);
			splashSize = Mathf.Lerp(0f, 1f, elapsed / 0.8f);
			yield return 0;
		} while(elapsed < 0.8f);
		
		yield return new WaitForSeconds(0.6f);
		showingSplash = false;

		HideFlowerGUI();
		Tracker.EndTimedEvent(Application.loadedLevelName + ":" + "Played_Game");
        Debug.Log("End: " + Application.loadedLevelName + ":" + "Played_Game");
        // Continue stores the result and changes scene, while Retry reloads this level.
        GUIController.get.ShowNotification(string.Format(Local.STR["FlowerVictory"], 0),  Local.STR["FlowerTitle"], 
		Notification.OKButton(Local.STR["Cont"], UpdateScoreAndPerformSceneTransition),
		Notification.CancelButton(Local.STR["Retry"], ReloadGame));
	}
	
	protected void DrawFlowerGUI(GUIController.GUIBlock block) {
		GUILayout.BeginArea(CameraController.get.screenRect);

        //width/height of current widescreen resize as 2D scale for 16x9 width/height
        float factorX = CameraController.get.screenWidth / 960;
        float factorY = CameraController.get.screenHeight / 540;

		Rect flowerShakingBorderRect = new Rect(flowerShakingBorderPos.x * factorX, flowerShakingBorderPos.y * factorY, flowerShakingBorder.width * factorX, flowerShakingBorder.height * factorY);
		
		Color originalColor = GUI.color;
        // The red tint from damageBlink applies only to the stick background drawn next.
        if (flowerScript.damageBlink) {
            GUI.color = Color.red;
        }
		
		// The position scales with the screen, but the size stays at the texture's pixel size.
		GUI.DrawTexture(new Rect(flowerStickPos.x * factorX, flowerStickPos.y * factorY, flowerStickBackground.width, flowerStickBackground.height), flowerStickBackground);
		
		GUI.color = originalColor;
			
        if (!flowerScript.Unlocked()) {
        } else {
			// Indexed by attempts left, so flowerStickImages needs allowedAttempts + 1 entries.
			// With 4 allowed and 1 used it shows image 3, and image 0 is drawn on the losing pass
			// before the check below.
			GUI.DrawTexture(new Rect((flowerStickPos.x + flowerStickOffset.x) * factorX, (flowerStickPos.y + flowerStickOffset.y) * factorY, unlockedFlowerStick.width, unlockedFlowerStick.height), flowerStickImages[flowerScript.NumAttemptsLeft()]);
        }
		
        Rect instructionsBoxBorderRect = new Rect(10f, 10f, instructionsBoxBorder.width, instructionsBoxBorder.height);
    
        GUILayout.BeginArea(instructionsBoxBorderRect, instructionsBoxBorder);
		string text = string.Empty;
        // Picks the text by phase: locked, unlocked but not tracing, and tracing.
        if (!flowerScript.Unlocked()) {
			text = Local.STR["ShakeFlower"];
        } else if(!flowerScript.Tracing())
		{
			text = Local.STR["ClickFlower"];
        }
		else
        {
			text = Local.STR["TraceFlower"];
        }
		GUI.Label(new Rect(0, 0, instructionsBoxBorder.width, instructionsBoxBorder.height), text, flowerTextStyle);
        GUILayout.EndArea();
        
        // The splash is centred and scaled by splashSize, which DoEnding animates.
        if (showingSplash && flowerSplash) {
            float width = flowerSplash.width * splashSize;
            float height = flowerSplash.height * splashSize;
			GUI.DrawTexture(new Rect(
				(Screen.width - width)/2f,
				(Screen.height - height)/2f,
				width, height), flowerSplash, ScaleMode.StretchToFill);
        }
		
		GUILayout.EndArea();
        
		// Victory is checked before running out of attempts, so a pass where both hold counts as a
		// win. isFinishing then blocks both paths.
		if(flowerScript.ReachedEnd() && !isFinishing)
		{
            ObstacleSpawner spawner = GameObject.Find("ObstacleSpawner").GetComponent(typeof(ObstacleSpawner)) as ObstacleSpawner;
			AudioController.get.PlaySound("Flower_win");
			spawner.Cleanup();
			
			// Removes the Flower component so the flower stops reacting while the ending plays.
			flowerScript.DestroyFlower();
			
			GameController.get.SendSignal("s_Reward_Flower");
			
			isFinishing = true;
			StartCoroutine("DoEnding");
		}
		else
		if(flowerScript.NumAttemptsLeft()<=0 && !isFinishing)
		{
			ObstacleSpawner spawner = GameObject.Find("ObstacleSpawner").GetComponent(typeof(ObstacleSpawner)) as ObstacleSpawner;
			
			AudioController.get.PlaySound("Flower_lost");
			spawner.Cleanup();
			flowerScript.DestroyFlower();
			
			HideFlowerGUI();
			GUIController.get.ShowNotification(string.Format(Local.STR["FlowerDead"], 0),  
				Local.STR["FlowerTitle"], 
				Notification.CancelButton(Local.STR["Retry"], ReloadGame));
			
			isFinishing = true;
		}
    }

    private float GetFraction() {
		float value = flowerScript.GetDragDistance();
		float max = flowerScript.GetTargetDragDistance();
		// Returns the meter fill from 0 to 1; a meter of 500 against 2000 gives 0.25. When max is
		// 0, the meter, which is never negative, already meets it, so 1 is returned without
		// dividing.
		return (value >= max) ? 1f : (value/max);
	}
	
	private void UpdateScoreAndPerformSceneTransition()
    {
		// Stores the quest and flower results before loading the next scene.
		InfoController.get.SetVariable("Stat_Quest", 27);
		InfoController.get.SetVariable("Sister_flower", 1);
		InfoController.get.SetVariable("Flower_picked", 1);
		GameController.get.SendSignal("s_Show_FlowerProp");
		LevelLoader.get.Load("Barracoon");

    }
	
    private void ReloadGame() {
		Tracker.LogEvent(Application.loadedLevelName + ":" + "Reload_Game");
		Debug.Log (Application.loadedLevelName + ":" + "Reload_Game");
		LevelLoader.get.Load("Flower");
    }
}
