/*
 * An inventory entry, unlocked while the variable named by its code name is set. Using it with
 * another item sends one signal.
 */
using UnityEngine;
using System;

[Serializable]
public class InventoryItem : BaseItem, IPreviewable {
	public Texture2D image;
	
	protected override string classifierID {
		get { return "Inventory"; }
	}
	
	public bool unlocked {
		get { return InfoController.get.IsVariableSet(codeName); }
	}
	
	public Texture2D previewImage {
		get { return image; }
	}
	
	public string description {
		get { return Local.STR[codeName + "_Description"]; }
	}
	
	public string id {
		get { return codeName; }
	}
	
	public void UseWith(InventoryItem other) {
		foreach(Interaction interaction in interactions) {
			if(interaction.other == other.codeName) {
				// The default signal for key used with door is s_key_door. Only the first matching
				// interaction fires.
				GameController.get.SendSignal(interaction.signal != string.Empty ? interaction.signal : "s_" + codeName + "_" + other.codeName);
				return;
			}
		}
	}
}
