/// <summary>
/// Explicit values fix each member's number, 0 through 2.
/// </summary>
public enum ValidationAction
{
    First = 0,
    Second = 1,
    Third = 2,

    // The names the certificate check uses: refused, accepted and stored, accepted for this session.
    Denied = First,
    Accepted = Second,
    SetForTheSession = Third
}
