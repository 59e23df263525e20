using UnityEngine;
using System.Collections;

/**
 * The Mission class for demonstrating imperfections in Space Time Travel.
 * Manages actions central to the Space Time Travel game experience.
 *
 * @since 0.9.8
 */
public class PHMission : Mission {	
	/// <summary>
	/// Autosave slot number used by autosaveName.
	/// </summary>
	protected int autosaveSlot = 1;
	
	/**
	 * This is called when the Mission is loaded into the scene. I stole this from a previous mission.
	 * @since 0.9.8
	 */
	 protected override void OnMissionSpawn () {
		base.OnMissionSpawn();
		InfoController.get.SetVariable("Stat_Health", GameInfo.get.playerStartHealth);
		InfoController.get.SetVariable("_AnachronisticUses", GameInfo.get.maxAnachronisticUses);
		InitSoundEvents ();		
		StartCoroutine("DoAutoSave");
	}
	
	protected string autosaveName {
		get { return "AutoSave " + autosaveSlot; }
	}
	
	protected IEnumerator DoAutoSave () {
		while (true) {
			// autoSaveInterval is given in minutes, so a value of 2 waits 120 seconds.
			yield return new WaitForSeconds(GameInfo.get.autoSaveInterval*60f);
			if (GameGUI.get != null) {
				// While dialogue, user prompts or a cutscene are active, the check is retried
				// every 5 seconds.
				while(ConversationAgent.isAnyTalking || GUIController.get.waitingForUser || CameraController.get.cutscene) {
					yield return new WaitForSeconds(5f);
				}
			}
		}
	}
	
	protected void DoSave () {
	}
	
	public override void Signal (string signal) {
		if (signal == "_endDemo") {
			GUIController.get.ShowNotification(Local.STR["Demo_EndMessage"], 
					Notification.Button(Local.STR["Demo_TryAgain"], delegate() {
						GameController.get.ClearScene();
						LevelLoader.get.Load("Menu");
					}),
					Notification.Button(Local.STR["Demo_GotoWeb"], delegate () {
						Application.OpenURL("http://www.demo-site.example");
						// Web players stay open after the link is opened, while other platforms
						// quit.
						if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer) {
							//nothing to do.
						} else {
							Application.Quit ();
						}
					})
			);
		}
		// Continue after the first two navigator levels names the level to load next.
		if (signal == "s_Load_Beach") {
			LevelLoader.get.Load("Beach");
		} else if (signal == "s_Load_BeachToShip_BelowDeck") {
			LevelLoader.get.Load("Ship_BelowDeck");
		}
	}
	
	protected void InitSoundEvents () {
		InfoController.get.SubscribeToVariable("Stat_Health", new VariableChanged(HealthChanged));
		InfoController.get.SubscribeToPartialVariable("Inventory_", new PartialVariableChanged(InventoryChanged));
	}
	

	protected void HealthChanged(float before, float after) {
		// The looping decrease sound starts only if it is not already playing. A watcher coroutine
		// stops it once health stops falling.
		if (before > after) {//if its not already increasing, start the decrease sound
			if (!AudioController.get.IsPlaying("SoundEvent_Health_Decrease")) {
				AudioController.get.PlaySound ("SoundEvent_Health_Decrease", "Player_infection_increase", AudioController.Loop(true));
				StartCoroutine(CheckToStopHealthDecreaseSound());
			}
		}
		if (before < after) {
			if (!AudioController.get.IsPlaying("SoundEvent_Health_Increase")) {
				// The increase cue plays on its own channel and does not loop.
				AudioController.get.PlaySound ("SoundEvent_Health_Increase", "Player_infection_decrease", AudioController.Loop(false));
			}
		}
	}
	
	protected IEnumerator CheckToStopHealthDecreaseSound () {
		float lastHealth = GameInfo.get.health;
		while (true) {
			yield return new WaitForSeconds(0.1f);
			// Health is sampled every 0.1s, and the first sample that is not lower ends the sound.
			if (GameInfo.get.health < lastHealth) {
				lastHealth = GameInfo.get.health;
			} else {
				AudioController.get.StopSound ("SoundEvent_Health_Decrease");
				break;
			}
		}
	}
	
	protected void InventoryChanged (string variable, float before, float after) {
		// The sound plays only on a change from 0 to 1 that leaves the item in the inventory.
		if (Mathf.Approximately(before, 0f) && Mathf.Approximately(after, 1f) &&
		    InventoryController.get.HasItem(variable.Replace("Inventory_", string.Empty)))
		{
			AudioController.get.PlaySound("Item_in_inventory_Item_picked_up");
		}
	}
}
