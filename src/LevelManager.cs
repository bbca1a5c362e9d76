/*
 * Stores level progress in PlayerPrefs under keys like level_5_stars, loads level data from
 * Resources and tracks the current level. With no saved key only level 1 counts as open, and
 * CurrLevelIndex falls back to the last open level while it is unset or below 1.
 */
using UnityEngine;

public static class LevelManager
{
	public const int LEVEL_COUNT = 84;
	public const int PACK_LEVEL_COUNT = 28;

	private static int currLevelIndex;

	public static int CurrLevelIndex
	{
		get
		{
			if (currLevelIndex < 1)
			{
				return GetLastOpenLevelIndex();
			}

			return currLevelIndex;
		}
		set
		{
			currLevelIndex = value;
		}
	}

	public static Level GetLevel(int index)
	{
		// The asset is Levels/<index> under Resources; a missing one gives null.
		TextAsset textAsset = Resources.Load<TextAsset>("Levels/" + index);
		if (textAsset == null)
		{
			return null;
		}

		return FileManager.Deserialize<Level>(textAsset.bytes);
	}

	public static bool GetLevelIsOpen(int index)
	{
		return PlayerPrefs.GetInt(GetKey(index, "open"), index == 1 ? 1 : 0) == 1;
	}

	public static void SetLevelIsOpen(int index, bool value)
	{
		PlayerPrefs.SetInt(GetKey(index, "open"), value ? 1 : 0);
	}

	public static int GetLevelStars(int index)
	{
		return PlayerPrefs.GetInt(GetKey(index, "stars"), 0);
	}

	public static void SetLevelStars(int index, int value)
	{
		PlayerPrefs.SetInt(GetKey(index, "stars"), value);
	}

	public static int GetLevelBestScore(int index)
	{
		return PlayerPrefs.GetInt(GetKey(index, "score"), 0);
	}

	public static void SetLevelBestScore(int index, int value)
	{
		PlayerPrefs.SetInt(GetKey(index, "score"), value);
	}

	public static bool GetLevelIsSync(int index)
	{
		return PlayerPrefs.GetInt(GetKey(index, "sync"), 0) == 1;
	}

	public static void SetLevelIsSync(int index, bool value)
	{
		PlayerPrefs.SetInt(GetKey(index, "sync"), value ? 1 : 0);
	}

	public static int GetLastOpenLevelIndex()
	{
		int index = 1;
		// Stops at the first level that is not open: with levels 1, 2 and 4 open it returns 2, and
		// it never exceeds LEVEL_COUNT.
		while (index < LEVEL_COUNT && GetLevelIsOpen(index + 1))
		{
			index++;
		}

		return index;
	}

	public static int GetPackIndex(int levelIndex)
	{
		// Each pack holds 28 levels: levels 1 to 28 give pack 1, and level 29 gives pack 2.
		return (levelIndex - 1) / PACK_LEVEL_COUNT + 1;
	}

	public static void Wipe()
	{
		currLevelIndex = 0;

		for (int index = 1; index <= LEVEL_COUNT + 1; index++)
		{
			PlayerPrefs.DeleteKey(GetKey(index, "open"));
			PlayerPrefs.DeleteKey(GetKey(index, "stars"));
			PlayerPrefs.DeleteKey(GetKey(index, "score"));
			PlayerPrefs.DeleteKey(GetKey(index, "sync"));
		}
	}

	private static string GetKey(int index, string name)
	{
		return "level_" + index + "_" + name;
	}
}
