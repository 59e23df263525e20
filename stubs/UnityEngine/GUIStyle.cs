// Stand-in for the Unity engine: GUIStyle, GUIStyleState, RectOffset, GUISkin, GUIContent, Font and the GUI enums, for running the game's scripts without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft, UpperCenter, UpperRight,
		MiddleLeft, MiddleCenter, MiddleRight,
		LowerLeft, LowerCenter, LowerRight
	}

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	/// <summary>A font asset; it only has a name here, text is measured at a fixed size per character.</summary>
	public class Font : Object { }

	/// <summary>The text, image and tooltip of a control.</summary>
	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public string tooltip = string.Empty;

		public static GUIContent none { get { return new GUIContent(); } }

		public GUIContent() { }
		public GUIContent(string text) : this(text, null, string.Empty) { }
		public GUIContent(Texture image) : this(string.Empty, image, string.Empty) { }
		public GUIContent(string text, string tooltip) : this(text, null, tooltip) { }
		public GUIContent(Texture image, string tooltip) : this(string.Empty, image, tooltip) { }
		public GUIContent(string text, Texture image, string tooltip)
		{
			this.text = text ?? string.Empty;
			this.image = image;
			this.tooltip = tooltip ?? string.Empty;
		}
	}

	/// <summary>Pixel offsets on the four sides of a rectangle (padding, margin, border).</summary>
	public class RectOffset
	{
		public int left, right, top, bottom;

		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }

		public override string ToString() { return string.Format("RectOffset (l:{0} r:{1} t:{2} b:{3})", left, right, top, bottom); }
	}

	/// <summary>How a style looks in one state (normal, hover, active).</summary>
	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;

		internal GUIStyleState Copy() { return new GUIStyleState { background = background, textColor = textColor }; }
	}

	/// <summary>
	/// A control's look. Sizes follow a fixed text metric: each character is 8 pixels wide and a line
	/// 16 pixels high at the default size, scaled by fontSize / 13 when fontSize is set.
	/// </summary>
	public class GUIStyle
	{
		internal const float defaultCharWidth = 8f;
		internal const float defaultLineHeight = 16f;
		const int defaultFontSize = 13;

		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public RectOffset border = new RectOffset();
		public Font font;
		public int fontSize;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool wordWrap;
		public float fixedWidth;
		public float fixedHeight;
		public bool stretchWidth = true;
		public bool stretchHeight;

		static GUIStyle s_None;
		/// <summary>The empty style: no background, no padding.</summary>
		public static GUIStyle none { get { return s_None ?? (s_None = new GUIStyle { name = "none" }); } }

		public GUIStyle() { }

		/// <summary>A copy of other, with copies of its states and offsets.</summary>
		public GUIStyle(GUIStyle other)
		{
			if(other == null)
				return;
			name = other.name;
			normal = other.normal.Copy();
			hover = other.hover.Copy();
			active = other.active.Copy();
			padding = other.padding.Copy();
			margin = other.margin.Copy();
			border = other.border.Copy();
			font = other.font;
			fontSize = other.fontSize;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			stretchWidth = other.stretchWidth;
			stretchHeight = other.stretchHeight;
		}

		internal float charWidth { get { return fontSize > 0 ? defaultCharWidth * fontSize / defaultFontSize : defaultCharWidth; } }
		internal float lineHeight { get { return fontSize > 0 ? (float)Math.Round(defaultLineHeight * fontSize / defaultFontSize) : defaultLineHeight; } }

		static string[] Lines(string text)
		{
			return (text ?? string.Empty).Replace("\r", string.Empty).Replace("\t", "    ").Split('\n');
		}

		/// <summary>Size of the text alone, unwrapped.</summary>
		internal Vector2 TextSize(string text)
		{
			if(string.IsNullOrEmpty(text))
				return Vector2.zero;
			string[] lines = Lines(text);
			int longest = 0;
			foreach(string l in lines)
				longest = Math.Max(longest, l.Length);
			return new Vector2(longest * charWidth, lines.Length * lineHeight);
		}

		/// <summary>Number of lines the text takes when wrapped to a text width.</summary>
		internal int WrappedLines(string text, float textWidth)
		{
			if(string.IsNullOrEmpty(text))
				return 0;
			int perLine = Math.Max(1, (int)Math.Floor(textWidth / charWidth));
			int count = 0;
			foreach(string line in Lines(text))
			{
				// Greedy word wrap: words go on the line while they fit; longer words are cut.
				int used = 0;
				int lines = 1;
				foreach(string word in line.Split(' '))
				{
					int len = word.Length;
					int need = used == 0 ? len : used + 1 + len;
					if(need <= perLine)
						used = need;
					else if(used == 0)
					{
						lines += (len - 1) / perLine;
						used = len % perLine == 0 ? perLine : len % perLine;
					}
					else
					{
						lines++;
						lines += Math.Max(0, (len - 1) / perLine);
						used = len % perLine == 0 && len > 0 ? perLine : len % perLine;
					}
				}
				count += lines;
			}
			return count;
		}

		/// <summary>The size the content needs in this style: text (and image beside it) plus padding, or the fixed size.</summary>
		public Vector2 CalcSize(GUIContent content)
		{
			Vector2 text = TextSize(content != null ? content.text : null);
			float w = text.x, h = text.y;
			Texture image = content != null ? content.image : null;
			if(image != null)
			{
				w += image.width;
				h = Math.Max(h, image.height);
			}
			if(h == 0 && image == null)
				h = lineHeight;
			w += padding.horizontal;
			h += padding.vertical;
			if(fixedWidth > 0)
				w = fixedWidth;
			if(fixedHeight > 0)
				h = fixedHeight;
			return new Vector2(w, h);
		}

		/// <summary>The height the content needs at this width, wrapping the text when wordWrap is set.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			if(fixedHeight > 0)
				return fixedHeight;
			string text = content != null ? content.text : null;
			Texture image = content != null ? content.image : null;
			float textWidth = width - padding.horizontal - (image != null ? image.width : 0);
			float h = wordWrap ? WrappedLines(text, textWidth) * lineHeight : TextSize(text).y;
			if(image != null)
				h = Math.Max(h, image.height);
			if(h == 0 && image == null)
				h = lineHeight;
			return h + padding.vertical;
		}

		public override string ToString() { return "GUIStyle '" + name + "'"; }
	}

	/// <summary>
	/// A set of styles. The built-in ones (label, box, button, ...) are fields; others are looked up
	/// by name, ignoring case, among customStyles, and a missing one is made from the label style on
	/// first use and added to customStyles.
	/// </summary>
	public class GUISkin : ScriptableObject
	{
		public GUIStyle box;
		public GUIStyle label;
		public GUIStyle textField;
		public GUIStyle button;
		public GUIStyle window;
		public GUIStyle horizontalSlider;
		public GUIStyle horizontalSliderThumb;
		public GUIStyle horizontalScrollbar;
		public GUIStyle verticalScrollbar;
		public GUIStyle scrollView;
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUISkin()
		{
			name = "GUISkin";
			label = Make("label", 3, 3, 3, 3);
			label.wordWrap = true;
			label.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1);
			box = Make("box", 4, 4, 4, 4);
			box.alignment = TextAnchor.UpperCenter;
			box.normal.textColor = new Color(0.8f, 0.8f, 0.8f, 1);
			button = Make("button", 6, 6, 3, 3);
			button.alignment = TextAnchor.MiddleCenter;
			button.normal.textColor = new Color(0.9f, 0.9f, 0.9f, 1);
			textField = Make("textfield", 3, 3, 3, 3);
			window = Make("window", 8, 8, 20, 8);
			window.alignment = TextAnchor.UpperCenter;
			horizontalSlider = Make("horizontalslider", 0, 0, 0, 0);
			horizontalSlider.fixedHeight = 12;
			horizontalSliderThumb = Make("horizontalsliderthumb", 0, 0, 0, 0);
			horizontalSliderThumb.fixedWidth = 10;
			horizontalSliderThumb.fixedHeight = 12;
			horizontalScrollbar = Make("horizontalscrollbar", 0, 0, 0, 0);
			horizontalScrollbar.fixedHeight = 15;
			verticalScrollbar = Make("verticalscrollbar", 0, 0, 0, 0);
			verticalScrollbar.fixedWidth = 15;
			verticalScrollbar.stretchWidth = false;
			scrollView = Make("scrollview", 0, 0, 0, 0);
		}

		static GUIStyle Make(string name, int left, int right, int top, int bottom)
		{
			return new GUIStyle { name = name, padding = new RectOffset(left, right, top, bottom), margin = new RectOffset(4, 4, 4, 4) };
		}

		GUIStyle BuiltIn(string styleName)
		{
			switch(styleName.ToLowerInvariant())
			{
				case "box": return box;
				case "label": return label;
				case "textfield": return textField;
				case "button": return button;
				case "window": return window;
				case "horizontalslider": return horizontalSlider;
				case "horizontalsliderthumb": return horizontalSliderThumb;
				case "horizontalscrollbar": return horizontalScrollbar;
				case "verticalscrollbar": return verticalScrollbar;
				case "scrollview": return scrollView;
				default: return null;
			}
		}

		/// <summary>The style of that name, or null.</summary>
		internal GUIStyle FindStyle(string styleName)
		{
			if(styleName == null)
				return null;
			GUIStyle s = BuiltIn(styleName);
			if(s != null)
				return s;
			if(customStyles != null)
				foreach(GUIStyle c in customStyles)
					if(c != null && string.Equals(c.name, styleName, StringComparison.OrdinalIgnoreCase))
						return c;
			return null;
		}

		/// <summary>The style of that name; a missing one is made from the label style and kept.</summary>
		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if(s != null)
				return s;
			s = new GUIStyle(label ?? GUIStyle.none);
			s.name = styleName ?? string.Empty;
			List<GUIStyle> list = new List<GUIStyle>(customStyles ?? new GUIStyle[0]);
			list.Add(s);
			customStyles = list.ToArray();
			return s;
		}
	}
}
