/// <summary>
/// Counts chips removed toward chipsLimit and builds a rich-text line saying how many remain, or a
/// done message once the limit is reached.
/// </summary>
[System.Serializable]
public class ChipsRemoveTask : LevelTask
{
	public int chipsCollected;
	public int chipsLimit;
	
	public ChipsRemoveTask()
	{
		TaskType = E_LevelTaskType.ChipsRemove;
	}
	
	public override bool IsComplete()
	{
		if (chipsCollected >= chipsLimit)
			return true;
		
		return false;
	}
	
	public override void Reset()
	{
		chipsCollected = 0;
	}
	
	public override string GetDescription()
	{
		// At least 1 where used; 1 takes the singular noun, 2 to 4 the second form, and 5 and up
		// the third, e.g. limit 9 with 2 removed gives 7.
		int value = chipsLimit - chipsCollected;
		
		if (IsComplete())
			return "Задание выполнено!";
		
		if (value == 1)
			return string.Format("Убери <color=#E05364>{0}</color> фишку\nс поля", value);
		
		else if (value < 5)
			return string.Format("Убери <color=#E05364>{0}</color> фишки\nс поля", value);
		
		else
			return string.Format("Убери <color=#E05364>{0}</color> фишек\nс поля", value);
	}
}
