using UnityEngine;

/// <summary>
/// Drives the memory quiz: zones are shown for timeToHideZones seconds after StartGame, then
/// hidden, then NUM_QUESTIONS distinct zones are asked one at a time with NUM_ANSWERS_PER_QUESTION
/// choices each.
/// </summary>
public class MemoryController : MonoBehaviour {
	
    public MemoryZone[] zones = new MemoryZone[0]; // Contains each zone
	
    /// <summary> The number of questions left to ask </summary>
    private int questionsLeft = 4;
	
    /// <summary> true if the session has been started by the user </summary>
    private bool sessionStarted = false;
	
    /// <summary> The number of seconds to wait before we remove the visible location markers and start the questions</summary>
    public float timeToHideZones = 10f;
    /// <summary> The time in seconds after sessionStart that we removed the location markers </summary>
    private float gameInitTime = 0f;
    private bool gameInitiated = false;
    /// <summary>
    /// Flag showing the controller that we are showing the question screen
    /// </summary>
    private bool showingQuestion = false;
    private bool showingAnswer = false;
    private bool answersGenerated = false;
    /// <summary> true when the user has completed the lest </summary>
    private bool gameOver = false;
    /// <summary>
    /// points earned
    /// </summary>
    private int points = 0;
    public int NUM_QUESTIONS = 5;
    private int currentQuestionNumber;
	/// <summary>
	/// Amount of seconds since start of the game 
	/// </summary>
    private float timeSinceStart;
    public int ANSWERED_CORRECT_POINTS = 20;
	
	
	/// <summary> Number of Zones on the map that the player can select </summary>
	private int NUM_AREAS;
	/// <summary> Array of flags that hold which areas have been used in the current session </summary>
	private bool[] areasUsed;
	/// <summary> A array of the Area IDs that hold the questions for this session </summary>
	private int[] questions;
	/// <summary> A array of the Area IDs that hold the answers for the current question </summary>
	private int[] answers;
	// Generated later after areas are generated
	private bool[] answersUsed;
    /// <summary> The number of answers to choose from</summary>
    private int NUM_ANSWERS_PER_QUESTION = 4;
	
	// Use this for initialization
	void Start () {
        // Number of zones to use as answers and questions
		NUM_AREAS = zones.Length;
		// Both flag arrays are indexed by zone position, so every area ID used elsewhere must lie
		// in 0..NUM_AREAS-1.
		areasUsed = new bool[NUM_AREAS];
		answersUsed = new bool[NUM_AREAS];
		
		// Number of questions for this session
		questions = new int[NUM_QUESTIONS];

        // Answers to each question
        answers = new int[NUM_ANSWERS_PER_QUESTION];
		
		// Questions are drawn once per scene load; ClearAnswers must follow so every answer slot
		// starts at the -99 empty marker.
		GenerateSessionQuestions();
		ClearAnswers();
	}
	
	public void StartGame()
    {
        gameInitTime = Time.time;
        sessionStarted = true;
    }
	
	/*
	 * Shows Question & Answers to User
	 * 
	 * Click on markers to answer
	 * 
	 */
	
	// Update is called once per frame
	void Update () {
        // Nothing advances, and timeSinceStart stays 0, until StartGame has been called.
        if (!sessionStarted) { return; }
        timeSinceStart = Time.time - gameInitTime;

        // Hide the start map areas
        if (timeSinceStart >= timeToHideZones && !gameInitiated) {
            gameInitiated = true;
            HideAll();
        }
        else if (!showingQuestion && !showingAnswer && gameInitiated) {
            // questionsLeft is never changed, so this test always passes.
            if (questionsLeft>0){
            Show(zones[questions[currentQuestionNumber]]);
            showingQuestion=true;
			}
        }
		else if (showingQuestion && !answersGenerated && gameInitiated) {
			GenerateAnswers();
            answersGenerated = true;
                
		}
	}
	
	/// <summary> Useful if we need to display it somewhere in the game </summary>
	public float GetTimeTilHideZones () {
        return timeToHideZones;
    }
	
    public void GoToNextQuestion()
    {
        // currentQuestionNumber runs 0..NUM_QUESTIONS-1; pressing next on the last question sets
        // gameOver instead of advancing.
        if (currentQuestionNumber < (NUM_QUESTIONS-1))
        {
            currentQuestionNumber++;
            showingQuestion = true;
            showingAnswer = false;
            // Clearing first resets both the -99 slots and the used flags, otherwise
            // GenerateAnswers would keep the previous question's choices.
            ClearAnswers();
            GenerateAnswers();
            HideAll();
            Show(zones[questions[currentQuestionNumber]]);
        }
        else
        {
            gameOver = true;
			
        }
    }
    public bool GameOver(){
		return gameOver;	
	}
	public void ShowAnswer()
    {
        showingAnswer = true;
        showingQuestion = false;
    }
	public bool ShowingAnswer () {
        return showingAnswer;
    }
	public bool GameInitiated()
    {
        return gameInitiated;
    }
	// Amount of seconds since start of the game 
	public float TimeSinceStart() {
        return timeSinceStart;
    }
	// Return if we are showing the question screen
	public bool ShowingQuestion() {
        return showingQuestion;
    }
	
	/// <summary> Add player points </summary>
	public void AddPoints()
    {
        AddPoints(ANSWERED_CORRECT_POINTS);
    }
	public void AddPoints(int numPoints)
    {
        points += numPoints;
    }
	public int GetPoints () {
        return points;
    }
	
	/* Private Functions */
	private void GenerateSessionQuestions(){
		// Each question is a distinct area, so NUM_QUESTIONS must not exceed NUM_AREAS or
		// GetRandomQuestion loops forever.
		for(int i=0;i<NUM_QUESTIONS;i++){
			questions[i] = GetRandomQuestion();	
		}
	}
	private int GetRandomQuestion(){
		int val;
		do{
			// The int overload of Random.Range excludes the maximum, giving 0..NUM_AREAS-1; the
			// rounding has no effect on an int.
			val = Mathf.RoundToInt(Random.Range(0, NUM_AREAS));
		}while(AreaUsed(val));
		UseArea(val);		
		return val;
	}
    private void UseArea(int areaID)
    {
        areasUsed[areaID] = true;
    }
    private bool AreaUsed(int areaID)
    {
        return areasUsed[areaID];
    }
    private void GenerateAnswers()
    {
        int correctAnswerID = questions[currentQuestionNumber];
        // Random.Range with ints gives 0..3 here, so the correct answer lands in one of the four
        // slots.
        int correctPosition = Mathf.RoundToInt(Random.Range(0, NUM_ANSWERS_PER_QUESTION));
        //Store it
        answers[correctPosition] = correctAnswerID;
        // Marking the correct area used keeps it from also appearing as a wrong choice.
        answersUsed[correctAnswerID] = true;

        //Generate incorrect answers
        for (int i = 0; i < NUM_ANSWERS_PER_QUESTION; i++)
        {
            // Only slots still holding -99 are filled, which leaves the correct answer's slot
            // alone.
            if(answers[i]==-99){
                answers[i] = GetIncorrectAnswer();
            }
        }
    }
    private void ClearAnswers()
    {
        for (int i = 0; i < NUM_ANSWERS_PER_QUESTION; i++)
        {
            answers[i] = -99;
        }
        for (int i = 0; i < NUM_AREAS;i++ )
        {
            answersUsed[i] = false;
        }
    }

	public int GetAnswerFromPosition(int guessPos){
		return answers[guessPos];
	}

    private int GetIncorrectAnswer()
    {
        //Automatically used if a question of an island that we don't want as an answer is chosen
        if (questions[currentQuestionNumber] == 2 || questions[currentQuestionNumber] == 4)
        {
            answersUsed[2] = true;
            answersUsed[4] = true;
        }
        int val;
        do
        {
            val = Mathf.RoundToInt(Random.Range(0, NUM_AREAS));
        } while (answersUsed[val]==true);
        answersUsed[val] = true;

        //Again
        if (val == 2 || val == 4 || questions[currentQuestionNumber] == 2 || questions[currentQuestionNumber] == 4)
        {
            answersUsed[2] = true;
            answersUsed[4] = true;
        }
        return val;
    }
	
	/// <summary> Returns a string holding the name of the answer </summary>
    public string GetAnswerLabel(int answerPos)
    {
        return GetLabel(answers[answerPos]);
    }
	
	/// <summary> Returns the localized name of the area given its area ID, or an empty string for {-99} </summary>
	public string GetLabel(int areaID){
		// -99 marks an unfilled answer slot and yields an empty label instead of indexing zones.
		if (areaID == -99) { return string.Empty; }
		else{
			// zoneName is a key into the Local.STR table, not display text.
			return Local.STR[zones[areaID].zoneName];
		}
	}
	
	/// <summary> Returns the area ID of the current question, which is the correct answer </summary>
    public int GetCurrentCorrectAnswer()
    {
        return questions[currentQuestionNumber];
    }
	
	/// <summary> Shows the scene's markers as visible </summary>
    private void ShowAll()
    {
        foreach (MemoryZone zone in zones)
        {
			if(zone != null)
	            zone.zoneObject.renderer.enabled = true;
        }
    }
	/// <summary> Hides in-scene markers </summary>
    private void HideAll()
    {
        foreach (MemoryZone zone in zones)
        {
			if(zone != null)
	            zone.zoneObject.renderer.enabled = false;
        }
    }
	/// <summary> Shows a marker by making it visible </summary>
    private void Show(MemoryZone zone)
    {
        // Looks up by reference, so a MemoryZone not in the zones array only logs a warning.
        int i = FindAreaIndex(zone);
        if (i != -1)
        {
            zones[i].zoneObject.renderer.enabled = true;
        }
        else
        {
            Debug.LogWarning("Didn't find the zone: " + zone.zoneName + " in predefined MemoryZones");
        }
    }
	/// <summary> Hides a marker by making it invisible </summary>
    private void Hide(MemoryZone zone)
    {
        int i = FindAreaIndex(zone);

        if (i != -1)
        {
            zones[i].zoneObject.renderer.enabled = false;
        }
        else
        {
            Debug.LogWarning("Didn't find the zone: " + zone.zoneName + " in predefined MemoryZones");
        }
    }
	
	/// <summary> Finds the array position number given an in scene marker </summary>
	private int FindAreaIndex (MemoryZone zone) {
		for(int i=0;i<zones.Length;i++){
			if( zones[i]==zone){
				return i;
			}
		}
		return -1;
	}
}

[System.Serializable]
public class MemoryZone{
    /// <summary>
    /// Inspector-set pair of a scene marker and its localization key.
    /// </summary>
    public GameObject zoneObject;
    public string zoneName=string.Empty;
}
