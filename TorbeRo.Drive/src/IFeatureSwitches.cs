/// <summary>
/// Four yes-or-no queries: online, read-only, encrypted and compressed.
/// </summary>
public interface IFeatureSwitches
{
    bool IsOnline();
    bool IsReadOnly();
    bool IsEncrypted();
    bool IsCompressed();
}
