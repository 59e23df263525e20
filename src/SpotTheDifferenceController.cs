/*
 * Runs one timed round. StartGame begins a startup delay, after which the round runs until the
 * timer reaches zero or every listed difference is solved. It keeps the score that block clicks
 * raise or lower. It also formats score and remaining time for the GUI, which polls IsGameOver.
 */
using UnityEngine;

public class SpotTheDifferenceController : MonoBehaviour {
	public float pointsForCorrect;
	public float pointsForWrong;
	
	private float currentScore = 0;
	
	public float totalGameTime;
	private float gameTimeLeft;
	
	/// <summary>
	/// DifferenceBlock.Clicked reads this, so clicks made during the startup delay are ignored.
	/// </summary>
	public bool isGameRunning {
		get { return gameRunning; }
	}
	
	private float gameStartTime;
	
	private bool gameRunning;
	private bool gameOver = false;
	
	public float startupTime;
	
	private float _lapsedStartupTime;
	private bool startingup;
	
	public GameObject[] differenceBlocks = new GameObject[0];
	
	// Use this for initialization
	void Start() {
		VerifyBlocks();
		// Filled here so the timer shows the full time before the round starts.
		gameTimeLeft = totalGameTime;
	}
	
	public void StartGame() {
		_lapsedStartupTime = 0;
		startingup = true;
	}
	
	public void StartGameRightNow() {
		startingup = false;
		gameRunning = true;
		gameStartTime = Time.time;
		SpotTheDifferenceMouseController mouseController = GameObject.Find("MouseController (SpotTheDifference)").GetComponent(typeof(SpotTheDifferenceMouseController)) as SpotTheDifferenceMouseController;
		mouseController.StartDrawDualCursor();
	}

	public void EndGame() {
		gameRunning = false;
		gameOver = true;
	}
	
	void Update () {
		if (startingup) {
			_lapsedStartupTime += Time.deltaTime;
			// With startupTime 2, the round starts on the first frame where the summed delta time
			// exceeds 2 seconds.
			if (_lapsedStartupTime > startupTime) {
				StartGameRightNow();
			}
		}
		if (gameRunning) {
			UpdateGameTimeLeft();
			if (gameTimeLeft <= 0) {
				EndGame();
			} else if (AllSolved()) {
				EndGame();
			}
		}
	}
	
	public bool IsGameOver() {
		return gameOver;
	}
	
	private void UpdateGameTimeLeft() {
		// Rounded to whole seconds: with totalGameTime 60 and 12.4 s elapsed, RoundToInt(47.6)
		// gives 48.
		gameTimeLeft = Mathf.RoundToInt(totalGameTime - (Time.time-gameStartTime));
	}
	
	private bool AllSolved() {
		// An empty array counts as all solved, so the round would end on its first running frame.
		foreach (GameObject differenceBlock in differenceBlocks) {
			DifferenceBlocks differenceScript = differenceBlock.GetComponent(typeof(DifferenceBlocks)) as DifferenceBlocks;
			if (!differenceScript.IsSolved()) {
				return false;
			}
		}
		return true;
	}
	
	public void AddPoints() {
		AdjustPoints(pointsForCorrect);
		AudioController.get.PlaySound("Correct_answer");
	}
	
	public void SubtractPoints() {
		AdjustPoints(-pointsForWrong);
		AudioController.get.PlaySound("Wrong_answer");
	}
	
	private void AdjustPoints(float points) {
		// The score never drops below zero: at 5 with a penalty of 10 it becomes 0, not -5.
		if (currentScore + points < 0) {
			currentScore = 0;
		} else {
			currentScore += points;
		}
	}
	
	public float GetScore() {
		return currentScore;
	}

	public void DrawScore() {
		GUILayout.Box(Mathf.RoundToInt(currentScore).ToString());
	}

	public void DrawTimeLeft() {
		GUILayout.Box(GetTimeLeftString());
	}
	
	public string GetTimeLeftString() {
		// Output is MM:SS. For example, 125 gives "02:05" and 1500 gives "25:00".
		float numMinutes = Mathf.Floor(gameTimeLeft / 60f);
		float numSeconds = gameTimeLeft % 60f;
		
		string minString = string.Empty;
		string secondString = string.Empty;
		if (numMinutes >= 10) {
			minString = System.Convert.ToString(Mathf.RoundToInt(numMinutes));
		} else {
			// Below ten minutes numMinutes%10 equals numMinutes, so this branch only adds a
			// leading zero.
			minString = "0" + System.Convert.ToString(Mathf.RoundToInt(numMinutes%10));
		}
		
		if (numSeconds < 10) {
			secondString = "0" + System.Convert.ToString(Mathf.RoundToInt(numSeconds));
		} else {
			secondString = System.Convert.ToString(Mathf.RoundToInt(numSeconds));
		}
		
		return (minString + ":" + secondString);
	}
	
	private void VerifyBlocks() {
		foreach (GameObject differenceBlock in differenceBlocks) {
			DifferenceBlocks differenceScript = differenceBlock.GetComponent(typeof(DifferenceBlocks)) as DifferenceBlocks;
			if (!differenceScript.Verify()) {
				// This only logs a warning, and the round still goes on with the block as it is.
				Debug.LogWarning("At least one of the difference blocks haven't been set up properly");
			}
		}
	}
}
