/// <summary>
/// Six states a chip can be in, Normal through Bounce.
/// </summary>
public enum E_ChipStatus {
    Normal,
    Select,
    Target,
    Removed,
    Move,
    Bounce
}
