/*
 * Controls the level editor scene. Awake loads one chip prefab per chip type and refreshes the
 * sorted list of local level files. It then resumes the level handed over through the static
 * playLevel, or starts a new one. A left click on a grid cell goes through PaintChip, which edits
 * level.chips from the current sample chip, and then ShowChips rebuilds every chip object from the
 * level. Levels are stored as "<index>.bytes" files under Resources/Levels and can be uploaded to
 * or downloaded from a web API whose JSON replies carry a code and a data table.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class EditorController : MonoBehaviour
{
	[SerializeField]
	private Grid grid;
	[SerializeField]
	private GameObject chipContainer;

	/// <summary>
	/// Static and kept sorted ascending, so CreateLevel can take the last entry as the largest
	/// index; it is refreshed in Awake and after every save.
	/// </summary>
	public static List<int> localLevelIndexs = new List<int>();
	public static List<int> remoteLevelIndexs = new List<int>();

	/// <summary>
	/// Static, so it survives the scene change done by PlayLevel; Awake takes it and clears it, so
	/// only the next editor load resumes that level.
	/// </summary>
	private static Level playLevel;

	private Level level;
	private ChipBase sampleChip;

	private GameObject[] chipPrefabs;

	private void Awake ()
	{
		// Prefabs are loaded by enum name and stored at the enum's integer value, which is the
		// index ShowChips uses to pick one by ChipType.
		chipPrefabs = new GameObject[(int)E_ChipType.Count];
		for (int i = 0; i < chipPrefabs.Length; i++)
			chipPrefabs[i] = Resources.Load<GameObject>("Chips/" + (E_ChipType)i);

		localLevelIndexs = GetLocalLevelIndexs();

		if (playLevel != null)
			level = playLevel;
		else
			level = CreateLevel();

		playLevel = null;
	}

	private void Start ()
	{
		ShowChips();
	}

	private void Update ()
	{
		if (Input.GetKeyDown(KeyCode.Mouse0))
		{
			RaycastHit2D hit2d = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit2d.collider != null && hit2d.collider.tag == Cell.TAG)
			{
				Pos2 pos = hit2d.collider.gameObject.GetComponent<Cell>().Pos;
				// Only rows below Grid.ROW_COUNT are painted, the same rows ShowChips draws.
				if (pos.y < Grid.ROW_COUNT)
					PaintChip(pos.x, pos.y);
			}
		}
	}

	public Level GetLevel ()
	{
		return level;
	}

	public void NewLevel ()
	{
		level = CreateLevel();
		ShowChips();
	}

	public void LoadLevel (int index)
	{
		// If LevelManager returns no level for the index, the editor keeps the current level
		// unchanged.
		Level loadLevel = LevelManager.GetLevel(index);
		if (loadLevel == null)
			return;

		level = loadLevel;
		ShowChips();
	}

	public void SaveLevel ()
	{
		string path = GetLevelPath(level.index);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		FileManager.Serialize(level, path);

		localLevelIndexs = GetLocalLevelIndexs();
	}

	public void PlayLevel ()
	{
		// Saves first so the file on disk matches what is about to be played.
		SaveLevel();

		LevelManager.CurrLevelIndex = level.index;
		playLevel = level;
		SceneManager.LoadScene(Config.SCENE_TEST_PATH);
	}

	public void UploadLevel ()
	{
		SaveLevel();

		WWWForm form = new WWWForm();
		form.AddField("id", level.index.ToString());
		// The saved file is read back and sent as base64 text in the "level" form field, next to
		// its index as "id".
		form.AddField("level", Convert.ToBase64String(File.ReadAllBytes(GetLevelPath(level.index))));

		SendRequest(UnityWebRequest.Post(Config.API_URI + "levels.set", form));
	}

	public List<int> GetLocalLevelIndexs ()
	{
		List<int> indexs = new List<int>();
		string directory = Path.Combine(Application.dataPath, "Resources/Levels");

		if (Directory.Exists(directory))
			foreach (string file in Directory.GetFiles(directory, "*.bytes"))
				indexs.Add(int.Parse(Path.GetFileNameWithoutExtension(file)));

		indexs.Sort();
		return indexs;
	}

	public List<int> GetRemoteLevelIndexs ()
	{
		List<int> indexs = new List<int>();
		Hashtable data = SendRequest(UnityWebRequest.Get(Config.API_URI + "levels.list"));

		if (data != null)
			foreach (object index in (ArrayList)data["levels"])
				indexs.Add((int)index);

		return indexs;
	}

	public bool DownloadLevels (int[] indexes)
	{
		for (int i = 0; i < indexes.Length; i++)
		{
			// Stops at the first failed request and returns false, leaving files already written
			// in place; the file name comes from the reply's id, not from the requested index.
			Hashtable data = SendRequest(UnityWebRequest.Get(Config.API_URI + "levels.get&id=" + indexes[i]));
			if (data == null)
				return false;

			string path = GetLevelPath((int)data["id"]);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, Convert.FromBase64String((string)data["level"]));
		}

		return true;
	}

	public ChipBase NewSampleChip (E_ChipType type)
	{
		sampleChip = NewChip(type);
		return sampleChip;
	}

	private Level CreateLevel ()
	{
		Level newLevel = new Level();
		// Takes the largest local index plus one, so gaps are not reused: local [1, 2, 5] gives 6,
		// and an empty list gives 1.
		newLevel.index = localLevelIndexs.Count > 0 ? localLevelIndexs[localLevelIndexs.Count - 1] + 1 : 1;
		newLevel.rule = new StepsRule();
		newLevel.task = new ChipsRemoveTask();
		return newLevel;
	}

	private string GetLevelPath (int index)
	{
		return Path.Combine(Application.dataPath, "Resources/Levels", index + ".bytes");
	}

	private Hashtable SendRequest (UnityWebRequest request)
	{
		// Blocks the caller by spinning until the request finishes. The result is null on a
		// network error, on a reply that isn't a JSON object, or when "code" is nonzero; otherwise
		// it is the "data" entry as a Hashtable.
		request.Send();
		while (!request.isDone) {}

		if (request.isError)
			return null;

		Hashtable response = JSON.JsonDecode(request.downloadHandler.text) as Hashtable;
		if (response == null || (int)response["code"] != 0)
			return null;

		return response["data"] as Hashtable;
	}

	private ChipBase NewChip (E_ChipType type)
	{
		switch (type)
		{
			case E_ChipType.Letter:
				return new LetterChipBase();
			case E_ChipType.Bonus:
				return new BonusChipBase();
			case E_ChipType.Block:
				return new BlockChipBase();
			case E_ChipType.Anchor:
				return new AnchorChipBase();
			case E_ChipType.Fixed:
				return new FixedChipBase();
			case E_ChipType.Parasite:
				return new ParasiteChipBase();
		}

		// A type with no case here, such as Count, gives null.
		return null;
	}

	private void PaintChip (int col, int row)
	{
		// The sample chip selects the tool. A non-letter sample places a fresh chip of its type,
		// copying bonusType, and no sample clears the cell. For a letter sample, the value 999 is
		// checked in order: letterId, letterLimit, freezeDegree, then lockedDegree. letterId 999
		// blanks an existing letter to -1 or places an empty letter, and the other three cycle
		// that degree on an existing letter only. Any other letter sample sets letterId, creating
		// the letter chip if the cell has none.
		LetterChipBase sampleLetterChip = sampleChip as LetterChipBase;
		LetterChipBase letterChip = level.chips[col, row] as LetterChipBase;

		if (sampleLetterChip == null)
		{
			// A new chip is made instead of storing the sample, so cells never share one object
			// with each other or with the sample.
			ChipBase chip = sampleChip != null ? NewChip(sampleChip.ChipType) : null;
			if (chip is BonusChipBase)
				(chip as BonusChipBase).bonusType = (sampleChip as BonusChipBase).bonusType;

			level.chips[col, row] = chip;
		}
		else if (sampleLetterChip.letterId == 999)
		{
			if (letterChip != null)
				letterChip.letterId = -1;
			else
				level.chips[col, row] = new LetterChipBase();
		}
		else if (sampleLetterChip.letterLimit == 999)
		{
			if (letterChip != null)
				letterChip.letterLimit = NextDegree(letterChip.letterLimit, LetterChipBase.LETTER_LIMIT_MIN, LetterChipBase.LETTER_LIMIT_MAX);
		}
		else if (sampleLetterChip.freezeDegree == 999)
		{
			if (letterChip != null)
				letterChip.freezeDegree = NextDegree(letterChip.freezeDegree, LetterChipBase.FREEZ_DEGREE_MIN, LetterChipBase.FREEZ_DEGREE_MAX);
		}
		else if (sampleLetterChip.lockedDegree == 999)
		{
			if (letterChip != null)
				letterChip.lockedDegree = NextDegree(letterChip.lockedDegree, LetterChipBase.LOCKED_DEGREE_MIN, LetterChipBase.LOCKED_DEGREE_MAX);
		}
		else
		{
			if (letterChip == null)
			{
				letterChip = new LetterChipBase();
				level.chips[col, row] = letterChip;
			}

			letterChip.letterId = sampleLetterChip.letterId;
		}

		ShowChips();
	}

	private int NextDegree (int degree, int min, int max)
	{
		// Cycles a degree from min to max and then to 0: with min 1 and max 3, the clicks give
		// 0→1→2→3→0.
		if (degree < min)
			return min;

		if (degree < max)
			return degree + 1;

		return 0;
	}

	private void ShowChips ()
	{
		// Clears all chip objects and respawns them from level.chips, so the view always matches
		// the data after any edit.
		grid.DestroyChipObjects();

		for (int col = 0; col < Grid.COL_COUNT; col++)
		{
			for (int row = 0; row < Grid.ROW_COUNT; row++)
			{
				ChipBase chipBase = level.chips[col, row];
				if (chipBase == null)
					continue;

				// Initialize runs before the type-specific values are set, because subclass
				// Initialize gives the object a fresh chip base that would otherwise overwrite
				// them.
				ChipObject chipObject = TrashMan.spawn(chipPrefabs[(int)chipBase.ChipType]).GetComponent<ChipObject>();
				chipObject.Initialize();
				chipObject.transform.parent = chipContainer.transform;
				chipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);
				grid.SetChipObject(chipObject, col, row);

				switch (chipBase.ChipType)
				{
					case E_ChipType.Letter:
						LetterChipBase letterChipBase = chipBase as LetterChipBase;
						LetterChipObject letterChipObject = chipObject as LetterChipObject;
						letterChipObject.LetterLimit = letterChipBase.letterLimit;
						letterChipObject.FreezeDegree = letterChipBase.freezeDegree;
						letterChipObject.LockedDegree = letterChipBase.lockedDegree;
						letterChipObject.LetterId = letterChipBase.letterId;
						break;
					case E_ChipType.Bonus:
						(chipObject as BonusChipObject).BonusType = (chipBase as BonusChipBase).bonusType;
						break;
				}
			}
		}
	}
}
