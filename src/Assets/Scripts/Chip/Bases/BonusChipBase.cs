/// <summary>
/// Bonus chip data: ChipType Bonus, plus the bonusType it carries.
/// </summary>
[System.Serializable]
public class BonusChipBase : ChipBase 
{
	public E_BonusType bonusType;

	public BonusChipBase() {
		this.ChipType = E_ChipType.Bonus;
	}
}
