/// <summary>
/// Boost kinds; Count comes last, so it equals their number.
/// </summary>
public enum E_BoostType {
    Swap,
    Break,
    Remove,
    Find,
    Count
}
