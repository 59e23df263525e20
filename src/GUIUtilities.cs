using UnityEngine;

public static class GUIUtilities
{
	/// <summary>
	/// Pixels scrolled per line of mouse wheel movement.
	/// </summary>
	private const float scrollStep = 20.0f;

	public static bool Button(string text, params GUILayoutOption[] options)
	{
		return Button(text, GUI.skin.button, options);
	}

	public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
	{
		return GUILayout.Button(text, style, options);
	}

	/// <summary>
	/// Returns a copy of style with stretchWidth and stretchHeight set.
	/// </summary>
	public static GUIStyle SetStretchWidthHeight(GUIStyle style, bool stretchWidth, bool stretchHeight)
	{
		GUIStyle copy = new GUIStyle(style);
		copy.stretchWidth = stretchWidth;
		copy.stretchHeight = stretchHeight;
		return copy;
	}

	/// <summary>
	/// Returns a copy of style with the alignment set.
	/// </summary>
	public static GUIStyle SetAlignment(GUIStyle style, TextAnchor alignment)
	{
		GUIStyle copy = new GUIStyle(style);
		copy.alignment = alignment;
		return copy;
	}

	/// <summary>
	/// Reserves a layout rect of the texture's size and draws the texture in it.
	/// </summary>
	public static void DrawLayoutTexture(Texture2D texture)
	{
		Rect rect = GUILayoutUtility.GetRect(texture.width, texture.height, GUIStyle.none, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false));
		GUI.DrawTexture(rect, texture);
	}

	/// <summary>
	/// Adds the mouse wheel movement of the current event to a scroll position.
	/// </summary>
	public static void ApplyMouseScroll(ref Vector2 scroll)
	{
		Event current = Event.current;
		if(current.type == EventType.ScrollWheel) {
			scroll += current.delta * scrollStep;
			current.Use();
		}
	}
}
