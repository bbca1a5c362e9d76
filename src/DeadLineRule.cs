/// <summary>
/// Level rule with no settings beyond its DeadLine type.
/// </summary>
[System.Serializable]
public class DeadLineRule : LevelRule
{
	public DeadLineRule()
	{
		RuleType = E_LevelRuleType.DeadLine;
	}
}
