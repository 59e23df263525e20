// Stand-in for the Unity engine: GUILayout, GUILayoutOption and GUILayoutUtility, a one-pass layout of the GUI's controls, for running the game's scripts without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A size or stretch setting for one layout control (GUILayout.Width, ExpandWidth, ...).</summary>
	public sealed class GUILayoutOption
	{
		internal enum Type { fixedWidth, fixedHeight, minWidth, maxWidth, stretchWidth, stretchHeight }

		internal readonly Type type;
		internal readonly float value;

		internal GUILayoutOption(Type type, float value)
		{
			this.type = type;
			this.value = value;
		}
	}

	/// <summary>
	/// Controls placed by the layout. Areas set an origin and size; vertical groups stack their
	/// controls down and horizontal ones to the right. A control takes its style's fixed size, else the
	/// size of its text (see GUIStyle), else GUILayout.Width/Height; in a vertical group of known width,
	/// stretching controls take the whole width. Space adds its pixels. FlexibleSpace and scroll views
	/// share the room their group had left in the previous frame (none in a group's first frame).
	/// </summary>
	public static class GUILayout
	{
		// Options

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Type.fixedWidth, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Type.fixedHeight, height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption(GUILayoutOption.Type.minWidth, minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption(GUILayoutOption.Type.maxWidth, maxWidth); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchWidth, expand ? 1 : 0); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(GUILayoutOption.Type.stretchHeight, expand ? 1 : 0); }

		// Label

		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			style = style ?? GUI.skin.label;
			GUI.Label(GUILayoutUtility.GetRect(content, style, options), content, style);
		}

		// Box

		public static void Box(string text, params GUILayoutOption[] options) { Box(new GUIContent(text), GUI.skin.box, options); }
		public static void Box(Texture image, GUIStyle style, params GUILayoutOption[] options) { Box(new GUIContent(image), style, options); }
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { Box(new GUIContent(text), style, options); }
		public static void Box(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			style = style ?? GUI.skin.box;
			GUI.Box(GUILayoutUtility.GetRect(content, style, options), content, style);
		}

		// Button

		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(new GUIContent(text), style, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			style = style ?? GUI.skin.button;
			return GUI.Button(GUILayoutUtility.GetRect(content, style, options), content, style);
		}

		// TextField: returns the text the host typed for it, else text.

		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return TextField(text, maxLength, GUI.skin.textField, options); }
		public static string TextField(string text, int maxLength, GUIStyle style, params GUILayoutOption[] options)
		{
			style = style ?? GUI.skin.textField;
			Rect r = GUILayoutUtility.DoGetRect(new GUIContent(text ?? string.Empty), style, options, 10 * style.charWidth);
			return GUI.DoTextField(r, text, maxLength, style);
		}

		// HorizontalSlider: returns the value, kept within the range.

		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
		{
			return HorizontalSlider(value, leftValue, rightValue, GUI.skin.horizontalSlider, GUI.skin.horizontalSliderThumb, options);
		}
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options)
		{
			slider = slider ?? GUI.skin.horizontalSlider;
			Rect r = GUILayoutUtility.DoGetRect(GUIContent.none, slider, options, 100);
			// The thumb style is never used and no thumb is recorded. Unity draws the slider's
			// thumb with that style.
			return GUI.DoHorizontalSlider(r, value, leftValue, rightValue, slider);
		}

		// Space

		public static void Space(float pixels) { GUILayoutUtility.Space(pixels); }
		public static void FlexibleSpace() { GUILayoutUtility.FlexibleSpace(); }

		// Groups

		public static void BeginHorizontal(params GUILayoutOption[] options) { BeginHorizontal(GUIStyle.none, options); }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(false, style, options); }
		public static void EndHorizontal() { GUILayoutUtility.EndGroup(false); }

		public static void BeginVertical(params GUILayoutOption[] options) { BeginVertical(GUIStyle.none, options); }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { GUILayoutUtility.BeginGroup(true, style, options); }
		public static void EndVertical() { GUILayoutUtility.EndGroup(true); }

		// Areas: a fixed rect in the current group, with its own layout.

		public static void BeginArea(Rect screenRect) { BeginArea(screenRect, GUIContent.none, GUIStyle.none); }
		public static void BeginArea(Rect screenRect, Texture image) { BeginArea(screenRect, new GUIContent(image), GUIStyle.none); }
		public static void BeginArea(Rect screenRect, GUIStyle style) { BeginArea(screenRect, GUIContent.none, style); }
		public static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style) { GUILayoutUtility.BeginArea(screenRect, content, style ?? GUIStyle.none); }
		public static void EndArea() { GUILayoutUtility.EndArea(); }

		// Scroll views: the content is moved up and left by the scroll position, which is kept within the content.

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return BeginScrollView(scrollPosition, false, false, GUI.skin.horizontalScrollbar, GUI.skin.verticalScrollbar, GUI.skin.scrollView, options);
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, params GUILayoutOption[] options)
		{
			return BeginScrollView(scrollPosition, false, false, horizontalScrollbar, verticalScrollbar, GUI.skin.scrollView, options);
		}
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar, GUIStyle background, params GUILayoutOption[] options)
		{
			// The two show flags and both scrollbar styles are dropped here, and
			// GUILayoutUtility.BeginScrollView never uses the background style it is given. So
			// only the content is recorded, with no background and no scrollbars. Unity draws the
			// background and the scrollbars with these styles, and draws a scrollbar whenever the
			// content overflows the view or a flag asks for it.
			return GUILayoutUtility.BeginScrollView(scrollPosition, background ?? GUIStyle.none, options);
		}
		public static void EndScrollView() { GUILayoutUtility.EndScrollView(); }

		// Windows: drawn at once in screen space; the window grows to hold what its function lays out.

		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { return Window(id, screenRect, func, new GUIContent(text), GUI.skin.window, options); }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			return GUI.DoWindow(id, screenRect, func, content, style, options);
		}
	}

	/// <summary>The layout engine behind GUILayout, and rects reserved in the layout for GUI calls.</summary>
	public static class GUILayoutUtility
	{
		enum Kind { Group, Root, Area, ScrollContent, Window }

		class Group
		{
			public Kind kind;
			public bool vertical;
			public Group parent;
			public int key;
			// Content origin (in the current clip) and size; a size is NaN when not known.
			public float x, y, width = float.NaN, height = float.NaN;
			// Widest a wrapped text may get when width is not known.
			public float limit;
			public float cursor, fixedUsed, cross;
			public int flexCount;
			public float flexShare = float.NaN;
			// The group's own rect in its parent and whether it took a flexible share there.
			public Rect outer;
			public bool outerWidthKnown, outerHeightKnown, flexInParent;
			public RectOffset padding = new RectOffset();
			public Vector2 scroll;
		}

		struct FlexMemory
		{
			public float fixedUsed;
			public int flexCount;
		}

		struct ScrollMemory
		{
			public Vector2 content, view;
		}

		static List<Group> stack = new List<Group>();
		static Dictionary<int, FlexMemory> lastFlex = new Dictionary<int, FlexMemory>();
		static Dictionary<int, FlexMemory> nextFlex = new Dictionary<int, FlexMemory>();
		static Dictionary<int, ScrollMemory> lastScroll = new Dictionary<int, ScrollMemory>();
		static Dictionary<int, ScrollMemory> nextScroll = new Dictionary<int, ScrollMemory>();
		static int groupCounter;

		static bool Known(float f) { return !float.IsNaN(f); }

		internal static void BeginFrame()
		{
			lastFlex = nextFlex;
			nextFlex = new Dictionary<int, FlexMemory>();
			lastScroll = nextScroll;
			nextScroll = new Dictionary<int, ScrollMemory>();
			groupCounter = 0;
			stack.Clear();
		}

		internal static void EndFrame()
		{
			ResetStacks();
		}

		/// <summary>Drops the open groups, keeping the measure of a screen root for the next frame.</summary>
		internal static void ResetStacks()
		{
			if(stack.Count > 0 && stack[0].kind == Kind.Root)
				EndFlex(stack[0]);
			stack.Clear();
		}

		internal static object SaveStacks()
		{
			List<Group> saved = stack;
			stack = new List<Group>();
			return saved;
		}

		internal static void RestoreStacks(object saved)
		{
			stack = (List<Group>)saved;
		}

		/// <summary>The group controls go into; outside any area, a screen-sized vertical group at the origin.</summary>
		static Group Current()
		{
			if(stack.Count == 0)
				stack.Add(NewRoot(Kind.Root, 0, 0, Screen.width, Screen.height, null));
			return stack[stack.Count - 1];
		}

		static Group NewRoot(Kind kind, float x, float y, float width, float height, RectOffset padding)
		{
			Group g = new Group { kind = kind, vertical = true, key = ++groupCounter };
			if(padding != null)
				g.padding = padding;
			g.x = x + g.padding.left;
			g.y = y + g.padding.top;
			g.width = Math.Max(0, width - g.padding.horizontal);
			g.height = Math.Max(0, height - g.padding.vertical);
			g.limit = g.width;
			StartFlex(g);
			return g;
		}

		static void StartFlex(Group g)
		{
			FlexMemory m;
			float main = g.vertical ? g.height : g.width;
			if(lastFlex.TryGetValue(g.key, out m) && Known(main))
				g.flexShare = m.flexCount > 0 ? Math.Max(0, (main - m.fixedUsed) / m.flexCount) : 0;
		}

		static void EndFlex(Group g)
		{
			nextFlex[g.key] = new FlexMemory { fixedUsed = g.fixedUsed, flexCount = g.flexCount };
		}

		/// <summary>Where the group's next control goes.</summary>
		static Vector2 NextPosition(Group g)
		{
			return g.vertical ? new Vector2(g.x, g.y + g.cursor) : new Vector2(g.x + g.cursor, g.y);
		}

		static void Advance(Group g, float w, float h, bool flex)
		{
			float main = g.vertical ? h : w, across = g.vertical ? w : h;
			g.cursor += main;
			if(!flex)
				g.fixedUsed += main;
			g.cross = Math.Max(g.cross, across);
		}

		/// <summary>The room left on the group's width: all of it in a vertical group, what is left in a horizontal one.</summary>
		static float AvailableWidth(Group g)
		{
			if(!Known(g.width))
				return float.NaN;
			return g.vertical ? g.width : Math.Max(0, g.width - g.cursor);
		}

		static float Limit(Group g)
		{
			return g.vertical ? g.limit : Math.Max(0, g.limit - g.cursor);
		}

		/// <summary>A flexible share of the group's main axis, or NaN before the group has been measured.</summary>
		static float TakeFlex(Group g)
		{
			g.flexCount++;
			return g.flexShare;
		}

		class Options
		{
			public float width = float.NaN, height = float.NaN;
			public float minWidth = float.NaN, maxWidth = float.NaN;
			public bool? stretchWidth, stretchHeight;

			public float ClampW(float w)
			{
				if(Known(maxWidth) && w > maxWidth) w = maxWidth;
				if(Known(minWidth) && w < minWidth) w = minWidth;
				return w;
			}
		}

		static Options Parse(GUILayoutOption[] options)
		{
			Options o = new Options();
			if(options == null)
				return o;
			foreach(GUILayoutOption opt in options)
			{
				if(opt == null)
					continue;
				switch(opt.type)
				{
					case GUILayoutOption.Type.fixedWidth: o.width = opt.value; break;
					case GUILayoutOption.Type.fixedHeight: o.height = opt.value; break;
					case GUILayoutOption.Type.minWidth: o.minWidth = opt.value; break;
					case GUILayoutOption.Type.maxWidth: o.maxWidth = opt.value; break;
					case GUILayoutOption.Type.stretchWidth: o.stretchWidth = opt.value != 0; break;
					case GUILayoutOption.Type.stretchHeight: o.stretchHeight = opt.value != 0; break;
				}
			}
			return o;
		}

		/// <summary>Reserves a rect for a control with this content and style in the current group.</summary>
		internal static Rect DoGetRect(GUIContent content, GUIStyle style, GUILayoutOption[] options, float minNaturalWidth)
		{
			style = style ?? GUIStyle.none;
			content = content ?? GUIContent.none;
			Group g = Current();
			Options o = Parse(options);
			Vector2 natural = style.CalcSize(content);
			bool empty = string.IsNullOrEmpty(content.text) && ReferenceEquals(content.image, null);
			Texture2D bg = style.normal.background;
			if(empty && !ReferenceEquals(bg, null))
			{
				// A picture button with no fixed size: the size of its picture.
				if(style.fixedWidth <= 0) natural.x = bg.width;
				if(style.fixedHeight <= 0) natural.y = bg.height;
			}
			natural.x = Math.Max(natural.x, minNaturalWidth);

			float w;
			bool widthChanged = false;
			if(Known(o.width))
				w = o.width;
			else if(style.fixedWidth > 0)
				w = style.fixedWidth;
			else
			{
				float available = AvailableWidth(g);
				bool stretch = o.stretchWidth ?? style.stretchWidth;
				w = natural.x;
				if(g.vertical && stretch && Known(available))
				{
					w = available;
					widthChanged = true;
				}
				else
				{
					float room = Known(available) ? available : Limit(g);
					if(style.wordWrap && w > room && room >= 4 * style.charWidth)
					{
						w = room;
						widthChanged = true;
					}
				}
				w = o.ClampW(w);
			}

			float h;
			if(Known(o.height))
				h = o.height;
			else if(style.fixedHeight > 0)
				h = style.fixedHeight;
			else
			{
				h = natural.y;
				if(style.wordWrap && (widthChanged || Known(o.width)) && !empty)
					h = style.CalcHeight(content, w);
				if(!g.vertical && (o.stretchHeight ?? false) && Known(g.height))
					h = g.height;
			}
			return Place(g, w, h);
		}

		static Rect Place(Group g, float w, float h)
		{
			Vector2 p = NextPosition(g);
			Advance(g, w, h, false);
			return new Rect(p.x, p.y, w, h);
		}

		// Public rect reservations

		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return DoGetRect(content, style, options, 0); }
		public static Rect GetRect(float width, float height) { return GetRect(width, height, GUIStyle.none, null); }
		public static Rect GetRect(float width, float height, GUIStyle style) { return GetRect(width, height, style, null); }
		/// <summary>A rect of that size (unless options say otherwise) in the current group.</summary>
		public static Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options)
		{
			Group g = Current();
			Options o = Parse(options);
			float w = Known(o.width) ? o.width : o.ClampW(width);
			float h = Known(o.height) ? o.height : height;
			return Place(g, w, h);
		}

		internal static void Space(float pixels)
		{
			Group g = Current();
			if(g.vertical)
				Advance(g, 0, pixels, false);
			else
				Advance(g, pixels, 0, false);
		}

		internal static void FlexibleSpace()
		{
			Group g = Current();
			float share = TakeFlex(g);
			if(!Known(share))
				share = 0;
			if(g.vertical)
				Advance(g, 0, share, true);
			else
				Advance(g, share, 0, true);
		}

		// Groups

		internal static void BeginGroup(bool vertical, GUIStyle style, GUILayoutOption[] options)
		{
			style = style ?? GUIStyle.none;
			Group parent = Current();
			Options o = Parse(options);
			Group g = new Group { kind = Kind.Group, vertical = vertical, parent = parent, key = ++groupCounter, padding = style.padding.Copy() };
			Vector2 p = NextPosition(parent);

			float w = float.NaN, h = float.NaN;
			bool flex = false;
			if(Known(o.width))
				w = o.width;
			else if(style.fixedWidth > 0)
				w = style.fixedWidth;
			else if(parent.vertical)
			{
				if(o.stretchWidth ?? true)
					w = parent.width;
			}
			else if(o.stretchWidth == true && Known(parent.width))
			{
				w = TakeFlex(parent);
				flex = true;
			}
			if(Known(w))
				w = o.ClampW(w);

			if(Known(o.height))
				h = o.height;
			else if(style.fixedHeight > 0)
				h = style.fixedHeight;
			else if(!parent.vertical)
			{
				if(o.stretchHeight == true)
					h = parent.height;
			}
			else if(o.stretchHeight == true && Known(parent.height))
			{
				h = TakeFlex(parent);
				flex = true;
			}

			g.outer = new Rect(p.x, p.y, w, h);
			g.outerWidthKnown = Known(w);
			g.outerHeightKnown = Known(h);
			g.flexInParent = flex;
			g.x = p.x + g.padding.left;
			g.y = p.y + g.padding.top;
			g.width = Known(w) ? Math.Max(0, w - g.padding.horizontal) : float.NaN;
			g.height = Known(h) ? Math.Max(0, h - g.padding.vertical) : float.NaN;
			float parentLimit = Limit(parent);
			g.limit = Known(g.width) ? g.width : Math.Max(0, (Known(o.maxWidth) ? Math.Min(o.maxWidth, parentLimit) : parentLimit) - g.padding.horizontal);
			StartFlex(g);
			stack.Add(g);
		}

		internal static void EndGroup(bool vertical)
		{
			if(stack.Count == 0 || stack[stack.Count - 1].kind != Kind.Group)
			{
				Debug.LogError("GUILayout: End" + (vertical ? "Vertical" : "Horizontal") + " without a matching Begin" + (vertical ? "Vertical" : "Horizontal"));
				return;
			}
			Group g = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			EndFlex(g);
			float w = g.outerWidthKnown ? g.outer.width : (g.vertical ? g.cross : g.cursor) + g.padding.horizontal;
			float h = g.outerHeightKnown ? g.outer.height : (g.vertical ? g.cursor : g.cross) + g.padding.vertical;
			Advance(g.parent, w, h, g.flexInParent);
		}

		// Areas

		internal static void BeginArea(Rect screenRect, GUIContent content, GUIStyle style)
		{
			if(GUI.HasLook(content, style))
				GUIRecorder.Record(GUIItemKind.Box, screenRect, content, style);
			GUI.PushClip(screenRect, Vector2.zero);
			stack.Add(NewRoot(Kind.Area, 0, 0, screenRect.width, screenRect.height, style.padding.Copy()));
		}

		internal static void EndArea()
		{
			int i = stack.Count - 1;
			while(i >= 0 && stack[i].kind != Kind.Area)
				i--;
			if(i < 0)
			{
				Debug.LogError("GUILayout: EndArea without a matching BeginArea");
				return;
			}
			if(i != stack.Count - 1)
				Debug.LogError("GUILayout: EndArea with groups still open in the area");
			EndFlex(stack[i]);
			stack.RemoveRange(i, stack.Count - i);
			GUI.PopClip();
		}

		internal static void BeginWindowRoot(Rect clientRect, GUIStyle style, GUILayoutOption[] options)
		{
			stack.Clear();
			Group root = NewRoot(Kind.Window, 0, 0, clientRect.width, clientRect.height, style.padding.Copy());
			// Sized by its content: only a Width or Height option fixes a side.
			Options o = Parse(options);
			root.width = Known(o.width) ? Math.Max(0, o.width - root.padding.horizontal) : float.NaN;
			root.height = Known(o.height) ? Math.Max(0, o.height - root.padding.vertical) : float.NaN;
			root.limit = Known(root.width) ? root.width : Math.Max(0, Screen.width - root.padding.horizontal);
			root.flexShare = float.NaN;
			StartFlex(root);
			stack.Add(root);
		}

		/// <summary>The outer size of what the window laid out.</summary>
		internal static Vector2 EndWindowRoot()
		{
			if(stack.Count == 0)
				return Vector2.zero;
			if(stack.Count > 1 || stack[0].kind != Kind.Window)
				Debug.LogError("GUILayout: a window function left groups open");
			Group root = stack[0];
			EndFlex(root);
			float w = (Known(root.width) ? root.width : root.cross) + root.padding.horizontal;
			float h = (Known(root.height) ? root.height : root.cursor) + root.padding.vertical;
			return new Vector2(w, h);
		}

		// Scroll views

		internal static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, GUILayoutOption[] options)
		{
			Group parent = Current();
			Options o = Parse(options);
			Vector2 p = NextPosition(parent);
			float w = float.NaN, h = float.NaN;
			bool flex = false;
			if(Known(o.width))
				w = o.width;
			else if(parent.vertical)
				w = parent.width;
			else if(Known(parent.width))
			{
				w = TakeFlex(parent);
				flex = true;
			}
			if(Known(o.height))
				h = o.height;
			else if(!parent.vertical)
				h = parent.height;
			else if(Known(parent.height))
			{
				h = TakeFlex(parent);
				flex = true;
			}
			// Before the parent has been measured a flexible view takes its content's size.
			if(Known(w)) w = o.ClampW(w);

			Group g = new Group { kind = Kind.ScrollContent, vertical = true, parent = parent, key = ++groupCounter };
			ScrollMemory m;
			Vector2 scroll = new Vector2(Math.Max(0, scrollPosition.x), Math.Max(0, scrollPosition.y));
			if(lastScroll.TryGetValue(g.key, out m))
			{
				scroll.x = Math.Min(scroll.x, Math.Max(0, m.content.x - m.view.x));
				scroll.y = Math.Min(scroll.y, Math.Max(0, m.content.y - m.view.y));
			}
			g.outer = new Rect(p.x, p.y, w, h);
			g.outerWidthKnown = Known(w);
			g.outerHeightKnown = Known(h);
			g.flexInParent = flex;
			g.scroll = scroll;
			g.x = 0;
			g.y = 0;
			g.width = w;
			g.height = h;
			g.limit = Known(w) ? w : Known(o.maxWidth) ? Math.Min(o.maxWidth, Limit(parent)) : Limit(parent);
			StartFlex(g);
			const float unbounded = 1000000f;
			GUI.PushClip(new Rect(p.x, p.y, Known(w) ? w : unbounded, Known(h) ? h : unbounded), scroll);
			stack.Add(g);
			return scroll;
		}

		internal static void EndScrollView()
		{
			if(stack.Count == 0 || stack[stack.Count - 1].kind != Kind.ScrollContent)
			{
				Debug.LogError("GUILayout: EndScrollView without a matching BeginScrollView");
				return;
			}
			Group g = stack[stack.Count - 1];
			stack.RemoveAt(stack.Count - 1);
			EndFlex(g);
			GUI.PopClip();
			Vector2 content = new Vector2(g.cross, g.cursor);
			float w = g.outerWidthKnown ? g.outer.width : content.x;
			float h = g.outerHeightKnown ? g.outer.height : content.y;
			nextScroll[g.key] = new ScrollMemory { content = content, view = new Vector2(w, h) };
			Advance(g.parent, w, h, g.flexInParent);
		}
	}
}
