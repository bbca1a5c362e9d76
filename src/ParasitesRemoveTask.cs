/// <summary>
/// Counts infected chips down from parasiteLimit: Reset refills the count, the task completes at
/// zero or below, and the description names how many remain.
/// </summary>
[System.Serializable]
public class ParasitesRemoveTask : LevelTask
{
	public int parasiteCount;
	public int parasiteLimit;
	
	public ParasitesRemoveTask()
	{
		TaskType = E_LevelTaskType.ParasitesRemove;
	}
	
	public override bool IsComplete()
	{
		if (parasiteCount <= 0)
			return true;
		
		return false;
	}
	
	public override void Reset()
	{
		parasiteCount = parasiteLimit;
	}
	
	public override string GetDescription()
	{
		if (IsComplete())
			return "Задание выполнено!";
		
		// Only positive counts reach here; 1 takes the singular noun, 2 to 4 the second form, and
		// 5 and up the third.
		if (parasiteCount == 1)
			return string.Format("Очисти <color=#E05364>{0}</color> зараженную фишку", parasiteCount);
		
		else if (parasiteCount < 5)
			return string.Format("Очисти <color=#E05364>{0}</color> зараженные фишки", parasiteCount);
		
		else
			return string.Format("Очисти <color=#E05364>{0}</color> зараженных фишек", parasiteCount);
	}
}
