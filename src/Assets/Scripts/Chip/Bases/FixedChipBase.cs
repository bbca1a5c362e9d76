/// <summary>
/// Fixed chip data; construction sets ChipType to Fixed and nothing else.
/// </summary>
[System.Serializable]
public class FixedChipBase : ChipBase 
{
	public FixedChipBase() {
		this.ChipType = E_ChipType.Fixed;
	}
}
