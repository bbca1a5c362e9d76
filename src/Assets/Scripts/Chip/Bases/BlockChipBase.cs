/// <summary>
/// Block chip data; the constructor only sets ChipType to Block.
/// </summary>
[System.Serializable]
public class BlockChipBase : ChipBase 
{
	public BlockChipBase() {
		this.ChipType = E_ChipType.Block;
	}
}
