using System;
using UnityEngine;

public class Wordbook
{
	public const int WORD_LETTER_MIN = 3;

	private static Wordbook instance;

	public static Wordbook Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Wordbook();
			}

			return instance;
		}
	}

	public readonly string[] letters = new string[]
	{
		"а", "б", "в", "г", "д", "е", "ж", "з", "и", "й", "к", "л", "м", "н", "о", "п",
		"р", "с", "т", "у", "ф", "х", "ц", "ч", "ш", "щ", "ъ", "ы", "ь", "э", "ю", "я"
	};

	private string[] words;
	private SearchMethod searchMethod;
	private int[] letterWeights;
	private int letterWeightSum;

	private Wordbook()
	{
		TextAsset textAsset = Resources.Load<TextAsset>("Dictionary/words");
		words = textAsset.text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
		Array.Sort(words, StringComparer.Ordinal);

		searchMethod = new BinarySearchMethod();
		searchMethod.Init(words);

		letterWeights = new int[letters.Length];
		for (int i = 0; i < words.Length; i++)
		{
			for (int j = 0; j < words[i].Length; j++)
			{
				letterWeights[words[i][j] - 'а']++;
			}
		}
		for (int i = 0; i < letterWeights.Length; i++)
		{
			letterWeightSum += letterWeights[i];
		}
	}

	public bool Contains(string word)
	{
		return searchMethod.Search(word) >= 0;
	}

	public bool HasWord(string word)
	{
		return Contains(word);
	}

	// some word starts with the prefix
	public bool HasWords(string prefix)
	{
		int index = searchMethod.Search(prefix);
		if (index >= 0)
		{
			return true;
		}

		index = ~index;
		return index < words.Length && words[index].StartsWith(prefix, StringComparison.Ordinal);
	}

	// a random letter as often as it is met in the dictionary
	public int GetLetterId()
	{
		int value = UnityEngine.Random.Range(0, letterWeightSum);
		for (int i = 0; i < letterWeights.Length; i++)
		{
			value -= letterWeights[i];
			if (value < 0)
			{
				return i;
			}
		}

		return letterWeights.Length - 1;
	}
}
