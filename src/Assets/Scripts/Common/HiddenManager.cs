/*
 * A lazily created singleton holding a fixed list of hidden words. IsContains checks for an exact
 * match in that list. A word's found status is stored in PlayerPrefs as 1 or 0 under "hidden_"
 * plus the word, while foundWords lives only in memory.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiddenManager
{
	private static HiddenManager instance;

	public static HiddenManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HiddenManager();
			}

			return instance;
		}
	}

	public readonly string[] words = new string[] { "лодка", "якорь", "компас", "сундук", "остров", "маяк" };

	public List<string> foundWords = new List<string>();

	public bool IsContains(string word)
	{
		return System.Array.IndexOf(words, word) >= 0;
	}

	public bool GetStatus(string word)
	{
		return PlayerPrefs.GetInt("hidden_" + word, 0) == 1;
	}

	public void SetStatus(string word, bool value)
	{
		PlayerPrefs.SetInt("hidden_" + word, value ? 1 : 0);
	}
}
