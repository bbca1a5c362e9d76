/*
 * Level task that is complete once every entry in words has been marked found in the parallel
 * isWordFinds array. Both IsComplete and GetDescription resize that array to match words first.
 */
using System.Collections.Generic;

[System.Serializable]
public class WordsFindTask : LevelTask
{
	public bool[] isWordFinds;
	public string[] words = new string[] { string.Empty };
	
	public WordsFindTask()
	{
		TaskType = E_LevelTaskType.WordsFind;
	}
	
	public override bool IsComplete()
	{
		// If the flags are missing or out of step with words, a fresh all-false array replaces
		// them, and any earlier found marks are lost.
		if (isWordFinds == null || isWordFinds.Length != words.Length)
			Reset();
		
		// An empty words array counts as complete.
		bool isAllFound = true;
		
		for (int i = 0; i < words.Length; i++)
		{
			if (!isWordFinds[i])
				isAllFound = false;
		}
		
		return isAllFound;
	}
	
	public override void Reset()
	{
		isWordFinds = new bool[words.Length];
	}
	
	public override string GetDescription()
	{
		// The call to IsComplete also makes sure isWordFinds has the right length before the loop
		// below indexes it.
		if (IsComplete())
		return "Задание выполнено!";
		
		string value = string.Empty;
		List<string> list = new List<string>();
		
		for (int i = 0; i < words.Length; i++)
		{
			if (!isWordFinds[i])
				list.Add(string.Format("<color=#E05364>{0}</color>", words[i]));
		}
		
		// The heading is singular when exactly one word is left, and plural otherwise.
		if (list.Count == 1)
			value = "Найди слово\n";

		else
			value = "Найди слова\n";
		
		return value + string.Join(", ", list.ToArray()); 
	}
}
