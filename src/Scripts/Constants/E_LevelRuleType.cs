/// <summary>
/// Two level rule kinds: Steps or DeadLine.
/// </summary>
public enum E_LevelRuleType {
    Steps,
    DeadLine
}
