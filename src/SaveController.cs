/*
 * Saves and restores the game's storage data through a storage adapter and keeps an index of save
 * names with their last save times. Save serializes GameController's storageData with Store.Freeze
 * under the given name, then updates the index, which is stored under its own key. Load reverses
 * this, and Delete removes both the entry and its index record. Access goes through the static get
 * property, which loads a prefab from Resources when no instance exists; Awake destroys any extra
 * copy.
 */
using UnityEngine;
using System.Collections;

public class SaveController : MonoBehaviour {
	
	
	private static SaveController instance;
	

	private static string SAVEGAMELISTKEY = "SaveGameList";
		
	
	public static SaveController get{
		get{
			if(Application.isPlaying)
			{
				if(instance == null) 
				{
					Debug.Log("Instantiating SaveController");
					// Only in play mode; the prefab is instantiated once and kept across scene
					// loads by Init.
					instance = Instantiate(Resources.Load("Standard/Instantiated/SaveController", typeof(SaveController))) as SaveController;
					instance.Init();
				}
				return instance;
			}
			else
			{
				Debug.LogError("SaveController not available in edit mode");
				return null;
			}
		}
		
	}
	
	private static BaseStorageAdapter _storageAdapter;
	
	private static BaseStorageAdapter storageAdapter{
		get{
			if(_storageAdapter == null)
			{
				// The adapter is created on first use and shared by all instances.
				_storageAdapter = new IPhoneStorageAdapter();
			}			
			
			return _storageAdapter;
		}
	}
	

	protected void Init()
	{
		DontDestroyOnLoad(instance);
	}
	
	void Awake()
	{
		// A second copy destroys its own object; the first registers itself and survives scene
		// loads.
		if(instance != null && instance != this)
		{ 
            Destroy(this.gameObject);
            this.enabled=false;
		} 
		else
		{
			instance = this;
			Init();
		}
	}
	
	public void Save(string saveName)
	{
		// The index's own key is refused as a save name, so a save can't overwrite the index.
		if(saveName != SaveController.SAVEGAMELISTKEY)
		{
			Hashtable data = GameController.get.storageData;
			
			string frozen = Store.Freeze(data);
			
			storageAdapter.Save(saveName, frozen);
			
	        Hashtable savegameList = GetSavegameList ();

	        if (savegameList.ContainsKey (saveName))
	        {
	            // Saving an existing name again only refreshes its timestamp.
	            savegameList[saveName] = System.DateTime.Now;
	        }
	        else
	        {
	            savegameList.Add (saveName, System.DateTime.Now);
	        }
	        string frozenSGL  = Store.Freeze (savegameList);
	        storageAdapter.Save (SAVEGAMELISTKEY, frozenSGL);

		}
	}
	
	public void Load(string saveName)
	{
		string frozen = storageAdapter.Load(saveName);
		Hashtable data = (Hashtable) Store.Thaw(frozen);
		
		GameController.get.storageData = data;
	}
	
	public void Delete(string saveName)
	{
		storageAdapter.Delete(saveName);

		//update the list.
        Hashtable savegameList = GetSavegameList ();
        savegameList.Remove (saveName);
        string frozenSGL = Store.Freeze (savegameList);
        storageAdapter.Save (SAVEGAMELISTKEY, frozenSGL);

	}
	
	public bool DoesExist(string saveName)
	{
		return storageAdapter.DoesExist(saveName);
	}
	
	
	
	
	public Hashtable GetSavegameList ()
    {
        string frozenResult = storageAdapter.Load (SAVEGAMELISTKEY);
        // With no stored index yet, the list is empty.
        if (frozenResult == null)
        {
            return new Hashtable ();
        }
        Store.Thaw (frozenResult); //found it neccessary to two pass this, otherwise we get a type exception.

        return (Hashtable) Store.Thaw (frozenResult);
    }
	
	
	
}
