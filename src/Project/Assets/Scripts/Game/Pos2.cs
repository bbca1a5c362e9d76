/// <summary>
/// An integer grid position compared by both coordinates; Equals and the hash agree, and (1, 2)
/// hashes to 33.
/// </summary>
public struct Pos2
{
	public int x;
	public int y;

	public Pos2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public static bool operator ==(Pos2 a, Pos2 b)
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=(Pos2 a, Pos2 b)
	{
		return !(a == b);
	}

	public override bool Equals(object obj)
	{
		return obj is Pos2 && this == (Pos2)obj;
	}

	public override int GetHashCode()
	{
		return x * 31 + y;
	}
}
