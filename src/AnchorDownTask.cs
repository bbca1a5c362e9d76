/// <summary>
/// Counts anchors toward anchorLimit and builds a rich-text line saying how many remain, or a done
/// message once the count reaches the limit.
/// </summary>
[System.Serializable]
public class AnchorDownTask : LevelTask
{
	public int anchorCollected;
	public int anchorLimit;
	
	public AnchorDownTask()
	{
		TaskType = E_LevelTaskType.AnchorDown;
	}
	
	public override bool IsComplete()
	{
		if (anchorCollected >= anchorLimit)
			return true;
		
		return false;
	}
	
	public override void Reset()
	{
		anchorCollected = 0;
	}
	
	public override string GetDescription()
	{
		// Only used after the completion check, so it is at least 1; e.g. limit 7 with 4 collected
		// gives 3, which takes the middle noun form.
		int value = anchorLimit - anchorCollected;
		
		if (IsComplete())
			return "Задание выполнено!";
		
		if (value == 1)
			return string.Format("Спусти <color=#E05364>{0}</color> ключ", value);
		
		else if (value < 5)
			return string.Format("Спусти <color=#E05364>{0}</color> ключа", value);
		
		else
			return string.Format("Спусти <color=#E05364>{0}</color> ключей", value);
	}
}
