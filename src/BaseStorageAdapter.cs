/// <summary>
/// Keeps frozen savegames (strings) under names.
/// </summary>
public abstract class BaseStorageAdapter {
	public abstract void Save(string key, string data);
	
	/// <summary>
	/// The data saved under key, or null when there is none.
	/// </summary>
	public abstract string Load(string key);
	
	public abstract void Delete(string key);
	
	public abstract bool DoesExist(string key);
}
