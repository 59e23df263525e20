// Stand-in for the Unity engine: Input as fed by the host each frame (keys, mouse, no touches), for running the game's scripts without Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> next = new HashSet<KeyCode>(), releaseAfter = new HashSet<KeyCode>();
		static Vector3 pointer;

		internal static void Reset()
		{
			held.Clear();
			before.Clear();
			next.Clear();
			releaseAfter.Clear();
			pointer = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		}

		/// <summary>Host: the key goes down in the next frame and up in the frame after.</summary>
		public static void Press(KeyCode key)
		{
			next.Add(key);
			releaseAfter.Add(key);
		}
		/// <summary>Host: the key goes down in the next frame and stays down.</summary>
		public static void Hold(KeyCode key) { next.Add(key); releaseAfter.Remove(key); }
		/// <summary>Host: the key goes up in the next frame.</summary>
		public static void Release(KeyCode key) { next.Remove(key); releaseAfter.Remove(key); }
		/// <summary>Host: moves the mouse (screen pixels, bottom-left origin).</summary>
		public static void MoveMouse(float x, float y) { pointer = new Vector3(x, y, 0); }

		internal static void BeginFrame()
		{
			before.Clear();
			before.UnionWith(held);
			held.Clear();
			held.UnionWith(next);
			foreach(KeyCode k in releaseAfter)
				next.Remove(k);
			releaseAfter.Clear();
		}
		internal static void EndFrame() { }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && before.Contains(key); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		public static Vector3 mousePosition { get { return pointer; } }
		public static int touchCount { get { return 0; } }
		public static Touch[] touches { get { return new Touch[0]; } }

		/// <summary>Unity's key names: "escape", "space", "return", "left", "a", "1", "f1", "left shift", ...</summary>
		public static KeyCode KeyFromName(string name)
		{
			string n = name.ToLowerInvariant();
			switch(n)
			{
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "enter": return KeyCode.Return;
				case "left shift": return KeyCode.LeftShift;
				case "right shift": return KeyCode.RightShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "right ctrl": return KeyCode.RightControl;
				case "left alt": return KeyCode.LeftAlt;
				case "right alt": return KeyCode.RightAlt;
				case "mouse 0": return KeyCode.Mouse0;
			}
			if(n.Length == 1 && char.IsDigit(n[0]))
				return KeyCode.Alpha0 + (n[0] - '0');
			KeyCode key;
			if(Enum.TryParse(name.Replace(" ", ""), true, out key))
				return key;
			throw new ArgumentException("Input Key named: " + name + " is unknown");
		}
	}
}
