// The Game and Test scenes and the board parts they share (grid, line, chip prefabs), as the scene files hold them.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each public builder here reaches ChipPrefabs, either directly or through Board, so the
/// "Chips/&lt;type&gt;" resources are registered before any GameController is wired to the board.
/// </summary>
public static class GameScenes
{
	// The board: cell (c,r) centre in the world = (-204 + 66c, -220 + 66r), the tutorial's pointer coordinates.
	public static readonly Vector3 GRID_POSITION = new Vector3(-236f, -252f, 0f);

	/// <summary>
	/// Cached prefabs, indexed by (int)E_ChipType and kept across scene builds in the same process;
	/// ChipPrefabs fills it lazily.
	/// </summary>
	static GameObject[] chipPrefabs;

	public static GameObject[] ChipPrefabs()
	{
		// A null first slot is taken to mean the cached objects are gone, and the whole array is
		// rebuilt; only slot 0 is checked, not every slot.
		if (chipPrefabs == null || chipPrefabs[0] == null)
		{
			// The length follows E_ChipType.Count, so each type value below Count has a slot; the
			// assignments below fill one slot per chip type by its enum value.
			chipPrefabs = new GameObject[(int)E_ChipType.Count];
			chipPrefabs[(int)E_ChipType.Letter] = Kit.Prefab("LetterChip", LetterChip);
			// Bonus chips get no normal sprite and instead a bonus sprite array in bomb, row,
			// firework order, the same order Runner.Chip uses for its @, = and * marks.
			chipPrefabs[(int)E_ChipType.Bonus] = Kit.Prefab("BonusChip", go =>
				Kit.Set(Chip<BonusChipObject>(go, null), "bonusSprites", Kit.Sprites("bonus_bomb", "bonus_row", "bonus_firework")));
			chipPrefabs[(int)E_ChipType.Block] = Kit.Prefab("BlockChip", go => Chip<BlockChipObject>(go, "block"));
			chipPrefabs[(int)E_ChipType.Anchor] = Kit.Prefab("AnchorChip", go => Chip<AnchorChipObject>(go, "key"));
			chipPrefabs[(int)E_ChipType.Fixed] = Kit.Prefab("FixedChip", go => Chip<FixedChipObject>(go, "fixed"));
			chipPrefabs[(int)E_ChipType.Parasite] = Kit.Prefab("ParasiteChip", go => Chip<ParasiteChipObject>(go, "parasite"));
		}
		// Registration runs on every call, including when the cached array is reused, so a freshly
		// reset Host still resolves names like "Chips/Block" to these prefabs.
		for (int i = 0; i < chipPrefabs.Length; i++)
			Host.RegisterResource("Chips/" + (E_ChipType)i, chipPrefabs[i]);
		return chipPrefabs;
	}

	/// <summary>
	/// Adds component T and a SpriteRenderer to the same object and wires the renderer into the
	/// chip; normalSprite is set only for a non-null name, so Letter and Bonus chips, which pass
	/// null, take their sprites from their own arrays.
	/// </summary>
	static T Chip<T>(GameObject go, string sprite) where T : ChipObject
	{
		T chip = go.AddComponent<T>();
		Kit.Set(chip, "spriteRenderer", Kit.SpriteRenderer(go, null));
		if (sprite != null)
			Kit.Set(chip, "normalSprite", Kit.Sprite(sprite));
		return chip;
	}

	/// <summary>
	/// Builds the letter chip prefab: a base renderer, a sprite per letter, and three child overlay
	/// layers whose renderers show the limit, freeze and lock states.
	/// </summary>
	static void LetterChip(GameObject go)
	{
		LetterChipObject chip = Chip<LetterChipObject>(go, null);
		// Sprite names are "letter_" plus 32 consecutive characters starting at the literal's
		// first letter, so letterSprites[i] belongs to the character 'а' + i; for example, i = 2
		// is the third character in that run.
		string[] letters = new string[32];
		for (int i = 0; i < letters.Length; i++)
			letters[i] = "letter_" + (char)('а' + i);
		Kit.Set(chip, "letterSprites", Kit.Sprites(letters));
		Kit.Set(chip, "letterNoneSprite", Kit.Sprite("letter_none"));
		Kit.Set(chip, "letterLimitSprites", Kit.Sprites("limit_4", "limit_5", "limit_6"));
		Kit.Set(chip, "freezeDegreeSprites", Kit.Sprites("freeze_1", "freeze_2", "freeze_3", "freeze_4"));
		Kit.Set(chip, "lockedSprite", Kit.Sprites("locked_1", "locked_2", "locked_3", "locked_4"));
		// Each of the three child objects gets its own SpriteRenderer, and both arrays below are
		// filled by the same index, so layer i in layerSpriteRenderers and in layerGameObjects is
		// the same child.
		string[] layers = { "Limit", "Freeze", "Locked" };
		SpriteRenderer[] renderers = new SpriteRenderer[layers.Length];
		GameObject[] layerGameObjects = new GameObject[layers.Length];
		for (int i = 0; i < layers.Length; i++)
		{
			layerGameObjects[i] = Kit.Go(layers[i], go);
			renderers[i] = Kit.SpriteRenderer(layerGameObjects[i], null);
		}
		Kit.Set(chip, "layerSpriteRenderers", renderers);
		Kit.Set(chip, "layerGameObjects", layerGameObjects);
		// These deletion effect prefabs are made inside LetterChip, so they are rebuilt only when
		// the chip prefab cache is rebuilt.
		Kit.Set(chip, "animationFreezeDeletePrefab", Kit.Prefab("FreezeDelete", p => Kit.SpriteRenderer(p, "freeze_delete")));
		Kit.Set(chip, "animationLockedDeletePrefab", Kit.Prefab("LockedDelete", p => Kit.SpriteRenderer(p, "locked_delete")));
	}

	// Grid, line and chip container; the GameController with its prefabs, driven by the given interface.
	public static GameController Board(InterfaceController interfaceController, TutorialController tutorialController)
	{
		// The chip prefabs are set up and registered first, so they exist before the
		// GameController created below is wired in.
		ChipPrefabs();
		GameObject gridObject = Kit.Go("Grid");
		// The grid sits at GRID_POSITION; the line and the chip container are created as its
		// children, so they share its offset.
		gridObject.transform.position = GRID_POSITION;
		Grid grid = gridObject.AddComponent<Grid>();
		Line line = Kit.Go("Line", gridObject).AddComponent<Line>();
		Kit.Set(line, "circlePrefab", Kit.Prefab("LineCircle", go => Kit.SpriteRenderer(go, "line_circle")));
		Kit.Set(line, "squarePrefab", Kit.Prefab("LineSquare", go => Kit.SpriteRenderer(go, "line_square")));
		GameObject chipContainer = Kit.Go("Chips", gridObject);

		GameController gameController = Kit.Go("GameController").AddComponent<GameController>();
		Kit.Set(gameController, "interfaceController", interfaceController);
		// The tutorial controller may be null, as TestScene passes null here.
		Kit.Set(gameController, "tutorialController", tutorialController);
		Kit.Set(gameController, "grid", grid);
		Kit.Set(gameController, "line", line);
		Kit.Set(gameController, "chipContainer", chipContainer);
		// The prefab is built with its Bulet component, a TrailRenderer and a curve, and the field
		// is named "buletPrefab" as the receiving class spells it.
		Kit.Set(gameController, "buletPrefab", Kit.Prefab("Bulet", go =>
		{
			Bulet bulet = go.AddComponent<Bulet>();
			Kit.Set(bulet, "trailRenderer", go.AddComponent<TrailRenderer>());
			Kit.Set(bulet, "animationCurve", Kit.Curve(0f, 0f, 0.5f, 40f, 1f, 0f));
		}));
		Kit.Set(gameController, "keyPrefab", Kit.Prefab("Key", go =>
		{
			Kit.SpriteRenderer(go, "key");
			Key key = go.AddComponent<Key>();
			Kit.Set(key, "xAnimationCurve", Kit.Curve(0f, 0f, 1f, 1f));
			Kit.Set(key, "yAnimationCurve", Kit.Curve(0f, 0f, 0.3f, -0.2f, 1f, 1f));
		}));
		// ScoreFly and TextFly are built by the same helper and differ only in name and in the
		// name of their text child.
		Kit.Set(gameController, "scoreFlyPrefab", Fly("ScoreFly"));
		Kit.Set(gameController, "textFlyPrefab", Fly("TextFly"));
		Kit.Set(gameController, "chipBounceAnimationCurve", Kit.Curve(0f, 0f, 0.18f, 8f, 0.37f, 0f));
		return gameController;
	}

	static GameObject Fly(string name)
	{
		// Makes a prefab with a TextFly whose text is a child Text named after the prefab plus
		// "Text", for example "ScoreFlyText".
		return Kit.Prefab(name, go => Kit.Set(go.AddComponent<TextFly>(), "text", Kit.Text(name + "Text", go)), true);
	}

	/// <summary>
	/// GameInterface and TutorialController are created before Board because Board wires them into
	/// the GameController; the references that point back are set afterwards, once every object
	/// exists. Each Kit.Set field name must match a field of the target class.
	/// </summary>
	public static void GameScene()
	{
		Camera camera = Kit.Camera();
		GameObject canvas = Kit.Canvas("Canvas", camera);
		Kit.EventSystem();

		// Kit.Go is given x and y here: the background is centred at 0,0 and the dead line is
		// placed at -6,210.
		GameObject background = Kit.Go("Background", null, 0f, 0f);
		SpriteRenderer bgSpriteRenderer = Kit.SpriteRenderer(background, "game_bg");
		SpriteRenderer lineSpriteRenderer = Kit.SpriteRenderer(Kit.Go("DeadLine", null, -6f, 210f), "dead_line");

		GameInterface gameInterface = Kit.Go("GameInterface").AddComponent<GameInterface>();
		TutorialController tutorialController = Kit.Go("TutorialController").AddComponent<TutorialController>();
		GameController gameController = Board(gameInterface, tutorialController);

		// These window instances go both to GameInterface and to the WindowManager at the end, so
		// both control the same objects.
		PauseWindow pauseWindow = Windows.Pause(canvas);
		WinWindow winWindow = Windows.Win(canvas);
		LossWindow lossWindow = Windows.Loss(canvas);
		StepsWindow stepsWindow = Windows.Steps(canvas);
		RowsWindow rowsWindow = Windows.Rows(canvas);

		Kit.Set(gameInterface, "gameController", gameController);
		Kit.Set(gameInterface, "canvas", canvas.GetComponent<Canvas>());
		Kit.Set(gameInterface, "bgSpriteRenderer", bgSpriteRenderer);
		Kit.Set(gameInterface, "lineSpriteRenderer", lineSpriteRenderer);
		Kit.Set(gameInterface, "pauseWindow", pauseWindow);
		Kit.Set(gameInterface, "winWindow", winWindow);
		Kit.Set(gameInterface, "lossWindow", lossWindow);
		Kit.Set(gameInterface, "stepsWindow", stepsWindow);
		Kit.Set(gameInterface, "rowsWindow", rowsWindow);
		// The HUD is 540 by 960, the screen size Runner.Setup assigns.
		GameObject hud = Kit.Ui("Hud", canvas, 0f, 0f, 540f, 960f);
		Kit.Button("PauseButton", hud, gameInterface, "OnClickPauseButton");

		// Steps sits at -200,400 and Score at 200,400; Task and Word both sit at 0,312.
		UiSteps uiSteps = Kit.Ui("Steps", hud, -200f, 400f).AddComponent<UiSteps>();
		Kit.Set(uiSteps, "text", Kit.Text("StepsCount", uiSteps.gameObject));
		Kit.Set(uiSteps, "infinityImage", Kit.Image("StepsInfinity", uiSteps.gameObject, "infinity"));
		Kit.Set(gameInterface, "uiSteps", uiSteps);

		UiTask uiTask = Kit.Ui("Task", hud, 0f, 312f).AddComponent<UiTask>();
		Kit.Set(uiTask, "taskImage", Kit.Image("TaskImage", uiTask.gameObject));
		Kit.Set(uiTask, "descriptionText", Kit.Text("TaskDescription", uiTask.gameObject));
		// Ten sprite names are given; their position in the array is the index UiTask selects by.
		Kit.Set(uiTask, "sprites", Kit.Sprites("task_words_find", "task_steps_make", "task_anchor_down", "task_chips_remove",
			"task_words_3", "task_words_4", "task_words_5", "task_words_6", "task_words_7", "task_parasites_remove"));
		Kit.Set(gameInterface, "uiTask", uiTask);

		GameObject wordObject = Kit.Ui("Word", hud, 0f, 312f, 460f, 60f);
		UiWord uiWord = wordObject.AddComponent<UiWord>();
		Kit.Set(uiWord, "rectTransform", (RectTransform)wordObject.transform);
		Image lineImage = Kit.Image("WordLine", wordObject, "word_line");
		Kit.Set(uiWord, "lineImage", lineImage);
		Kit.Set(uiWord, "lineRectTransform", lineImage.rectTransform);
		Kit.Set(uiWord, "bonusImage", Kit.Image("WordBonus", wordObject));
		Kit.Set(uiWord, "wordText", Kit.Text("WordText", wordObject));
		Kit.Set(uiWord, "scoreText", Kit.Text("WordScore", wordObject));
		Kit.Set(uiWord, "bonusSprites", Kit.Sprites("bonus_bomb", "bonus_row", "bonus_firework"));
		Kit.Set(gameInterface, "uiWord", uiWord);

		UiScore uiScore = Kit.Ui("Score", hud, 200f, 400f).AddComponent<UiScore>();
		Kit.Set(uiScore, "scoreText", Kit.Text("ScoreCount", uiScore.gameObject));
		Kit.Set(uiScore, "scoreLineImage", Kit.Image("ScoreLine", uiScore.gameObject, "score_line"));
		// Three stars and three score line factors (0.33, 0.66, 0.9) are given, equal in count.
		Kit.Set(uiScore, "uiStars", new[] { Windows.Star(uiScore.gameObject, 1), Windows.Star(uiScore.gameObject, 2), Windows.Star(uiScore.gameObject, 3) });
		Kit.Set(uiScore, "scoreLineFactors", new[] { 0.33f, 0.66f, 0.9f });
		Kit.Set(gameInterface, "uiScore", uiScore);

		GameObject boostPanel = Kit.Ui("BoostPanel", hud, 0f, -420f, 540f, 120f);
		UiBoostPanel uiBoostPanel = boostPanel.AddComponent<UiBoostPanel>();
		// The loop below reads descriptions[i] and boostX[i] for every i below E_BoostType.Count,
		// so both arrays need at least that many entries; four are given.
		string[] descriptions = {
			"Выбери две фишки, чтобы поменять их местами",
			"Нажми на поле, чтобы разбить одну степень цепей и льда",
			"Выбери фишку, чтобы убрать ее с поля",
			"Нажми на поле, чтобы найти длинное слово" };
		float[] boostX = { -194f, -61f, 72f, 209f };
		int count = (int)E_BoostType.Count;
		UiBoost[] uiBoosts = new UiBoost[count];
		Button[] buttons = new Button[count];
		GameObject[] lockGameObjects = new GameObject[count];
		GameObject[] descriptionGameObjects = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			string name = "Boost" + (E_BoostType)i;
			// The button is bound to OnClickBoostButton together with the loop index i, so each
			// button is built with its own boost index.
			buttons[i] = Kit.Button(name, boostPanel, gameInterface, "OnClickBoostButton", i);
			buttons[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(boostX[i], 0f);
			uiBoosts[i] = buttons[i].gameObject.AddComponent<UiBoost>();
			Kit.Set(uiBoosts[i], "countText", Kit.Text(name + "Count", buttons[i].gameObject));
			lockGameObjects[i] = Kit.Image(name + "Lock", buttons[i].gameObject, "lock").gameObject;
			// Each boost gets an inactive description panel at y = 100 that has its own
			// CancelBoostButton; all of these share the name "CancelBoostButton", so Runner.Click
			// picks the last reachable active one.
			descriptionGameObjects[i] = Kit.Inactive(Kit.Ui(name + "Description", boostPanel, 0f, 100f, 540f, 100f));
			Kit.Text(name + "DescriptionText", descriptionGameObjects[i], descriptions[i]);
			Kit.Button("CancelBoostButton", descriptionGameObjects[i], gameInterface, "OnClickCancelBoostButton");
		}
		Kit.Set(uiBoostPanel, "uiBoosts", uiBoosts);
		Kit.Set(uiBoostPanel, "buttons", buttons);
		Kit.Set(uiBoostPanel, "lockGameObjects", lockGameObjects);
		Kit.Set(uiBoostPanel, "descriptionGameObjects", descriptionGameObjects);
		Kit.Set(gameInterface, "uiBoostPanel", uiBoostPanel);

		GameObject hiddenPanel = Kit.Ui("HiddenPanel", hud, 0f, 0f, 400f, 200f);
		UiHiddenPannel uiHiddenPannel = hiddenPanel.AddComponent<UiHiddenPannel>();
		Kit.Set(uiHiddenPannel, "wordText", Kit.Text("HiddenWord", hiddenPanel));
		// The hidden word panel is fully built and then deactivated, so it starts hidden.
		Kit.Inactive(hiddenPanel);
		Kit.Set(gameInterface, "uiHiddenPannel", uiHiddenPannel);

		Pointer pointer = Kit.Go("Pointer").AddComponent<Pointer>();
		Kit.Set(pointer, "spriteRenderer", Kit.SpriteRenderer(pointer.gameObject, "hand"));
		Kit.Set(pointer, "handSprite", Kit.Sprite("hand"));
		Kit.Set(pointer, "clickHandSprite", Kit.Sprite("hand_click"));
		// The button is created with no target, and the listener is added afterwards because its
		// UiTutorialButton component only exists once the button does.
		Button tutorialButton = Kit.Button("TutorialButton", canvas, null, null);
		UiTutorialButton uiTutorialButton = tutorialButton.gameObject.AddComponent<UiTutorialButton>();
		tutorialButton.onClick.AddPersistentListener(uiTutorialButton, "OnClickButton");
		Kit.Set(uiTutorialButton, "rectTransform", tutorialButton.GetComponent<RectTransform>());
		// The tutorial controller is wired after Board has returned the GameController, which
		// closes the loop between the two objects.
		Kit.Set(tutorialController, "gameController", gameController);
		Kit.Set(tutorialController, "gameInterface", gameInterface);
		Kit.Set(tutorialController, "pointer", pointer);
		Kit.Set(tutorialController, "uiTutorialButton", uiTutorialButton);

		// The Game scene shows a top bar; its manager holds the five game windows created above,
		// the Man window, and the shared windows.
		Windows.Manager(canvas, true, pauseWindow, winWindow, lossWindow, stepsWindow, rowsWindow, Windows.Man(canvas),
			Windows.Message(canvas), Windows.Shop(canvas), Windows.Energy(canvas), Windows.Error(canvas), Windows.Loading(canvas),
			Windows.Settings(canvas));
	}

	/// <summary>
	/// The Test scene uses the board without a tutorial controller or top bar, and has only the
	/// message, error and loading windows.
	/// </summary>
	public static void TestScene()
	{
		Camera camera = Kit.Camera();
		GameObject canvas = Kit.Canvas("Canvas", camera);
		Kit.EventSystem();
		TestInterface testInterface = Kit.Go("TestInterface").AddComponent<TestInterface>();
		Kit.Set(testInterface, "gameController", Board(testInterface, null));
		Windows.Manager(canvas, false, Windows.Message(canvas), Windows.Error(canvas), Windows.Loading(canvas));
	}
}
