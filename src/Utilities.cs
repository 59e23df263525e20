using UnityEngine;
using System;

public static class Utilities {
	/// <summary>
	/// Insets the rect by x on the left and right and by y on the top and bottom.
	/// </summary>
	public static Rect Shrink(this Rect rect, float x, float y) {
		return new Rect(rect.x + x, rect.y + y, rect.width - 2f * x, rect.height - 2f * y);
	}

	public static Rect ModifyRect(Rect rect, float dx, float dy, float dw, float dh) {
		return new Rect(rect.x + dx, rect.y + dy, rect.width + dw, rect.height + dh);
	}

	/// <summary>
	/// Moves the rect, keeping its size, so it lies inside bounds.
	/// </summary>
	public static Rect Clamp(Rect rect, Rect bounds) {
		rect.x = Mathf.Clamp(rect.x, bounds.xMin, bounds.xMax - rect.width);
		rect.y = Mathf.Clamp(rect.y, bounds.yMin, bounds.yMax - rect.height);
		return rect;
	}

	/// <summary>
	/// Removes the whitespace and line breaks around a text.
	/// </summary>
	public static string Trim(string s) {
		return s.Trim();
	}

	public static string Prune(string s) {
		return Trim(s);
	}

	/// <summary>
	/// h is the hue in degrees (0 red, 120 green, 240 blue); s and v run from 0 to 1.
	/// </summary>
	public static Color HSV2Color(float h, float s, float v) {
		float sector = Mathf.Repeat(h, 360f) / 60f;
		int i = Mathf.FloorToInt(sector);
		float f = sector - i;
		float p = v * (1f - s);
		float q = v * (1f - s * f);
		float t = v * (1f - s * (1f - f));
		switch(i) {
		case 0:
			return new Color(v, t, p);
		case 1:
			return new Color(q, v, p);
		case 2:
			return new Color(p, v, t);
		case 3:
			return new Color(p, q, v);
		case 4:
			return new Color(t, p, v);
		default:
			return new Color(v, p, q);
		}
	}

	/// <summary>
	/// Sets the layer of root and of every object below it whose current layer passes the test.
	/// </summary>
	public static void SetLayerRecursively(Transform root, int layer, Predicate<int> test) {
		if(test(root.gameObject.layer)) {
			root.gameObject.layer = layer;
		}
		foreach(Transform child in root) {
			SetLayerRecursively(child, layer, test);
		}
	}

	/// <summary>
	/// Removes the null entries, keeping the order of the others.
	/// </summary>
	public static void TrimArray<T>(ref T[] array) {
		array = Array.FindAll(array, delegate(T item) {
			return item != null;
		});
	}

	/// <summary>
	/// The direction of a rotation about the y axis, on the XZ plane: 0 is forward (+z), π/2 is
	/// right (+x).
	/// </summary>
	public static Vector3 RadToVector3(float radians) {
		return new Vector3(Mathf.Sin(radians), 0f, Mathf.Cos(radians));
	}
}
