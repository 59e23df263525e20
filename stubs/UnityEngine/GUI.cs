// Stand-in for the Unity engine: GUI, GUIUtility and Event, the immediate-mode GUI drawn as a record of controls, for running the game's scripts without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum EventType { ScrollWheel = 6, Repaint = 7, Used = 12 }

	/// <summary>The GUI event being handled; here every OnGUI call is one Repaint pass.</summary>
	public class Event
	{
		public EventType type = EventType.Repaint;
		/// <summary>Wheel movement of a ScrollWheel event; never set, as every pass is a Repaint.</summary>
		public Vector2 delta;

		static Event s_Current = new Event();
		public static Event current { get { return s_Current; } set { s_Current = value ?? new Event(); } }

		public void Use() { type = EventType.Used; }
	}

	/// <summary>
	/// Controls at explicit rects. Each control is recorded (see GUIRecorder) at its screen rect:
	/// the rect moved by the enclosing groups, areas and scroll views, then by GUI.matrix.
	/// </summary>
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		struct Clip
		{
			public Vector2 offset;
			public Rect rect;
		}

		static GUISkin s_DefaultSkin;
		static GUISkin s_Skin;
		static Color s_Color = Color.white;
		static bool s_Enabled = true;
		static Matrix4x4 s_Matrix = Matrix4x4.identity;
		static readonly List<Clip> clips = new List<Clip>();
		static Clip clip = ScreenClip();

		/// <summary>The built-in skin, used when GUI.skin is null.</summary>
		internal static GUISkin defaultSkin { get { return s_DefaultSkin ?? (s_DefaultSkin = new GUISkin { name = "BuiltinSkin" }); } }

		public static GUISkin skin { get { return s_Skin ?? defaultSkin; } set { s_Skin = value; } }
		public static Color color { get { return s_Color; } set { s_Color = value; } }
		public static bool enabled { get { return s_Enabled; } set { s_Enabled = value; } }
		public static Matrix4x4 matrix { get { return s_Matrix; } set { s_Matrix = value; } }
		/// <summary>Order of the calling script's GUI against other scripts' (lower on top); reset for each OnGUI, recorded with each control.</summary>
		public static int depth { get; set; }

		internal static void ResetState()
		{
			s_Skin = null;
			depth = 0;
			s_Color = Color.white;
			s_Enabled = true;
			s_Matrix = Matrix4x4.identity;
			ResetClip();
		}

		internal static void ResetClip()
		{
			clips.Clear();
			clip = ScreenClip();
		}

		static Clip ScreenClip()
		{
			return new Clip { offset = Vector2.zero, rect = new Rect(0, 0, Screen.width, Screen.height) };
		}

		/// <summary>Where the current group's origin lies before GUI.matrix.</summary>
		internal static Vector2 clipOffset { get { return clip.offset; } }

		/// <summary>Starts a clipping group at position (in the current group) scrolled by scroll.</summary>
		internal static void PushClip(Rect position, Vector2 scroll)
		{
			clips.Add(clip);
			Rect abs = new Rect(position.x + clip.offset.x, position.y + clip.offset.y, position.width, position.height);
			clip = new Clip { offset = new Vector2(abs.x - scroll.x, abs.y - scroll.y), rect = Intersect(clip.rect, abs) };
		}

		internal static bool PopClip()
		{
			if(clips.Count == 0)
				return false;
			clip = clips[clips.Count - 1];
			clips.RemoveAt(clips.Count - 1);
			return true;
		}

		/// <summary>Swaps the clip stack out (for a window, which lies in screen space) and back.</summary>
		internal static object SaveClip()
		{
			object saved = new KeyValuePair<Clip, Clip[]>(clip, clips.ToArray());
			ResetClip();
			return saved;
		}

		internal static void RestoreClip(object saved)
		{
			KeyValuePair<Clip, Clip[]> s = (KeyValuePair<Clip, Clip[]>)saved;
			clips.Clear();
			clips.AddRange(s.Value);
			clip = s.Key;
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x0 = Math.Max(a.x, b.x), y0 = Math.Max(a.y, b.y);
			float x1 = Math.Min(a.x + a.width, b.x + b.width), y1 = Math.Min(a.y + a.height, b.y + b.height);
			return new Rect(x0, y0, Math.Max(0, x1 - x0), Math.Max(0, y1 - y0));
		}

		static bool IsIdentity(Matrix4x4 m)
		{
			for(int r = 0; r < 4; r++)
				for(int c = 0; c < 4; c++)
					if(m[r, c] != (r == c ? 1 : 0))
						return false;
			return true;
		}

		/// <summary>A rect under GUI.matrix: its centre is moved, its size scaled, and the turn returned.</summary>
		static Rect ApplyMatrix(Rect r, out float rotation)
		{
			rotation = 0;
			Matrix4x4 m = s_Matrix;
			if(IsIdentity(m))
				return r;
			Vector3 o = m.MultiplyPoint(Vector3.zero);
			Vector3 ax = m.MultiplyPoint(new Vector3(1, 0, 0)) - o;
			Vector3 ay = m.MultiplyPoint(new Vector3(0, 1, 0)) - o;
			float sx = (float)Math.Sqrt(ax.x * ax.x + ax.y * ax.y);
			float sy = (float)Math.Sqrt(ay.x * ay.x + ay.y * ay.y);
			rotation = (float)(Math.Atan2(ax.y, ax.x) * 180 / Math.PI);
			if(Math.Abs(rotation) < 0.001f)
				rotation = 0;
			Vector3 c = m.MultiplyPoint(new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0));
			float w = r.width * sx, h = r.height * sy;
			return new Rect(c.x - w / 2, c.y - h / 2, w, h);
		}

		/// <summary>Screen rect and visible part of a rect given in the current group; false when wholly clipped.</summary>
		internal static bool ToScreen(Rect position, out Rect screen, out Rect visiblePart, out float rotation)
		{
			Rect abs = new Rect(position.x + clip.offset.x, position.y + clip.offset.y, position.width, position.height);
			// A negative width or height draws mirrored over the same area, as in Unity.
			abs = new Rect(Mathf.Min(abs.x, abs.x + abs.width), Mathf.Min(abs.y, abs.y + abs.height), Mathf.Abs(abs.width), Mathf.Abs(abs.height));
			Rect vis = Intersect(abs, clip.rect);
			bool visible = vis.width > 0 && vis.height > 0 || (position.width == 0 || position.height == 0) && clip.rect.Contains(new Vector2(abs.x, abs.y));
			float unused;
			screen = ApplyMatrix(abs, out rotation);
			visiblePart = ApplyMatrix(vis, out unused);
			return visible;
		}

		/// <summary>The mouse in GUI screen coordinates: Unity's mouse y counts from the bottom.</summary>
		internal static Vector2 MouseGUIPosition()
		{
			Vector3 m = Input.mousePosition;
			return new Vector2(m.x, Screen.height - m.y);
		}

		static GUIStyle Or(GUIStyle style, GUIStyle fallback) { return style ?? fallback ?? GUIStyle.none; }

		// Groups

		/// <summary>Starts a group: the rects of the controls inside count from its corner, and it clips them.</summary>
		public static void BeginGroup(Rect position)
		{
			PushClip(position, Vector2.zero);
		}

		public static void EndGroup()
		{
			if(!PopClip())
				Debug.LogError("GUI Error: You are popping more GUIClips than you are pushing. Make sure they are balanced.");
		}

		internal static bool HasLook(GUIContent content, GUIStyle style)
		{
			return content != null && (!string.IsNullOrEmpty(content.text) || !ReferenceEquals(content.image, null))
				|| style != null && !ReferenceEquals(style.normal.background, null);
		}

		// Label

		public static void Label(Rect position, GUIContent content) { Label(position, content, skin.label); }
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, new GUIContent(text), style); }
		public static void Label(Rect position, GUIContent content, GUIStyle style)
		{
			GUIRecorder.Record(GUIItemKind.Label, position, content, Or(style, skin.label));
		}

		// Box

		public static void Box(Rect position, GUIContent content) { Box(position, content, skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
			GUIRecorder.Record(GUIItemKind.Box, position, content, Or(style, skin.box));
		}

		// Button: true in the frame the host presses it.

		public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), skin.button); }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			GUIItem item = GUIRecorder.Record(GUIItemKind.Button, position, content, Or(style, skin.button));
			return GUIRecorder.Hit(item, false);
		}

		// RepeatButton: true in every frame the left mouse is held on it, and in a frame the host presses it.

		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return RepeatButton(position, new GUIContent(text), style); }
		public static bool RepeatButton(Rect position, GUIContent content, GUIStyle style)
		{
			GUIItem item = GUIRecorder.Record(GUIItemKind.RepeatButton, position, content, Or(style, skin.button));
			return GUIRecorder.Hit(item, true);
		}

		// DrawTexture

		public static void DrawTexture(Rect position, Texture image) { DrawTexture(position, image, ScaleMode.StretchToFill, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image, scaleMode, true, 0); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode, alphaBlend, 0); }
		/// <summary>Records the texture at the rect it fills: for ScaleToFit, the largest rect of the image's aspect centred in position.</summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if(ReferenceEquals(image, null))
				return;
			Rect r = position;
			if(scaleMode == ScaleMode.ScaleToFit)
			{
				float aspect = imageAspect != 0 ? imageAspect : image.height > 0 ? (float)image.width / image.height : 0;
				if(aspect > 0 && position.height > 0)
				{
					float rectAspect = position.width / position.height;
					if(rectAspect > aspect)
					{
						float w = position.height * aspect;
						r = new Rect(position.x + (position.width - w) / 2, position.y, w, position.height);
					}
					else
					{
						float h = position.width / aspect;
						r = new Rect(position.x, position.y + (position.height - h) / 2, position.width, h);
					}
				}
			}
			GUIItem item = GUIRecorder.Record(GUIItemKind.DrawTexture, r, null, null);
			item.texture = image;
		}

		// Window (for GUILayout.Window): drawn at once, in screen space; the function runs inside it with its own layout.

		/// <summary>
		/// Records the window and runs its function at once, inside the window's rect in screen space
		/// (groups around the call do not move it), with a layout of its own inside the style's padding.
		/// The window grows to what its function laid out.
		/// </summary>
		internal static Rect DoWindow(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			style = Or(style, skin.window);
			object savedClip = SaveClip();
			object savedLayout = GUILayoutUtility.SaveStacks();
			try
			{
				GUIItem item = GUIRecorder.Record(GUIItemKind.Window, clientRect, content, style);
				item.value = id;
				PushClip(clientRect, Vector2.zero);
				GUILayoutUtility.BeginWindowRoot(clientRect, style, options);
				if(func != null)
					func(id);
				Vector2 size = GUILayoutUtility.EndWindowRoot();
				clientRect = new Rect(clientRect.x, clientRect.y, Math.Max(clientRect.width, size.x), Math.Max(clientRect.height, size.y));
				ResetClip();
				item.visible = ToScreen(clientRect, out item.rect, out item.visibleRect, out item.rotation);
			}
			finally
			{
				GUILayoutUtility.RestoreStacks(savedLayout);
				RestoreClip(savedClip);
			}
			return clientRect;
		}

		// Controls used by GUILayout

		internal static string DoTextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			text = text ?? string.Empty;
			GUIItem item = GUIRecorder.Record(GUIItemKind.TextField, position, new GUIContent(text), Or(style, skin.textField));
			string typedText = GUIRecorder.TakeTyped(item);
			if(typedText != null)
			{
				text = maxLength > 0 && typedText.Length > maxLength ? typedText.Substring(0, maxLength) : typedText;
				item.text = text;
			}
			return text;
		}

		internal static float DoHorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider)
		{
			float lo = Math.Min(leftValue, rightValue), hi = Math.Max(leftValue, rightValue);
			value = Mathf.Clamp(value, lo, hi);
			GUIItem item = GUIRecorder.Record(GUIItemKind.Slider, position, null, Or(slider, skin.horizontalSlider));
			float? along = GUIRecorder.Drag(item);
			if(along.HasValue)
				value = Mathf.Clamp(leftValue + (rightValue - leftValue) * along.Value, lo, hi);
			item.value = value;
			item.min = leftValue;
			item.max = rightValue;
			return value;
		}
	}

	public static class GUIUtility
	{
		/// <summary>Turns GUI.matrix by angle degrees (clockwise on screen) around a point of the current group.</summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			Vector2 p = pivotPoint + GUI.clipOffset;
			Matrix4x4 turn = Matrix4x4.TRS(new Vector3(p.x, p.y, 0), Quaternion.Euler(0, 0, angle), Vector3.one)
				* Matrix4x4.TRS(new Vector3(-p.x, -p.y, 0), Quaternion.identity, Vector3.one);
			GUI.matrix = turn * GUI.matrix;
		}
	}
}
