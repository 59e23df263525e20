/*
 * Keeps one tracker object that times each quest in each level. The instance getter creates it
 * from a Resources prefab on first use, but only while playing. Awake destroys any duplicate and
 * keeps the first across scene loads. Start subscribes to Stat_Quest and opens a timed event named
 * level:quest. For example, level Beach and quest "Find the Key" give "Beach:Find_the_Key". Each
 * quest change ends the open event and starts one for the new quest.
 */
using UnityEngine;
using System;
using System.Diagnostics;

/// <summary>
/// This script captures the current level and scene and logs them to the tracker.
/// </summary>

public class PHTracker : MonoBehaviour {
	string stringOfNewEvent = string.Empty;	//The current string of objects to end.
	string _currentQuest = string.Empty;

	static private PHTracker _instance = null;
	static public PHTracker instance {
		get {
			if (_instance == null && Application.isPlaying) {
				_instance = Instantiate(Resources.Load("Standard/InScene/PHTracker",typeof(PHTracker))) as PHTracker;
				return _instance;
			}
			return _instance;
		}
		set { _instance = value; }
	}
	
	public string currentQuest {
		get {
			// This fills the value lazily when empty. QuestChange and StartTrackingQuest overwrite
			// it.
			if (_currentQuest == string.Empty) { _currentQuest = ReplaceSpaceWithUnderscore(GameInfo.get.GetQuestTitle()); }
			return _currentQuest;
		}
	}

	void Awake () {
		if (_instance != null && _instance != this) {
			DestroyImmediate(gameObject);
			// After the duplicate is destroyed, disabling it keeps its later callbacks from
			// running.
			enabled = false;
		} else {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}

	void Start () {
		InfoController.get.SubscribeToVariable("Stat_Quest",new VariableChanged(QuestChange));
		StartTrackingQuest();
	}

	void OnDestroy () {
		if (_instance == this) {
			instance = null;
		}
	}

	void QuestChange(float before, float after) {
		Tracker.EndTimedEvent (stringOfNewEvent);
		UnityEngine.Debug.Log ("End: " + stringOfNewEvent);
		// The title comes from the new value of Stat_Quest, cast to an int.
		_currentQuest = ReplaceSpaceWithUnderscore(GameInfo.get.GetQuestTitle((int)after));
		stringOfNewEvent = string.Empty;
		stringOfNewEvent = Application.loadedLevelName.ToString () + ":" + _currentQuest;
		Tracker.StartTimedEvent (stringOfNewEvent);
		UnityEngine.Debug.Log("Start: " + stringOfNewEvent);
	}

	string ReplaceSpaceWithUnderscore (string inputString) {
		return inputString.Replace (" ","_");
	}

	public void StartTrackingQuest() {
		_currentQuest = ReplaceSpaceWithUnderscore(GameInfo.get.GetQuestTitle());
		stringOfNewEvent = Application.loadedLevelName.ToString () + ":" + _currentQuest;
		Tracker.StartTimedEvent (stringOfNewEvent);
		UnityEngine.Debug.Log(stringOfNewEvent);
	}
}
