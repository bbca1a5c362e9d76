/// <summary>
/// Holds a level's rule, task, chip grid and star score thresholds as serialized data, while Stars,
/// BestScore and IsSync read and write the player's saved progress through LevelManager under the
/// level's index.
/// </summary>
[System.Serializable]
public class Level
{
	public int index;
	public LevelRule rule;
	public LevelTask task;
	public ChipBase[,] chips = new ChipBase[Grid.COL_COUNT, Grid.ROW_COUNT];

	public int scoreOneStar;
	public int scoreTwoStar;
	public int scoreThreeStar;

	public int Stars
	{
		get { return LevelManager.GetLevelStars(index); }
		set { LevelManager.SetLevelStars(index, value); }
	}

	public int BestScore
	{
		get { return LevelManager.GetLevelBestScore(index); }
		set { LevelManager.SetLevelBestScore(index, value); }
	}

	public bool IsSync
	{
		get { return LevelManager.GetLevelIsSync(index); }
		set { LevelManager.SetLevelIsSync(index, value); }
	}
}
