// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutOption, GUISkin): nothing is drawn; each control
// is recorded as a printable line, and buttons, toggles, selection grids and text fields return what the host queued.
// Host side (static class HostGui): BeginFrame()/EndFrame() around the frame's OnGUI calls; QueueClick(label) is a click
// on the Button, Toggle or SelectionGrid item with that label; QueueType(label, text) is typing text into the TextField
// drawn after the Label or Button with that label (labels compared without surrounding spaces). A control consumes the
// first queued action that matches it; the rest stay queued (Pending). LastFrame: the last frame's controls, in order.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public sealed class GUISkin : Object
	{
	}

	public sealed class GUILayoutOption
	{
		internal readonly float width;

		internal GUILayoutOption(float width)
		{
			this.width = width;
		}
	}

	public static class GUI
	{
		private static GUISkin s_Skin;
		private static GUISkin s_DefaultSkin;

		public static GUISkin skin
		{
			get { return s_Skin != null ? s_Skin : (s_DefaultSkin ?? (s_DefaultSkin = new GUISkin { name = "GameSkin" })); }
			set { s_Skin = value; }
		}

		public static Color backgroundColor { get; set; } = new Color(1f, 1f, 1f, 1f);
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width)
		{
			return new GUILayoutOption(width);
		}

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			return scrollPosition;
		}

		public static void EndScrollView()
		{
		}

		public static void Space(float pixels)
		{
		}

		public static void Label(string text, params GUILayoutOption[] options)
		{
			HostGui.lastLabel = text;
			HostGui.Record("[Label] " + Trim(text));
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			HostGui.lastLabel = text;
			string color = HostGui.ColorName(GUI.backgroundColor);
			HostGui.Record("[Button] " + Trim(text) + (color == null ? string.Empty : " (" + color + ")"));
			return HostGui.TakeClick(new[] { text }) == 0;
		}

		public static string TextField(string text, params GUILayoutOption[] options)
		{
			string label = HostGui.lastLabel;
			string value = HostGui.TakeType(label) ?? text ?? string.Empty;
			HostGui.Record("[TextField] " + (label == null ? string.Empty : Trim(label) + " ") + "= " + value);
			return value;
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			if (HostGui.TakeClick(new[] { text }) == 0)
				value = !value;
			HostGui.Record("[Toggle] " + Trim(text) + " = " + (value ? "on" : "off"));
			return value;
		}

		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int clicked = HostGui.TakeClick(texts);
			if (clicked >= 0)
				selected = clicked;
			string[] items = new string[texts.Length];
			for (int i = 0; i < texts.Length; i++)
				items[i] = Trim(texts[i]) + (i == selected ? "*" : string.Empty);
			HostGui.Record("[Grid] " + string.Join(" | ", items));
			return selected;
		}

		private static string Trim(string text)
		{
			return text == null ? string.Empty : text.Trim();
		}
	}

	public static class HostGui
	{
		private sealed class QueuedAction
		{
			public bool isType;
			public string label;
			public string text;
		}

		private static readonly List<QueuedAction> queue = new List<QueuedAction>();
		private static List<string> frame = new List<string>();
		internal static string lastLabel;

		public static List<string> LastFrame { get; private set; } = new List<string>();

		public static bool Pending
		{
			get { return queue.Count > 0; }
		}

		public static void BeginFrame()
		{
			frame = new List<string>();
			lastLabel = null;
		}

		public static void EndFrame()
		{
			LastFrame = frame;
			frame = new List<string>();
			lastLabel = null;
		}

		// Drops the queued actions.
		public static void Clear()
		{
			queue.Clear();
		}

		// Drops the queued actions and the recorded frames; GUI.skin and GUI.backgroundColor back to their defaults.
		public static void Reset()
		{
			queue.Clear();
			frame = new List<string>();
			LastFrame = new List<string>();
			lastLabel = null;
			GUI.skin = null;
			GUI.backgroundColor = new Color(1f, 1f, 1f, 1f);
		}

		public static void QueueClick(string label)
		{
			queue.Add(new QueuedAction { label = label });
		}

		public static void QueueType(string label, string text)
		{
			queue.Add(new QueuedAction { isType = true, label = label, text = text });
		}

		internal static void Record(string line)
		{
			frame.Add(line);
		}

		// Index of the first item that the first matching queued click names (the click is consumed), else -1.
		internal static int TakeClick(string[] items)
		{
			for (int q = 0; q < queue.Count; q++)
			{
				if (queue[q].isType)
					continue;
				for (int i = 0; i < items.Length; i++)
				{
					if (Same(queue[q].label, items[i]))
					{
						queue.RemoveAt(q);
						return i;
					}
				}
			}
			return -1;
		}

		internal static string TakeType(string label)
		{
			if (label == null)
				return null;
			for (int q = 0; q < queue.Count; q++)
			{
				if (queue[q].isType && Same(queue[q].label, label))
				{
					string text = queue[q].text;
					queue.RemoveAt(q);
					return text;
				}
			}
			return null;
		}

		internal static string ColorName(Color c)
		{
			if (c.r == 1f && c.g == 1f && c.b == 1f && c.a == 1f)
				return null;
			if (c.r == 0f && c.g == 1f && c.b == 0f && c.a == 1f)
				return "green";
			if (c.r == 1f && c.g == 0f && c.b == 0f && c.a == 1f)
				return "red";
			return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##},{2:0.##},{3:0.##}", c.r, c.g, c.b, c.a);
		}

		private static bool Same(string a, string b)
		{
			return (a ?? string.Empty).Trim() == (b ?? string.Empty).Trim();
		}
	}
}
