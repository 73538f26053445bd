/// <summary>
/// Explicit values keep each member's number fixed even if members are reordered.
/// </summary>
public enum GroupKind
{
    First = 0,
    Second = 1,
    Third = 2,
    Fourth = 3,

    // The names the ACL principal parser uses: an unknown group, a group given by id, by e-mail
    // address or by domain.
    NotSet = First,
    GroupById = Second,
    GroupByEmail = Third,
    GroupByDomain = Fourth
}
