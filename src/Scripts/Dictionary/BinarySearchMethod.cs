using System;

public class BinarySearchMethod : SearchMethod
{
	private string[] words;

	// words sorted by StringComparer.Ordinal
	public void Init(string[] words)
	{
		this.words = words;
	}

	// the index of the word, or the complement of the index where it would go
	public int Search(string word)
	{
		return Array.BinarySearch(words, word, StringComparer.Ordinal);
	}
}
