/// <summary>
/// Two-state switch that turns compression off (0) or on (1).
/// </summary>
public enum CompressionMode
{
    Off = 0,
    On = 1
}
