using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The running game: broadcasts signals, knows the scene's agents, pauses, starts the chosen
/// mission when the next level has loaded, and saves and restores the game state.
/// </summary>
public class GameController : MonoBehaviour {
	private static GameController instance;
	
	public static GameController get {
		get {
			if(instance == null) {
				instance = new GameObject("GameController").AddComponent<GameController>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	
	public event SignalHandler signalEvent;
	
	public List<Agent> agents = new List<Agent>();
	
	/// <summary>
	/// Mission to spawn when the next level has loaded; empty for none.
	/// </summary>
	public string spawnMissionName = string.Empty;
	
	private Hashtable restoredVariables;
	private Hashtable restoredAgents;
	
	public void SendSignal(string signal) {
		if(signalEvent != null) {
			signalEvent(signal);
		}
		foreach(Agent agent in agents.ToArray()) {
			agent.Signal(signal);
		}
		Mission mission = MissionController.get.currentMission;
		if(mission != null) {
			mission.Signal(signal);
		}
		foreach(Timeline timeline in Timeline.timelines) {
			timeline.Signal(signal);
		}
	}
	
	public void PauseGame() {
		Time.timeScale = 0f;
	}
	
	public void UnpauseGame() {
		Time.timeScale = 1f;
	}
	
	/// <summary>
	/// Ends the running game: the mission is removed and every variable is gone; those who
	/// subscribed to the variables, such as the quest tracker, stay subscribed.
	/// </summary>
	public void ClearScene() {
		MissionController.get.RemoveMission();
		if(InfoController.exist) {
			InfoController.get.ClearVariables();
		}
		spawnMissionName = string.Empty;
		restoredVariables = null;
		restoredAgents = null;
		UnpauseGame();
	}
	
	/// <summary>
	/// The game state: the variables, the loaded level, the running mission and each agent's state
	/// by its storageID. Setting it ends the running game and loads the saved level, whose objects
	/// wake with the saved variables; once it has loaded the mission is spawned, the variables are
	/// restored over its start values and the agents are put back.
	/// </summary>
	public Hashtable storageData {
		get {
			Mission mission = MissionController.get.currentMission;
			Hashtable data = new Hashtable();
			data["variables"] = InfoController.get.storageData;
			data["level"] = Application.loadedLevelName;
			data["mission"] = mission != null ? mission.name : string.Empty;
			Hashtable agentData = new Hashtable();
			foreach(Agent agent in agents) {
				agentData[agent.storageID] = agent.storageData;
			}
			data["agents"] = agentData;
			return data;
		}
		set {
			ClearScene();
			spawnMissionName = (string)value["mission"];
			restoredVariables = (Hashtable)value["variables"];
			restoredAgents = (Hashtable)value["agents"];
			InfoController.get.storageData = restoredVariables;
			LevelLoader.get.Load((string)value["level"]);
		}
	}
	
	void OnLevelWasLoaded(int level) {
		if(spawnMissionName != string.Empty) {
			if(MissionController.get.MissionExist(spawnMissionName)) {
				MissionController.get.SpawnMission(spawnMissionName);
			}
			spawnMissionName = string.Empty;
		}
		if(restoredVariables != null) {
			InfoController.get.storageData = restoredVariables;
			restoredVariables = null;
		}
		if(restoredAgents != null) {
			foreach(Agent agent in agents.ToArray()) {
				if(restoredAgents.ContainsKey(agent.storageID)) {
					agent.storageData = (Hashtable)restoredAgents[agent.storageID];
				}
			}
			restoredAgents = null;
		}
	}
	
	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}
}
