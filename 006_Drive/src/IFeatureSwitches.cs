public interface IFeatureSwitches
{
    /// <summary>
    /// All switches are read-only.
    /// </summary>
    bool IsOnline { get; }
    bool IsReadOnly { get; }
    bool IsEncrypted { get; }
    bool IsCompressed { get; }
}
