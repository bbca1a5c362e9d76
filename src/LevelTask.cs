/// <summary>
/// Base for level goals; each subclass constructor sets TaskType.
/// </summary>
[System.Serializable]
public abstract class LevelTask
{
	public abstract bool IsComplete();
	public abstract void Reset();
	public abstract string GetDescription();
	
	public E_LevelTaskType TaskType
	{
		get;
		protected set;
	}
}
