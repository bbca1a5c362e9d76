/// <summary>
/// Counts collected words toward wordLimit and describes how many remain.
/// </summary>
[System.Serializable]
public class WordsCollectTask : LevelTask
{
	public int wordCollected;
	public int wordLimit;
	/// <summary>
	/// Does not affect progress; it only fills in the minimum word length in the description.
	/// </summary>
	public int lettersCount;
	
	public WordsCollectTask()
	{
		TaskType = E_LevelTaskType.WordsCollect;
	}
	
	public override bool IsComplete()
	{
		if (wordCollected >= wordLimit)
			return true;
		
		return false;
	}
	
	public override void Reset()
	{
		wordCollected = 0;
	}
	
	public override string GetDescription()
	{
		// At least 1 where used; e.g. limit 6 with 1 collected gives 5, the third noun form, with
		// lettersCount as the second placeholder.
		int value = wordLimit - wordCollected;
		
		if (IsComplete())
			return "Задание выполнено!";
		
		if (value == 1)
			return string.Format("Собери <color=#E05364>{0}</color> слово из\n{1} букв и более", value, lettersCount);
		
		else if (value < 5)
			return string.Format("Собери <color=#E05364>{0}</color> слова из\n{1} букв и более", value, lettersCount);
		
		else
			return string.Format("Собери <color=#E05364>{0}</color> слов из\n{1} букв и более", value, lettersCount);
	}
}
