/// <summary>
/// Level rule carrying a move limit, tagged with the Steps type.
/// </summary>
[System.Serializable]
public class StepsRule : LevelRule
{
	public int stepsLimit;
	
	public StepsRule()
	{
		RuleType = E_LevelRuleType.Steps;
	}
}
