// Unity's part: sets the engine stand-in up, loads scenes, turns typed commands into input and frames, prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Runner
{
	/// <summary>
	/// The keys are the names that LoadScene and the "scene" command accept; the lookup uses the
	/// default comparer, so it is case-sensitive.
	/// </summary>
	public static readonly Dictionary<string, string> Scenes = new Dictionary<string, string>
	{
		{ "Start", Config.SCENE_START_PATH },
		{ "Map", Config.SCENE_MAP_PATH },
		{ "Game", Config.SCENE_GAME_PATH },
		{ "Editor", Config.SCENE_EDITOR_PATH },
		{ "Test", Config.SCENE_TEST_PATH },
		{ "Cartoon", Config.SCENE_CARTOON_PATH },
	};

	/// <summary>
	/// Walks up from the application's base folder to the first ancestor that holds
	/// src/Assets/Resources and returns its src/Assets path; if no ancestor up to the root matches,
	/// it throws.
	/// </summary>
	public static string FindAssetsFolder()
	{
		for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string assets = Path.Combine(dir.FullName, "src", "Assets");
			if (Directory.Exists(Path.Combine(assets, "Resources")))
				return assets;
		}
		throw new DirectoryNotFoundException("src/Assets/Resources not found above " + AppContext.BaseDirectory);
	}

	public static void Setup(string dataPath, string persistentDataPath, int? seed)
	{
		// The Host is reset first, so objects and registrations from a previous setup do not carry
		// over.
		Host.Reset();
		Directory.CreateDirectory(persistentDataPath);
		Application.dataPath = dataPath;
		Application.persistentDataPath = persistentDataPath;
		Screen.width = 540;
		Screen.height = 960;
		// A given seed makes the random sequence repeatable; without one, the tick count makes
		// each run differ.
		UnityEngine.Random.InitState(seed ?? Environment.TickCount);
		Server.GameServer.Start();
		foreach (KeyValuePair<string, Action> scene in SceneBuilders.All())
			Host.RegisterScene(scene.Key, scene.Value);
	}

	/// <summary>
	/// Unknown names print the valid keys and return false; a known scene is loaded and then given
	/// one Host.Step before the next command.
	/// </summary>
	public static bool LoadScene(string name, TextWriter output)
	{
		string path;
		if (!Scenes.TryGetValue(name, out path))
		{
			output.WriteLine("unknown scene " + name + " (" + string.Join("|", Scenes.Keys) + ")");
			return false;
		}
		SceneManager.LoadScene(path);
		Host.Step();
		return true;
	}

	public static void Execute(string line, TextWriter output)
	{
		// The line splits into at most two parts, a command word and the rest; blank lines and
		// lines starting with "#" are ignored.
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "wait":
				// The number of seconds is parsed with the invariant culture, so "0.5" is read the
				// same way in any locale.
				Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "drag":
				Drag(rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(ParseCell).ToList(), output);
				break;
			case "tap":
				// A tap is a one-cell drag: press on the cell, hold it for two steps, then release
				// on it.
				Drag(new List<BoardCell> { ParseCell(rest) }, output);
				break;
			case "click":
				Click(rest, output);
				break;
			case "gui":
				HostGui.QueueClick(rest);
				RunUntilConsumed("no IMGUI control " + rest, output);
				break;
			case "type":
				Type(rest, output);
				break;
			case "key":
				KeyCode key;
				// Key names are matched case-insensitively against KeyCode; anything else is sent
				// as a named button.
				if (Enum.TryParse(rest, true, out key))
					Host.PressKey(key);
				else
					Host.PressButton(rest);
				Host.Step();
				break;
			case "scene":
				LoadScene(rest, output);
				break;
			case "show":
				Show(output);
				break;
			default:
				output.WriteLine("unknown command " + words[0] + " (wait, drag, tap, click, gui, type, key, scene, show)");
				break;
		}
	}

	struct BoardCell
	{
		public int col;
		public int row;
	}

	/// <summary>
	/// "3,4" gives column 3 and row 4; malformed text makes int.Parse or the array index throw.
	/// </summary>
	static BoardCell ParseCell(string text)
	{
		string[] parts = text.Split(',');
		return new BoardCell { col = int.Parse(parts[0]), row = int.Parse(parts[1]) };
	}

	static Grid ActiveGrid()
	{
		// The last active grid found is used, so a board that is inactive in the hierarchy is
		// ignored.
		return Host.FindAll<Grid>().LastOrDefault(g => g.gameObject.activeInHierarchy);
	}

	/// <summary>
	/// Converts a cell's world centre to pixels for an orthographic camera. For example, with
	/// orthographicSize 480 and height 960, unitsPerPixel is 1; with the camera at x = y = 0, world
	/// (-204, -220) maps to (66, 260).
	/// </summary>
	static Vector2 CellToScreen(Grid grid, BoardCell cell)
	{
		Camera camera = CameraController.currCamera != null ? CameraController.currCamera : Camera.main;
		Vector3 world = grid.GetCellPosition(cell.col, cell.row);
		float unitsPerPixel = 2f * camera.orthographicSize / Screen.height;
		Vector3 eye = camera.transform.position;
		return new Vector2((world.x - eye.x) / unitsPerPixel + Screen.width / 2f, (world.y - eye.y) / unitsPerPixel + Screen.height / 2f);
	}

	/// <summary>
	/// The mouse is held down on each cell in turn for two steps, then released on the last cell,
	/// which completes the drag.
	/// </summary>
	static void Drag(List<BoardCell> cells, TextWriter output)
	{
		Grid grid = ActiveGrid();
		if (grid == null || cells.Count == 0)
		{
			output.WriteLine("no board here");
			return;
		}
		foreach (BoardCell cell in cells)
		{
			Host.SetMouse(CellToScreen(grid, cell), true);
			Host.Step();
			Host.Step();
		}
		Host.SetMouse(CellToScreen(grid, cells[cells.Count - 1]), false);
		Host.Step();
	}

	static bool InputBlocked()
	{
		// Input counts as blocked when an EventSystem's object is active but the component itself
		// is disabled.
		return Host.FindAll<EventSystem>().Any(e => e.gameObject.activeInHierarchy && !e.enabled);
	}

	// A button the pointer can reach: while a window is open, only the window's own buttons and the top bar's;
	// nothing while the preloader covers the screen.
	static List<Button> ReachableButtons()
	{
		List<Button> buttons = Host.FindAll<Button>().Where(b => b.gameObject.activeInHierarchy).ToList();
		// While any preloader is active, no button is reachable.
		if (Host.FindAll<UiPreloader>().Any(p => p.gameObject.activeInHierarchy))
			return new List<Button>();
		List<Transform> open = Host.FindAll<Window>().Where(w => w.gameObject.activeInHierarchy).Select(w => w.transform).ToList();
		if (open.Count == 0)
			return buttons;
		// The top bar is added as a reachable root only when a window is open; with no window
		// open, every active button was already returned.
		open.AddRange(Host.FindAll<UiTopBar>().Select(t => t.transform));
		return buttons.Where(b => open.Any(w => Under(b.transform, w))).ToList();
	}

	/// <summary>
	/// This also returns true when transform is the root itself.
	/// </summary>
	static bool Under(Transform transform, Transform root)
	{
		for (; transform != null; transform = transform.parent)
			if (transform == root)
				return true;
		return false;
	}

	static void Click(string name, TextWriter output)
	{
		// Among buttons with the same name, such as the two OkButtons in MessageWindow, the last
		// reachable one is pressed. A step runs even when the press fails.
		Button button = ReachableButtons().LastOrDefault(b => b.name == name);
		if (button == null)
			output.WriteLine("no button " + name);
		else if (!button.interactable || InputBlocked())
			output.WriteLine("button " + name + " can't be pressed");
		else
			button.onClick.Invoke();
		Host.Step();
	}

	static void Type(string rest, TextWriter output)
	{
		// The label may hold spaces ("Score 1 star:"): take the longest label of the last frame's text fields that starts the line.
		string label = HostGui.LastFrame.Where(c => c.StartsWith("[TextField] ") && c.Contains(" = "))
			.Select(c => c.Substring(12, c.LastIndexOf(" = ") - 12).Trim())
			.Where(l => l.Length > 0 && (rest == l || rest.StartsWith(l + " "))).OrderByDescending(l => l.Length).FirstOrDefault()
			?? rest.Split(' ')[0];
		// The text is whatever follows the label and one space; for example, "Score 1 star: 500"
		// gives the label "Score 1 star:" and the text "500". Input that equals the label gives
		// empty text.
		string text = rest.Length > label.Length ? rest.Substring(label.Length + 1) : string.Empty;
		// An active uGUI InputField with that name is filled directly; otherwise the text is
		// queued for an IMGUI text field.
		InputField field = Host.FindAll<InputField>().LastOrDefault(f => f.name == label && f.gameObject.activeInHierarchy);
		if (field != null)
		{
			field.text = text;
			Host.Step();
			return;
		}
		HostGui.QueueType(label, text);
		RunUntilConsumed("no text field after " + label, output);
	}

	/// <summary>
	/// Steps up to 10 frames until the queued IMGUI action has been taken, then runs one more step.
	/// If the action is never taken, the queue is cleared so it cannot fire later, and the failure
	/// is printed.
	/// </summary>
	static void RunUntilConsumed(string failure, TextWriter output)
	{
		for (int frame = 0; frame < 10; frame++)
		{
			Host.Step();
			if (!HostGui.Pending)
			{
				Host.Step();
				return;
			}
		}
		HostGui.Clear();
		output.WriteLine(failure);
	}

	public static void Show(TextWriter output)
	{
		output.WriteLine("scene: " + Host.CurrentScene);
		output.WriteLine("windows: " + string.Join(", ", Host.FindAll<Window>().Where(w => w.gameObject.activeInHierarchy).Select(w => w.GetType().Name)));
		// Names are deduplicated, and non-interactable buttons are marked "(off)".
		output.WriteLine("buttons: " + string.Join(", ", ReachableButtons().Select(b => b.interactable ? b.name : b.name + " (off)").Distinct()));
		output.WriteLine("texts:");
		foreach (Text text in Host.FindAll<Text>())
		{
			if (text.gameObject.activeInHierarchy && text.enabled && !string.IsNullOrEmpty(text.text))
				output.WriteLine("  " + text.name + ": " + Plain(text.text));
		}
		// Each active RawImage that has a texture is listed by its parent's name with "(Clone)"
		// removed; this needs the image to have a parent.
		string[] photos = Host.FindAll<RawImage>().Where(r => r.gameObject.activeInHierarchy && r.texture != null)
			.Select(r => r.transform.parent.name.Replace("(Clone)", string.Empty)).ToArray();
		if (photos.Length > 0)
			output.WriteLine("photos: " + string.Join(", ", photos));
		if (HostGui.LastFrame.Count > 0)
		{
			output.WriteLine("gui:");
			foreach (string control in HostGui.LastFrame)
				output.WriteLine("  " + control);
		}
		Grid grid = ActiveGrid();
		if (grid == null)
			return;
		output.WriteLine("board:");
		// The board prints from the top row down, including the spawn rows above the playing rows,
		// with two characters per cell.
		for (int row = Grid.ROW_COUNT + Grid.SPAWN_COUNT - 1; row >= 0; row--)
		{
			string cells = string.Empty;
			for (int col = 0; col < Grid.COL_COUNT; col++)
				cells += " " + Chip(grid.GetChipObject(col, row));
			output.WriteLine(" " + cells);
		}
	}

	static string Plain(string text)
	{
		// Removes rich-text tags and replaces line breaks with " / ".
		return Regex.Replace(text, "<[^>]+>", string.Empty).Replace("\n", " / ");
	}

	// Letters as upper-case letters (~ frozen, ^ locked, a digit: the letter limit); @ bomb, = row, * firework,
	// # box, & key, X fixed, % parasite, . empty.
	public static string Chip(ChipObject chip)
	{
		if (chip == null)
			return ". ";
		LetterChipObject letter = chip as LetterChipObject;
		if (letter != null)
		{
			// A locked chip shows ^ before a frozen one shows ~, which shows before a limit digit;
			// a LetterId below 0 prints "?".
			string mark = letter.LockedDegree > 0 ? "^" : letter.FreezeDegree > 0 ? "~" : letter.LetterLimit > 0 ? letter.LetterLimit.ToString() : " ";
			return (letter.LetterId < 0 ? "?" : Wordbook.Instance.letters[letter.LetterId].ToUpper()) + mark;
		}
		switch (chip.ChipType)
		{
			case E_ChipType.Bonus:
				// BonusType is used as the index into the @, = and * marks.
				return new[] { "@ ", "= ", "* " }[(int)((BonusChipObject)chip).BonusType];
			case E_ChipType.Block:
				return "# ";
			case E_ChipType.Anchor:
				return "& ";
			case E_ChipType.Fixed:
				return "X ";
			// Every chip type not matched above prints as "%".
			default:
				return "% ";
		}
	}
}
