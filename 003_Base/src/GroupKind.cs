/// <summary>
/// Explicit values keep each member's number fixed even if members are reordered.
/// </summary>
public enum GroupKind
{
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3
}
