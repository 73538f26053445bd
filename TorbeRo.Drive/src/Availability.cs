/// <summary>
/// Two-state switch whose default, zero, is Disabled.
/// </summary>
public enum Availability
{
    Disabled = 0,
    Enabled = 1
}
