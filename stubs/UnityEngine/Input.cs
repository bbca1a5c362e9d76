// Stand-in for Unity's UnityEngine.Input, KeyCode, Touch, TouchPhase and Screen: input is state the host sets
// (Host.SetMouse/PressKey/PressButton); down/up edges last one frame. No touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled,
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Vector3 s_MousePosition;
		static bool s_MouseHeld, s_MouseWasHeld, s_MouseDown, s_MouseUp;
		static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
		static readonly HashSet<string> s_PendingButtons = new HashSet<string>();
		static readonly HashSet<string> s_Buttons = new HashSet<string>();

		internal static void SetMouse(Vector2 position, bool held)
		{
			s_MousePosition = new Vector3(position.x, position.y, 0f);
			s_MouseHeld = held;
		}

		internal static void PressKey(KeyCode key) { s_PendingKeys.Add(key); }

		internal static void PressButton(string name) { s_PendingButtons.Add(name); }

		internal static void BeginFrame()
		{
			s_MouseDown = s_MouseHeld && !s_MouseWasHeld;
			s_MouseUp = !s_MouseHeld && s_MouseWasHeld;
			s_MouseWasHeld = s_MouseHeld;
			s_Keys.Clear();
			s_Keys.UnionWith(s_PendingKeys);
			s_PendingKeys.Clear();
			s_Buttons.Clear();
			s_Buttons.UnionWith(s_PendingButtons);
			s_PendingButtons.Clear();
		}

		internal static void EndFrame()
		{
			s_MouseDown = false;
			s_MouseUp = false;
			s_Keys.Clear();
			s_Buttons.Clear();
		}

		internal static void Reset()
		{
			s_MousePosition = Vector3.zero;
			s_MouseHeld = s_MouseWasHeld = s_MouseDown = s_MouseUp = false;
			s_PendingKeys.Clear();
			s_Keys.Clear();
			s_PendingButtons.Clear();
			s_Buttons.Clear();
		}

		public static Vector3 mousePosition { get { return s_MousePosition; } }


		/// <summary>
		/// Only button 0 is tracked here, so buttons 1 and 2 always give false, while Unity reports
		/// every mouse button.
		/// </summary>
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_MouseUp; }

		/// <summary>
		/// Here a keyboard key counts only in the frame it was pressed, so GetKey gives the same
		/// answer as GetKeyDown; Unity keeps GetKey true for as long as the key is held.
		/// </summary>
		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 ? s_MouseHeld : s_Keys.Contains(key); }

		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 ? s_MouseDown : s_Keys.Contains(key); }

		public static bool GetButtonDown(string buttonName) { return s_Buttons.Contains(buttonName); }

		public static bool anyKeyDown { get { return s_MouseDown || s_Keys.Count > 0 || s_Buttons.Count > 0; } }

		public static int touchCount { get { return 0; } }

		public static Touch[] touches { get { return new Touch[0]; } }

		public static Touch GetTouch(int index) { return touches[index]; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 540;
		public static int height { get; set; } = 960;
	}
}
