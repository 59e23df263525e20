/*
 * Draws a test panel with four buttons that each load the "Docks" scene a different way, and also
 * declares two small enums for key presses and spawn styles.
 */
using UnityEngine;

public enum KeyPress
{
	NONE,
	LEFT,
	RIGHT
}

public enum SpawnObjectType
{
	THROW,
	APPEAR
}

public class TestLoad : MonoBehaviour 
{
	private AsyncOperation ao;

	private void OnGUI ()
	{
		if (GUILayout.Button ("Load (Async)")) 
		{
			this.ao = Application.LoadLevelAsync ("Docks");
		}

		if (GUILayout.Button ("Load (Async + Additive)")) 
		{
			this.ao = Application.LoadLevelAdditiveAsync ("Docks");
		}

		if (GUILayout.Button ("Load (Loader)")) 
		{
			LevelLoader.get.Load("Docks");
		}

		if (GUILayout.Button ("Load (Application)")) 
		{
			Application.LoadLevel("Docks");
		}

		// Labels appear only after one of the two async buttons has stored its operation in ao.
		if (this.ao != null) {
			GUILayout.Label ("Async.isDone " + this.ao.isDone);
			GUILayout.Label ("Async.progress " + this.ao.progress);
			GUILayout.Label ("Async.priority " + this.ao.priority);
		}
	}
}
