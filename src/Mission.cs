using UnityEngine;
using System;

/// <summary>
/// A running mission. MissionController spawns it from its template when a level has loaded; it
/// then lives across level loads and receives GameController's signals.
/// </summary>
public abstract class Mission : MonoBehaviour {
	/// <summary>
	/// The mission's settings for one scene.
	/// </summary>
	[Serializable]
	public class ScenePrefabCollection {
		public string scene = string.Empty;
		/// <summary>
		/// Signal sent when the player presses Escape or clicks in this scene.
		/// </summary>
		public string escapeSignal = string.Empty;
	}
	
	public ScenePrefabCollection[] scenes = new ScenePrefabCollection[0];
	
	/// <summary>
	/// The settings of the loaded level; a scene without settings gets empty ones.
	/// </summary>
	public ScenePrefabCollection GetCurrentScenePrefabCollection() {
		foreach(ScenePrefabCollection collection in scenes) {
			if(collection.scene == Application.loadedLevelName) {
				return collection;
			}
		}
		ScenePrefabCollection empty = new ScenePrefabCollection();
		empty.scene = Application.loadedLevelName;
		return empty;
	}
	
	internal void Spawn() {
		OnMissionSpawn();
	}
	
	protected virtual void OnMissionSpawn() {
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// The mission's subscriptions to the game's variables end with it.
	/// </summary>
	protected virtual void OnDestroy() {
		if(InfoController.exist) {
			InfoController.get.UnsubscribeAll(this);
		}
	}
	
	public abstract void Signal(string signal);
}
