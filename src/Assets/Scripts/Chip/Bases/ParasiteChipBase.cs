/// <summary>
/// Parasite chip data; its constructor only sets ChipType to Parasite.
/// </summary>
[System.Serializable]
public class ParasiteChipBase : ChipBase 
{
	public ParasiteChipBase() {
		this.ChipType = E_ChipType.Parasite;
	}
}
