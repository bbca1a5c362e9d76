/// <summary>
/// Holds one friend's id, name, photo URL, current level and score.
/// </summary>
public class Friend
{
	public int id;
	public string name;
	public string photoUrl;
	public int currLevelId;
	public int score;
}
