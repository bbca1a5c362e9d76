/// <summary>
/// Base for level rules; only subclasses set RuleType, and anyone sets LevelAddChipsType.
/// </summary>
[System.Serializable]
public abstract class LevelRule
{
	public E_LevelRuleType RuleType
	{
		get;
		protected set;
	}

	public E_LevelAddChipsType LevelAddChipsType
	{
		get;
		set;
	}
}
