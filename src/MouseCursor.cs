/*
 * An inspector cursor setting; info returns a new CursorInfo on each read.
 */
using UnityEngine;
using System;

[Serializable]
public class MouseCursor {
	public Texture2D icon;
	public Vector2 offset = Vector2.zero;
	
	public CursorInfo info {
		get { return new CursorInfo(icon, offset); }
	}
}
