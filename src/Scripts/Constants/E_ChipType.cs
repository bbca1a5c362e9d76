/// <summary>
/// Chip kinds; Count comes last, so it equals their number.
/// </summary>
public enum E_ChipType {
    Letter,
    Bonus,
    Block,
    Anchor,
    Fixed,
    Parasite,
    Count
}
