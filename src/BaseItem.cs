/*
 * A serializable item made of a name and interactions, each pairing another name with a signal
 * string.
 */
using UnityEngine;
using System;

[Serializable]
public abstract class BaseItem {
	[Serializable]
	public class Interaction {
		public string other = string.Empty;
		public string signal = string.Empty;
		
		public Interaction Clone() {
			return (Interaction)MemberwiseClone();
		}
	}
	
	public string name = string.Empty;
	public Interaction[] interactions = new Interaction[0];
	
	public string codeName {
		// With classifierID "Item" and name "Key", this gives "Item_Key".
		get { return classifierID + "_" + name; }
	}
	
	protected abstract string classifierID { get; }
}
