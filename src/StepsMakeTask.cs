/// <summary>
/// Counts moves made toward stepsLimit and describes how many are still needed, with a reminder not
/// to let the pile reach the top; the task completes once the limit is reached.
/// </summary>
[System.Serializable]
public class StepsMakeTask : LevelTask
{
	public int steps;
	public int stepsLimit;
	
	public StepsMakeTask()
	{
		TaskType = E_LevelTaskType.StepsMake;
	}
	
	public override bool IsComplete()
	{
		if (steps >= stepsLimit)
			return true;
		
		return false;
	}
	
	public override void Reset()
	{
		steps = 0;
	}
	
	public override string GetDescription()
	{
		// At least 1 where used; e.g. limit 10 with 6 made gives 4, which takes the middle noun
		// form.
		int value = stepsLimit - steps;
		
		if (IsComplete())
			return "Задание выполнено!";
		
		if (value == 1)
			return string.Format("Сделай <color=#E05364>{0}</color> ход, не допусти\nзавала до верхней грани", value);
		
		else if (value < 5)
			return string.Format("Сделай <color=#E05364>{0}</color> хода, не допусти\nзавала до верхней грани", value);
		
		else
			return string.Format("Сделай <color=#E05364>{0}</color> ходов, не допусти\nзавала до верхней грани", value);
	}
}
