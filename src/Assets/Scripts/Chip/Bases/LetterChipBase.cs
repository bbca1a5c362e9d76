/// <summary>
/// Letter chip data: a letter index plus limit, freeze and locked degrees. The constants bound
/// their valid ranges, and 0 means the degree is unset.
/// </summary>
[System.Serializable]
public class LetterChipBase : ChipBase 
{
	public const int LETTER_LIMIT_MIN = 4;
	public const int LETTER_LIMIT_MAX = 6;

	public const int FREEZ_DEGREE_MIN = 1;
	public const int FREEZ_DEGREE_MAX = 4;

	public const int LOCKED_DEGREE_MIN = 1;
	public const int LOCKED_DEGREE_MAX = 4;


	public int letterLimit;
	public int freezeDegree;
	public int lockedDegree;

	/// <summary>
	/// -1 means no letter; LetterChipObject stores -1 for any id out of range.
	/// </summary>
	public int letterId = -1;

	public LetterChipBase() {
		this.ChipType = E_ChipType.Letter;
	}
}
