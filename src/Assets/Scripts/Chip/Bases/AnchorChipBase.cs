/// <summary>
/// Anchor chip data; construction only sets ChipType to Anchor.
/// </summary>
[System.Serializable]
public class AnchorChipBase : ChipBase 
{
	public AnchorChipBase() {
		this.ChipType = E_ChipType.Anchor;
	}
}
