using UnityEngine;

/// <summary>
/// Savegames in PlayerPrefs, each under "Savegame_" + its key so they cannot collide with settings.
/// </summary>
public class IPhoneStorageAdapter : BaseStorageAdapter {
	private const string PREFIX = "Savegame_";
	
	public override void Save(string key, string data) {
		PlayerPrefs.SetString(PREFIX + key, data);
		PlayerPrefs.Save();
	}
	
	public override string Load(string key) {
		return PlayerPrefs.HasKey(PREFIX + key) ? PlayerPrefs.GetString(PREFIX + key) : null;
	}
	
	public override void Delete(string key) {
		PlayerPrefs.DeleteKey(PREFIX + key);
		PlayerPrefs.Save();
	}
	
	public override bool DoesExist(string key) {
		return PlayerPrefs.HasKey(PREFIX + key);
	}
}
