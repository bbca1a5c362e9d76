/// <summary>
/// Plain data record for a purchasable item: identifier, display texts, price and flags.
/// </summary>
public class Tovar
{
	public bool isActive;
	public string productId;
	public string name;
	public string description;
	public bool isMoney;
	public int cost;
}
