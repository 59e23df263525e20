// Stand-in for the Unity engine: the record of what the GUI drew in a frame and the host's presses and typing, for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public enum GUIItemKind { Label, Box, Button, RepeatButton, TextField, Slider, Window, DrawTexture }

	/// <summary>One control or texture drawn by the GUI in a frame.</summary>
	public class GUIItem
	{
		public GUIItemKind kind;
		/// <summary>Screen rect, top-left origin, after groups, areas, scroll views and GUI.matrix.</summary>
		public Rect rect;
		/// <summary>The part of rect inside the enclosing groups, areas and scroll views.</summary>
		public Rect visibleRect;
		/// <summary>False when the enclosing groups clip the whole control away.</summary>
		public bool visible;
		public string text = string.Empty;
		public string tooltip = string.Empty;
		/// <summary>The content image, or the texture of a DrawTexture.</summary>
		public Texture texture;
		/// <summary>Name of the style's normal background texture, or empty.</summary>
		public string background = string.Empty;
		public string style = string.Empty;
		public bool enabled = true;
		/// <summary>GUI.color when drawn.</summary>
		public Color color = Color.white;
		/// <summary>Rotation from GUI.matrix, in degrees.</summary>
		public float rotation;
		/// <summary>Slider value and range; a window's id in value.</summary>
		public float value, min, max;
		/// <summary>GUI.depth when drawn.</summary>
		public int depth;
		/// <summary>True when this button or repeat button reported a press.</summary>
		public bool pressed;

		public string image { get { return TextureName(texture); } }
		public bool isButton { get { return kind == GUIItemKind.Button || kind == GUIItemKind.RepeatButton; } }

		internal static string TextureName(Texture t)
		{
			if(ReferenceEquals(t, null))
				return string.Empty;
			return string.IsNullOrEmpty(t.name) ? "(unnamed " + t.width + "x" + t.height + ")" : t.name;
		}

		static string N(float f) { return Math.Round(f).ToString(CultureInfo.InvariantCulture); }
		static string F(float f) { return Math.Round(f, 2).ToString(CultureInfo.InvariantCulture); }
		static string Quote(string s) { return "\"" + s.Trim().Replace("\r", string.Empty).Replace("\n", "\\n").Replace("\t", " ") + "\""; }

		/// <summary>A printable line, e.g. <c>Button "OK" [400,300 120x30]</c>.</summary>
		public override string ToString()
		{
			StringBuilder b = new StringBuilder(kind.ToString());
			if(kind == GUIItemKind.DrawTexture)
				b.Append(" tex=").Append(image);
			else
			{
				if(text.Trim().Length > 0 || kind == GUIItemKind.TextField)
					b.Append(' ').Append(Quote(text));
				if(tooltip.Length > 0)
					b.Append(" tip=").Append(Quote(tooltip));
				if(!ReferenceEquals(texture, null))
					b.Append(" img=").Append(image);
				if(background.Length > 0)
					b.Append(" bg=").Append(background);
			}
			if(kind == GUIItemKind.Slider)
				b.Append(' ').Append(F(value)).Append(" (").Append(F(min)).Append("..").Append(F(max)).Append(')');
			b.Append(" [").Append(N(rect.x)).Append(',').Append(N(rect.y)).Append(' ').Append(N(rect.width)).Append('x').Append(N(rect.height)).Append(']');
			// A control cut by its group or area shows only its visible part, e.g. a bar clipped to its fill.
			if(visible && (visibleRect.width < rect.width - 0.5f || visibleRect.height < rect.height - 0.5f))
				b.Append(" clipped to ").Append(N(visibleRect.width)).Append('x').Append(N(visibleRect.height));
			if(!enabled)
				b.Append(" disabled");
			if(!visible)
				b.Append(" hidden");
			if(rotation != 0)
				b.Append(" rot=").Append(F(rotation));
			if(color.r != 1 || color.g != 1 || color.b != 1)
				b.Append(" tint=").Append(F(color.r)).Append(',').Append(F(color.g)).Append(',').Append(F(color.b));
			if(color.a != 1)
				b.Append(" alpha=").Append(F(color.a));
			if(pressed)
				b.Append(" pressed");
			return b.ToString();
		}
	}

	/// <summary>
	/// The host's side of the GUI. The engine loop calls BeginFrame before the frame's OnGUI calls
	/// (and may call BeginOnGUI before each script's OnGUI) and EndFrame after them; the frame's
	/// controls are then in lastFrame, in draw order. Press and Type queue input for the coming
	/// frames, one press and one typed text per frame.
	/// </summary>
	public static class GUIRecorder
	{
		static List<GUIItem> current = new List<GUIItem>();
		static List<GUIItem> last = new List<GUIItem>();
		static readonly Queue<string> presses = new Queue<string>();
		static readonly Queue<string> typed = new Queue<string>();
		static string activePress;
		static int pressCriterion;
		static bool pressDone;
		static bool pressSawDisabled;
		static string activeTyped;
		static bool typedDone;
		static bool mouseTaken;
		static Rect? dragged;

		/// <summary>What the GUI drew in the last finished frame, in draw order.</summary>
		public static List<GUIItem> lastFrame { get { return last; } }
		/// <summary>Number of frames recorded.</summary>
		public static int frameCount { get; private set; }
		/// <summary>The press of the last frame that found no enabled button, else null.</summary>
		public static string missedPress { get; private set; }
		/// <summary>True when missedPress matched only disabled buttons.</summary>
		public static bool missedPressDisabled { get; private set; }
		/// <summary>The typed text of the last frame that found no text field, else null.</summary>
		public static string missedType { get; private set; }
		/// <summary>The button that the last frame's press or mouse click went to, else null.</summary>
		public static GUIItem lastPressed { get; private set; }

		/// <summary>
		/// Presses a button in the next frame: the first enabled one whose text is label (ignoring case
		/// and surrounding blanks), else whose tooltip is, else whose style background or content image
		/// has that name, else whose text starts with it. Which of these applies is decided on the last
		/// frame's buttons.
		/// </summary>
		public static void Press(string label)
		{
			if(label != null)
				presses.Enqueue(label);
		}

		/// <summary>The text that the first text field of the next frame returns.</summary>
		public static void Type(string text)
		{
			typed.Enqueue(text ?? string.Empty);
		}

		public static void BeginFrame()
		{
			frameCount++;
			current = new List<GUIItem>();
			activePress = presses.Count > 0 ? presses.Dequeue() : null;
			pressDone = false;
			pressSawDisabled = false;
			pressCriterion = activePress != null ? ChooseCriterion(activePress) : -1;
			activeTyped = typed.Count > 0 ? typed.Dequeue() : null;
			typedDone = false;
			mouseTaken = false;
			lastPressed = null;
			GUILayoutUtility.BeginFrame();
			BeginOnGUI();
		}

		/// <summary>Resets the GUI state that Unity resets for each OnGUI call: skin, color, enabled, matrix, groups and layout.</summary>
		public static void BeginOnGUI()
		{
			GUI.ResetState();
			GUILayoutUtility.ResetStacks();
			Event.current = new Event { type = EventType.Repaint, };
		}

		/// <summary>Closes what an OnGUI call left open.</summary>
		public static void EndOnGUI()
		{
			GUILayoutUtility.ResetStacks();
			GUI.ResetClip();
		}

		public static void EndFrame()
		{
			EndOnGUI();
			GUILayoutUtility.EndFrame();
			missedPress = activePress != null && !pressDone ? activePress : null;
			missedPressDisabled = missedPress != null && pressSawDisabled;
			missedType = activeTyped != null && !typedDone ? activeTyped : null;
			activePress = null;
			activeTyped = null;
			last = current;
		}

		/// <summary>The last frame as printable lines in draw order; empty labels and wholly clipped labels and pictures are left out.</summary>
		public static string Describe()
		{
			StringBuilder b = new StringBuilder();
			foreach(string line in DescribeLines())
				b.Append(line).Append('\n');
			return b.ToString();
		}

		public static List<string> DescribeLines()
		{
			List<string> lines = new List<string>();
			foreach(GUIItem item in last)
			{
				bool interactive = item.isButton || item.kind == GUIItemKind.TextField || item.kind == GUIItemKind.Slider || item.kind == GUIItemKind.Window;
				if(!interactive)
				{
					if(!item.visible)
						continue;
					if((item.kind == GUIItemKind.Label || item.kind == GUIItemKind.Box) && item.text.Trim().Length == 0 && ReferenceEquals(item.texture, null) && item.background.Length == 0)
						continue;
				}
				lines.Add(item.ToString());
			}
			return lines;
		}

		static string Norm(string s) { return (s ?? string.Empty).Trim(); }
		static bool Same(string a, string b) { return Norm(a).Length > 0 && string.Equals(Norm(a), Norm(b), StringComparison.OrdinalIgnoreCase); }

		static bool Matches(GUIItem item, string label, int criterion)
		{
			switch(criterion)
			{
				case 0: return Same(item.text, label);
				case 1: return Same(item.tooltip, label);
				case 2: return Same(item.background, label) || Same(item.image, label);
				case 3: return Norm(label).Length > 0 && Norm(item.text).StartsWith(Norm(label), StringComparison.OrdinalIgnoreCase);
				default:
					for(int c = 0; c <= 3; c++)
						if(Matches(item, label, c))
							return true;
					return false;
			}
		}

		static int ChooseCriterion(string label)
		{
			for(int c = 0; c <= 3; c++)
				foreach(GUIItem item in last)
					if(item.isButton && item.enabled && Matches(item, label, c))
						return c;
			return -1;
		}

		internal static GUIItem Record(GUIItemKind kind, Rect position, GUIContent content, GUIStyle style)
		{
			GUIItem item = new GUIItem { kind = kind };
			item.visible = GUI.ToScreen(position, out item.rect, out item.visibleRect, out item.rotation);
			if(content != null)
			{
				item.text = content.text ?? string.Empty;
				item.tooltip = content.tooltip ?? string.Empty;
				item.texture = content.image;
			}
			if(style != null)
			{
				item.style = style.name ?? string.Empty;
				if(!ReferenceEquals(style.normal.background, null))
					item.background = GUIItem.TextureName(style.normal.background);
			}
			item.enabled = GUI.enabled;
			item.color = GUI.color;
			item.depth = GUI.depth;
			current.Add(item);
			return item;
		}

		/// <summary>
		/// Whether a button just recorded is pressed this frame: by the host's press, or by the left
		/// mouse going down (held, for a repeat button) on its visible part. Each press and each mouse
		/// click goes to one control only.
		/// </summary>
		internal static bool Hit(GUIItem item, bool repeat)
		{
			if(activePress != null && !pressDone && Matches(item, activePress, pressCriterion))
			{
				if(item.enabled)
				{
					pressDone = true;
					item.pressed = true;
					lastPressed = item;
					return true;
				}
				pressSawDisabled = true;
			}
			if(!TakeMouse(item, repeat ? Input.GetMouseButton(0) : Input.GetMouseButtonDown(0)))
				return false;
			item.pressed = true;
			lastPressed = item;
			return true;
		}

		/// <summary>
		/// Gives the frame's mouse click to a control just recorded when the left mouse is pressed
		/// (pressed true) on its visible part, it is enabled and no other control took the click.
		/// </summary>
		static bool TakeMouse(GUIItem item, bool pressed)
		{
			if(!pressed || !item.enabled || !item.visible || mouseTaken || !item.visibleRect.Contains(GUI.MouseGUIPosition()))
				return false;
			mouseTaken = true;
			return true;
		}

		/// <summary>
		/// Where the pointer lies along a slider just recorded (0 at its left end, 1 at its right)
		/// while the left mouse, pressed down on its visible part, is held; else null.
		/// </summary>
		internal static float? Drag(GUIItem item)
		{
			if(!Input.GetMouseButton(0))
			{
				dragged = null;
				return null;
			}
			if(TakeMouse(item, Input.GetMouseButtonDown(0)))
				dragged = item.rect;
			if(dragged != item.rect || !item.enabled || item.rect.width <= 0)
				return null;
			return Mathf.Clamp01((GUI.MouseGUIPosition().x - item.rect.x) / item.rect.width);
		}

		/// <summary>The host's typed text for a text field just recorded, or null.</summary>
		internal static string TakeTyped(GUIItem item)
		{
			if(activeTyped == null || typedDone || !item.enabled)
				return null;
			typedDone = true;
			return activeTyped;
		}
	}
}
