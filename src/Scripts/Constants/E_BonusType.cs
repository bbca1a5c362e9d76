/// <summary>
/// Bonus kinds; Count comes last, so it equals their number.
/// </summary>
public enum E_BonusType {
    Bomb,
    Row,
    Firework,
    Count
}
