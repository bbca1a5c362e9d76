/// <summary>
/// Ways chips get added to a level, None included.
/// </summary>
public enum E_LevelAddChipsType {
    None,
    Regular,
    RowStep
}
