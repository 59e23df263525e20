/*
 * Runs one timed navigation round. StartGame records the start time and activates the ship; each
 * frame afterwards, Update counts time down and checks ship health. Running out of time, running
 * out of health, or ReachedEnd from the finish zone all go through EndGame, which stops the ship
 * and the wind. The result flags then pick the outro text, and DrawTimeLeft shows the remaining
 * time as a bar that shrinks.
 */
using UnityEngine;

public class NavigatorController : MonoBehaviour {

	private bool gameRunning    = false;
	private float gameStartTime = 0f;
	private float gameTimeLeft;
	private bool gameOver       = false;
    
	public float totalGameTime   = 30f;
	
	// win condition is getting to the end; showing this condition only
	public bool victory = true;
	public bool outOfHealth = false;
	public bool outOfTime = false;
	
	public GameObject shipObj;
    private NavigatorShip shipScript;
    
	public Vector2 timePosition         = Vector2.zero;
	public Texture2D timeImage;

    public Vector2 foodPosition         = Vector2.zero;
    public Texture2D foodImage;

	void Start() {
	
	}
	
	
	public float  timeLeft {
		get {return gameTimeLeft;}
	}
	
	#region Public Functions
	public void StartGame () {
		gameStartTime = Time.time;
		
		// In Navigator3 with that flag set the round is halved, e.g. 30 s becomes 15 s.
		if(Application.loadedLevelName == "Navigator3" && InfoController.get.IsVariableSet("Provisions_forged")){
			totalGameTime = totalGameTime / 2f;
		}
		
		
		//search through scene for ship GameObject with NavigatorShip Script
		if(GameObject.Find("Ship")){
			shipScript = shipObj.GetComponent(typeof(NavigatorShip)) as NavigatorShip;
			gameRunning = true;
			gameStartTime = Time.time;
            shipScript.ActivateShip();
		}else{
			Debug.LogWarning("No 'Ship' object has been added to the scene");
		}
	}
	
	public void EndGame () {
        gameRunning = false;
        shipScript.DeactivateShip();
		//Deactivate Wind script from the global wind object
		GlobalWind script = GameObject.Find("GlobalWind").GetComponent(typeof(GlobalWind))as GlobalWind;
		// Stopping the wind here ends its pushes and its GUI once the round stops.
		if(script != null){script.DeactivateWind();}
		
		gameOver = true;
		
	}
	
	/* Called from finishZone script in an object at the end of a map */
	public void ReachedEnd () {
		victory = true;
		EndGame();
	}
	
	public bool GameOver () {
		return gameOver;
	}
	
	#endregion
	
	void Update() {
		if(gameRunning){
			UpdateGameTimeLeft();
				
			//Make sure player is still alive, only ship health now
			if(shipScript.GetHealth() <= 0f){ 
				outOfHealth = true;
				EndGame();	
			}
		}
	}
	/// <summary>
	/// Order sets priority: losing health beats timing out, which beats victory, e.g. both flags
	/// set gives the health text.
	/// </summary>
	public string GetOutroText (float bonusReceived) {
		string outroText = string.Empty;
		
		if(outOfHealth){
			outroText = Local.STR["NavigatorOutOfHealth"];
		}else if(outOfTime){
			outroText = Local.STR["NavigatorOutOfTime"];
		}else if(victory){
			outroText = string.Format(Local.STR["NavigatorVictory"],bonusReceived);
		}
		
		return outroText;
	}
    
	private void UpdateGameTimeLeft () {
		// Time left is rounded to whole seconds, e.g. 30 - 12.6 = 17.4 becomes 17; AddTime raising
		// totalGameTime extends this directly.
		gameTimeLeft = Mathf.RoundToInt(totalGameTime - (Time.time - gameStartTime));
		
		if(gameTimeLeft <= 0f){
			outOfTime = true;
			EndGame();
		}

	}

	public void AddTime (float time) {
		totalGameTime += time;
	}
	
	public string GetTimeLeftString(){
        // Example: 75 s gives min 1 and seconds 15, so "01:15"; 5 s gives "00:05".
        float min = Mathf.Floor(gameTimeLeft / 60f);
        float seconds = gameTimeLeft % 60f;
        string minString = string.Empty;
        string secondString = string.Empty;
        if (min >= 10)
        {
            minString = "1" + System.Convert.ToString(Mathf.RoundToInt(min % 10f));
        }
        else
        {
            minString = "0" + System.Convert.ToString(Mathf.RoundToInt(min % 10f));
        }
        if (seconds < 10)
        {
            secondString = "0" + System.Convert.ToString(Mathf.RoundToInt(seconds));
        }
        else
        {
            secondString = System.Convert.ToString(Mathf.RoundToInt(seconds));
        }
        return minString + ":" + secondString;
	}
	
	public void DrawTimeLeft () {
		// Example: 15 of 30 s left gives 0.5, so the group below clips the full-width texture to
		// half its width instead of squashing it.
		float percentage = gameTimeLeft / totalGameTime;
        
        GUI.DrawTexture(new Rect(foodPosition.x, foodPosition.y,
            foodImage.width / 1.7f, foodImage.height / 1.7f),
            foodImage,
            ScaleMode.ScaleToFit);
        
        GUI.BeginGroup(new Rect(timePosition.x, timePosition.y,
			timeImage.width * percentage, timeImage.height));

        GUI.DrawTexture(new Rect(0, 0, timeImage.width, timeImage.height), timeImage);

		GUI.EndGroup();
	}
}
