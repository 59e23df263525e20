/*
 * Holds a cursor icon texture together with its offset vector.
 */
using UnityEngine;

public class CursorInfo {
	public Texture2D icon;
	public Vector2 offset;
	
	public CursorInfo(Texture2D icon, Vector2 offset) {
		this.icon = icon;
		this.offset = offset;
	}
}
