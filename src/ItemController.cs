/*
 * Holds an item array and a name index rebuilt by Init, in which a repeated name keeps the later
 * item.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemController<T> : MonoBehaviour where T : BaseItem, new() {
	public T[] items = new T[0];
	
	protected Dictionary<string, T> itemsByName = new Dictionary<string, T>();
	
	public T[] itemsCopy {
		get { return (T[])items.Clone(); }
	}
	
	protected virtual void Init() {
		itemsByName.Clear();
		foreach(T item in items) {
			itemsByName[item.name] = item;
		}
	}
	
	public void CreateNewItem() {
		// Grows the array by one; the name index is only rebuilt by Init.
		T[] grown = new T[items.Length + 1];
		items.CopyTo(grown, 0);
		grown[items.Length] = new T();
		items = grown;
	}
}
