using UnityEngine;

/// <summary>
/// Loads levels by name or build index and remembers the level loaded before the current one. It
/// lives across level loads, so every load is seen, also those made without it.
/// </summary>
public class LevelLoader : MonoBehaviour {
	private static LevelLoader instance;

	private int currentLevel = -1;
	private int previousLevel = -1;

	public static LevelLoader get {
		get {
			if(instance == null) {
				instance = new GameObject("LevelLoader").AddComponent<LevelLoader>();
			}
			return instance;
		}
	}

	public bool isLoading {
		get {
			return Application.isLoadingLevel;
		}
	}

	public void Load(string levelName) {
		Application.LoadLevel(levelName);
	}

	public void Load(int levelIndex) {
		Application.LoadLevel(levelIndex);
	}

	public void LoadPreviously() {
		Load(previousLevel);
	}

	private void Awake() {
		DontDestroyOnLoad(gameObject);
		currentLevel = Application.loadedLevel;
	}

	private void OnLevelWasLoaded(int level) {
		previousLevel = currentLevel;
		currentLevel = level;
	}
}
