/// <summary>
/// Root of chip data; ChipType can only be set by subclasses, which assign it in their
/// constructors.
/// </summary>
[System.Serializable]
public class ChipBase 
{
	public ChipBase() {}

	public E_ChipType ChipType { get; protected set; }
}
