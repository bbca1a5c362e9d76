/*
 * Builds the level editor's on-screen GUI with Unity's immediate-mode GUILayout: a left panel with
 * a grid of local level buttons and a right panel for editing the level returned by
 * EditorController. Unity calls OnGUI on each GUI pass; it re-reads the current level and redraws
 * both panels, writing text-field edits straight into that level's fields. Combo boxes and tab
 * bars report user choices through change events wired in OnEnable. Those handlers swap the
 * level's rule or task object, or ask the controller for a new sample chip, which the chip section
 * then shows. Update adds keyboard shortcuts that drive the same tab bars, so the same handlers
 * run.
 */
using UnityEngine;
using System.Collections.Generic;

public class EditorInterface : MonoBehaviour
{
	[SerializeField]
	private GUISkin guiSkin;

	/// <summary>
	/// Set again from the controller at the start of every OnGUI, so handlers see the level that
	/// was last drawn.
	/// </summary>
	private Level level;
	/// <summary>
	/// Sample chip made by the controller in ChangeChip or ChangeLetter; while null, the right
	/// panel shows the Null description.
	/// </summary>
	private ChipBase chipBase;

	private EditorController editorController;
	private ComboBox levelRuleComboBox = new ComboBox();
	private ComboBox levelTaskComboBox = new ComboBox();
	private ComboBox levelAddChipsComboBox = new ComboBox();
	private TabBar chipTabBar = new TabBar();
	private TabBar letterTabBar = new TabBar();

	private string[] levelRuleNames = new string[] { "Steps", "DeadLine" };
	private string[] levelTaskNames = new string[] { "Chips remove", "Words collect", "Anchor down", "Words find", "Steps make", "Parasites remove" };
	private string[] levelAddChipsNames = new string[] { "None", "Regular", "Row step" };
	private string[] letterNames;
	/// <summary>
	/// Tab positions are cast directly to E_ChipType in ChangeChip and matched by the shortcut
	/// indices in Update, so this order has to follow that enum.
	/// </summary>
	private string[] chipTypeNames = new string[] { "L", "B", "Bl", "A", "F", "P", string.Empty };
	private string[] bonusNames = new string[] { "Bomb", "Row", "Firework" };

	/// <summary>
	/// Fixed entries at the front of letterNames; Count is the offset where real letters begin.
	/// </summary>
	private enum E_LetterLayerID
	{
		Clean,
		LetterLimit,
		Freez,
		Loked,
		Count
	}

	private Vector2 leftPanelScrollPosition;
	private Vector2 rightPanelScrollPosition;

	/// <summary>
	/// Builds letterNames as the four layer entries followed by every Wordbook letter. With 33
	/// letters the array has 37 slots, and the first letter sits at slot 4.
	/// </summary>
	private void Awake ()
	{
		editorController = gameObject.GetComponent<EditorController>();
		letterNames = new string[Wordbook.Instance.letters.Length + (int)E_LetterLayerID.Count];
		letterNames[(int)E_LetterLayerID.Clean] = string.Empty;
		letterNames[(int)E_LetterLayerID.LetterLimit] = "∧³";
		letterNames[(int)E_LetterLayerID.Freez] = "❄";
		letterNames[(int)E_LetterLayerID.Loked] = "☒";
		Wordbook.Instance.letters.CopyTo(letterNames, (int)E_LetterLayerID.Count);
	}

	private void Start ()
	{
		chipTabBar.SetSelectedItemIndex(0);
	}

	/// <summary>
	/// Each chip shortcut selects a tab, which fires ChangeChip. Letter keys are read only while
	/// the letter tab (0) is active, and they select the matching letter tab shifted past the layer
	/// entries.
	/// </summary>
	private void Update ()
	{
		if (Input.anyKeyDown)
		{
			if (Input.GetButtonDown("LetterChip"))
				chipTabBar.SetSelectedItemIndex(0);
			else if (Input.GetButtonDown("BonusChip"))
				chipTabBar.SetSelectedItemIndex(1);
			else if (Input.GetButtonDown("BlockChip"))
				chipTabBar.SetSelectedItemIndex(2);
			else if (Input.GetButtonDown("AnchorChip"))
				chipTabBar.SetSelectedItemIndex(3);
			else if (Input.GetButtonDown("FixedChip"))
				chipTabBar.SetSelectedItemIndex(4);
			else if (Input.GetButtonDown("ParasideChip"))
				chipTabBar.SetSelectedItemIndex(5);
			else if (Input.GetButtonDown("NullChip"))
				chipTabBar.SetSelectedItemIndex(6);
			else if (chipTabBar.GetSelectedItemIndex() == 0)
				for (int i = 0; i < Wordbook.Instance.letters.Length; i++)
					if (Input.GetButtonDown(Wordbook.Instance.letters[i]))
						letterTabBar.SetSelectedItemIndex(i + (int)E_LetterLayerID.Count);
		}
	}

	/// <summary>
	/// Handlers are added here and removed in OnDisable so that enabling the component repeatedly
	/// does not stack duplicate handlers.
	/// </summary>
	private void OnEnable ()
	{
		levelRuleComboBox.changeDelegate += ChangeLevelRule;
		levelTaskComboBox.changeDelegate += ChangeLevelTask;
		levelAddChipsComboBox.changeDelegate += ChangeAddChipsType;
		chipTabBar.changeDelegate += ChangeChip;
		letterTabBar.changeDelegate += ChangeLetter;
	}

	private void OnDisable ()
	{
		levelRuleComboBox.changeDelegate -= ChangeLevelRule;
		levelTaskComboBox.changeDelegate -= ChangeLevelTask;
		levelAddChipsComboBox.changeDelegate -= ChangeAddChipsType;
		chipTabBar.changeDelegate -= ChangeChip;
		letterTabBar.changeDelegate -= ChangeLetter;
	}

	/// <summary>
	/// Replaces the rule with a fresh object of the chosen type, so values typed for the previous
	/// rule are not carried over.
	/// </summary>
	private void ChangeLevelRule (int index)
	{
		switch ((E_LevelRuleType)index)
		{
			case E_LevelRuleType.Steps:
				level.rule = new StepsRule();
				break;
			case E_LevelRuleType.DeadLine:
				level.rule = new DeadLineRule();
				break;
		}
	}

	/// <summary>
	/// The combo index is cast to E_LevelTaskType, so levelTaskNames must follow that enum's order.
	/// Each choice creates a new task object with its own settings.
	/// </summary>
	private void ChangeLevelTask (int index)
	{
		switch ((E_LevelTaskType)index)
		{
			case E_LevelTaskType.ChipsRemove:
				level.task = new ChipsRemoveTask();
				break;
			case E_LevelTaskType.WordsCollect:
				level.task = new WordsCollectTask();
				break;
			case E_LevelTaskType.AnchorDown:
				level.task = new AnchorDownTask();
				break;
			case E_LevelTaskType.WordsFind:
				level.task = new WordsFindTask();
				break;
			case E_LevelTaskType.StepsMake:
				level.task = new StepsMakeTask();
				break;
			case E_LevelTaskType.ParasitesRemove:
				level.task = new ParasitesRemoveTask();
				break;
		}
	}

	/// <summary>
	/// Writes to the current rule only, so a later rule change creates a new rule that does not
	/// keep this value.
	/// </summary>
	private void ChangeAddChipsType (int index)
	{
		level.rule.LevelAddChipsType = (E_LevelAddChipsType)index;
	}

	/// <summary>
	/// Picking the letter tab does not create a chip here. Instead it selects letter entry 0, and
	/// the letter tab bar's event then runs ChangeLetter(0), which builds the letter sample.
	/// </summary>
	private void ChangeChip (int index)
	{
		if (index == 0)
			letterTabBar.SetSelectedItemIndex(0);
		else
			chipBase = editorController.NewSampleChip((E_ChipType)index);
	}

	/// <summary>
	/// Always starts from a new letter sample. Layer entries set one field to 999. Any other index
	/// is a letter, shifted back by the layer count: index 4 gives letterId 0.
	/// </summary>
	private void ChangeLetter (int index)
	{
		chipBase = editorController.NewSampleChip(E_ChipType.Letter);
		LetterChipBase letterChip = chipBase as LetterChipBase;

		switch ((E_LetterLayerID)index)
		{
			case E_LetterLayerID.Clean:
				letterChip.letterId = 999;
				break;
			case E_LetterLayerID.LetterLimit:
				letterChip.letterLimit = 999;
				break;
			case E_LetterLayerID.Freez:
				letterChip.freezeDegree = 999;
				break;
			case E_LetterLayerID.Loked:
				letterChip.lockedDegree = 999;
				break;
			default:
				letterChip.letterId = index - (int)E_LetterLayerID.Count;
				break;
		}
	}

	private void OnGUI ()
	{
		level = editorController.GetLevel();
		GUI.skin = guiSkin;

		LeftPanelView();
		RightPanelView();
	}

	/// <summary>
	/// Draws the download button and the grid of local levels, five buttons per row, tinted green
	/// when the index is also in the remote list and red when it is not.
	/// </summary>
	private void LeftPanelView ()
	{
		GUILayout.BeginArea(new Rect(0, 0, 200, Screen.height));
		leftPanelScrollPosition = GUILayout.BeginScrollView(leftPanelScrollPosition);

		GUILayout.BeginHorizontal();

		if (GUILayout.Button("Download levels"))
		{
			// When the download fails, the remote list is cleared so every local button turns red.
			// The local list is then re-read so that newly downloaded levels appear.
			EditorController.remoteLevelIndexs = editorController.GetRemoteLevelIndexs();

			if (EditorController.remoteLevelIndexs.Count > 0)
				if (!editorController.DownloadLevels(EditorController.remoteLevelIndexs.ToArray()))
					EditorController.remoteLevelIndexs.Clear();

			EditorController.localLevelIndexs = editorController.GetLocalLevelIndexs();
		}

		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		Color defaultColor = GUI.backgroundColor;

		if (EditorController.localLevelIndexs.Count > 0)
		{
			for (int i = 0; i < EditorController.localLevelIndexs.Count; i++)
			{
				// Rows open at every multiple of five and close after the fifth button. With 7
				// levels, the row opened at 0 closes at 4, and the row opened at 5 is closed by
				// the trailing check below.
				if (i % 5 == 0)
					GUILayout.BeginHorizontal();

				if (EditorController.remoteLevelIndexs.Contains(EditorController.localLevelIndexs[i]))
					GUI.backgroundColor = Color.green;
				else
					GUI.backgroundColor = Color.red;

				if (GUILayout.Button(EditorController.localLevelIndexs[i].ToString()))
					editorController.LoadLevel(EditorController.localLevelIndexs[i]);

				if (i % 5 == 4)
					GUILayout.EndHorizontal();
			}

			if (EditorController.localLevelIndexs.Count % 5 != 0)
				GUILayout.EndHorizontal();
		}

		// Restores the tint so later GUI elements are not drawn green or red.
		GUI.backgroundColor = defaultColor;

		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	private void RightPanelView ()
	{
		GUILayout.BeginArea(new Rect(Screen.width - 200, 0, 200, Screen.height));
		rightPanelScrollPosition = GUILayout.BeginScrollView(rightPanelScrollPosition);

		GUILayout.BeginHorizontal();
		GUILayout.Label("Level #: ", GUILayout.Width(100));
		// int.TryParse writes 0 to its out argument when parsing fails, so clearing the field or
		// typing a non-digit sets the index to 0. The score fields below behave the same way.
		int.TryParse(GUILayout.TextField(level.index.ToString()), out level.index);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();

		if (GUILayout.Button("New"))
			editorController.NewLevel();

		if (GUILayout.Button("Load"))
			editorController.LoadLevel(level.index);

		if (GUILayout.Button("Save"))
			editorController.SaveLevel();

		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();

		if (GUILayout.Button("Play"))
			editorController.PlayLevel();

		if (GUILayout.Button("Upload"))
			editorController.UploadLevel();

		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		GUILayout.BeginHorizontal();
		GUILayout.Label("Score 1 star: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(level.scoreOneStar.ToString()), out level.scoreOneStar);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Score 2 star: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(level.scoreTwoStar.ToString()), out level.scoreTwoStar);
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		GUILayout.Label("Score 3 star: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(level.scoreThreeStar.ToString()), out level.scoreThreeStar);
		GUILayout.EndHorizontal();
		GUILayout.Space(10);

		GUILayout.Label("Level rule:");
		// The current rule type is passed as the shown index, so the combo box always reflects the
		// level. A new selection reaches ChangeLevelRule through the event.
		levelRuleComboBox.List((int)level.rule.RuleType, levelRuleNames);
		switch (level.rule.RuleType)
		{
			case E_LevelRuleType.Steps:
				ShowStepsRuleView(level.rule as StepsRule);
				break;
			case E_LevelRuleType.DeadLine:
				ShowDeadLineRuleView(level.rule as DeadLineRule);
				break;
		}

		GUILayout.Label("Level task:");
		levelTaskComboBox.List((int)level.task.TaskType, levelTaskNames);

		switch (level.task.TaskType)
		{
			case E_LevelTaskType.ChipsRemove:
				ShowChipsRemoveTaskView(level.task as ChipsRemoveTask);
				break;
			case E_LevelTaskType.WordsCollect:
				ShowWordsCollectTaskView(level.task as WordsCollectTask);
				break;
			case E_LevelTaskType.AnchorDown:
				ShowAnchorDownTaskView(level.task as AnchorDownTask);
				break;
			case E_LevelTaskType.WordsFind:
				ShowWordsFindTaskView(level.task as WordsFindTask);
				break;
			case E_LevelTaskType.StepsMake:
				ShowStepsMakeTaskView(level.task as StepsMakeTask);
				break;
			case E_LevelTaskType.ParasitesRemove:
				ShowParasitesRemoveTaskView(level.task as ParasitesRemoveTask);
				break;
		}

		GUILayout.Space(10);
		GUILayout.Label("Chip type:");
		chipTabBar.List(chipTypeNames, 4);

		// The chip section switches on the sample's own ChipType. Only a null sample falls through
		// to the Null description.
		if (chipBase != null)
		{
			switch (chipBase.ChipType)
			{
				case E_ChipType.Letter:
					ShowLetterChipView(chipBase as LetterChipBase);
					break;
				case E_ChipType.Bonus:
					ShowBonusChipView(chipBase as BonusChipBase);
					break;
				case E_ChipType.Block:
					ShowBlockChipView(chipBase as BlockChipBase);
					break;
				case E_ChipType.Anchor:
					ShowAnchorChipView(chipBase as AnchorChipBase);
					break;
				case E_ChipType.Fixed:
					ShowFixedChipView(chipBase as FixedChipBase);
					break;
				case E_ChipType.Parasite:
					ShowParasiteChipView(chipBase as ParasiteChipBase);
					break;
			}
		}
		else
			ShowNullChipView();

		GUILayout.EndScrollView();
		GUILayout.EndArea();
	}

	private void ShowStepsRuleView (StepsRule stepsRule)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Steps limit: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(stepsRule.stepsLimit.ToString()), out stepsRule.stepsLimit);
		GUILayout.EndHorizontal();

		// The Steps and DeadLine views both draw the same add-chips combo box, which writes
		// through ChangeAddChipsType.
		GUILayout.Label("Add chips:");
		levelAddChipsComboBox.List((int)level.rule.LevelAddChipsType, levelAddChipsNames);
	}

	private void ShowDeadLineRuleView (DeadLineRule deadLineRule)
	{
		GUILayout.Label("Add chips:");
		levelAddChipsComboBox.List((int)level.rule.LevelAddChipsType, levelAddChipsNames);
	}

	private void ShowChipsRemoveTaskView (ChipsRemoveTask chipsRemoveTask)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Chips count: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(chipsRemoveTask.chipsLimit.ToString()), out chipsRemoveTask.chipsLimit);
		GUILayout.EndHorizontal();
	}

	private void ShowWordsCollectTaskView (WordsCollectTask wordsCollectTask)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Word limit: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(wordsCollectTask.wordLimit.ToString()), out wordsCollectTask.wordLimit);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Letters count: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(wordsCollectTask.lettersCount.ToString()), out wordsCollectTask.lettersCount);
		GUILayout.EndHorizontal();
	}

	private void ShowAnchorDownTaskView (AnchorDownTask anchorDownTask)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Anchor limit: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(anchorDownTask.anchorLimit.ToString()), out anchorDownTask.anchorLimit);
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Words are lowercased on every draw, so the stored text becomes lowercase as the user types.
	/// Removing or adding a word replaces the array with a new one, because arrays cannot be
	/// resized. The loop re-reads Length on each pass.
	/// </summary>
	private void ShowWordsFindTaskView (WordsFindTask wordsFindTask)
	{
		for (int i = 0; i < wordsFindTask.words.Length; i++)
		{
			GUILayout.BeginHorizontal();

			wordsFindTask.words[i] = GUILayout.TextField(wordsFindTask.words[i].ToLower());

			if (GUILayout.Button("-", GUILayout.Width(30)))
			{
				List<string> newWordList = new List<string>(wordsFindTask.words);
				newWordList.RemoveAt(i);
				wordsFindTask.words = newWordList.ToArray();
			}
		
			GUILayout.EndHorizontal();
		}

		GUILayout.BeginHorizontal();

		if (GUILayout.Button("Add word"))
		{
			List<string> newWordList = new List<string>(wordsFindTask.words);
			newWordList.Add(string.Empty);
			wordsFindTask.words = newWordList.ToArray();
		}

		GUILayout.EndHorizontal();
	}

	private void ShowStepsMakeTaskView (StepsMakeTask stepsMakeTask)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Steps limit: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(stepsMakeTask.stepsLimit.ToString()), out stepsMakeTask.stepsLimit);
		GUILayout.EndHorizontal();
	}

	private void ShowParasitesRemoveTaskView (ParasitesRemoveTask parasitesRemoveTask)
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Parasites limit: ", GUILayout.Width(100));
		int.TryParse(GUILayout.TextField(parasitesRemoveTask.parasiteLimit.ToString()), out parasitesRemoveTask.parasiteLimit);
		GUILayout.EndHorizontal();
	}

	/// <summary>
	/// Only draws the letter selector. Changes go through ChangeLetter, which replaces the sample
	/// chip, so letterChip itself is not edited here.
	/// </summary>
	private void ShowLetterChipView (LetterChipBase letterChip)
	{
		GUILayout.Label("Letters: ");
		letterTabBar.List(letterNames, 4);
	}

	private void ShowBonusChipView (BonusChipBase bonusChip)
	{
		GUILayout.Label("Bonus: ");
		// The grid index is cast directly to E_BonusType, so bonusNames must follow that enum's
		// order.
		bonusChip.bonusType = (E_BonusType)GUILayout.SelectionGrid((int)bonusChip.bonusType, bonusNames, 3);

		switch (bonusChip.bonusType)
		{
			case E_BonusType.Bomb:
				GUILayout.Label("Bomb - взрывает рядом стоящие фишки");
				break;
			case E_BonusType.Row:
				GUILayout.Label("Row - взрывает ряд фишек");
				break;
			case E_BonusType.Firework:
				GUILayout.Label("Firework - рандомно взрывает фишки");
				break;
		}
	}

	private void ShowBlockChipView (BlockChipBase blockChip)
	{
		GUILayout.Label("Block - убирается только взрывом");
	}

	private void ShowAnchorChipView (AnchorChipBase anchorChip)
	{
		GUILayout.Label("Anchor - ее необходимо спустить за нижний предел");
	}

	private void ShowFixedChipView (FixedChipBase fixedChip)
	{
		GUILayout.Label("Fixed - его нельзя убрать. Всегда остается на своем месте");
	}

	private void ShowParasiteChipView (ParasiteChipBase parasiteChip)
	{
		GUILayout.Label("Parasite - заражает буквы и бонусы");
	}

	private void ShowNullChipView ()
	{
		GUILayout.Label("Null - в этом месте не будет фишки");
	}
}
