using UnityEngine;
using System;

/// <summary>
/// Holds the mission templates (a prefab in Resources) and the mission that is running.
/// </summary>
public class MissionController : MonoBehaviour {
	[Serializable]
	public class MissionTemplate {
		public string name = string.Empty;
		/// <summary>
		/// The level a new game of this mission starts in.
		/// </summary>
		public string startScene = string.Empty;
		public Mission prefab;
	}
	
	private static MissionController instance;
	
	public static MissionController get {
		get {
			if(instance == null) {
				instance = Instantiate(Resources.Load("Standard/Instantiated/MissionController", typeof(MissionController))) as MissionController;
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	
	public MissionTemplate[] missions = new MissionTemplate[0];
	
	private Mission mission;
	
	public Mission currentMission {
		get { return mission; }
	}
	
	public bool MissionExist(string name) {
		return GetMissionTemplate(name) != null;
	}
	
	public MissionTemplate GetMissionTemplate(string name) {
		foreach(MissionTemplate template in missions) {
			if(template.name == name) {
				return template;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Replaces the running mission with a new one made from the named template.
	/// </summary>
	internal void SpawnMission(string name) {
		RemoveMission();
		MissionTemplate template = GetMissionTemplate(name);
		mission = Instantiate(template.prefab) as Mission;
		mission.name = template.name;
		mission.Spawn();
	}
	
	internal void RemoveMission() {
		if(mission != null) {
			Destroy(mission.gameObject);
		}
		mission = null;
	}
	
	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}
}
