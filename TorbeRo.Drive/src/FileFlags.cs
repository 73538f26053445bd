/// <summary>
/// Holds four boolean flags behind one static shared instance from GetInstance. Each getter pairs
/// with a setter of a different name: SetEnabled sets IsOnline, SetPinned sets IsReadOnly, SetValid
/// sets IsEncrypted and SetStale sets IsCompressed.
/// </summary>
class FileFlags : IFeatureSwitches
{
    private static readonly FileFlags instance = new FileFlags();
    private bool online;
    private bool readOnly;
    private bool encrypted;
    private bool compressed;
    public bool IsOnline()
    {
        return online;
    }
    public void SetEnabled(bool value)
    {
        online = value;
    }
    public bool IsReadOnly()
    {
        return readOnly;
    }
    public void SetPinned(bool value)
    {
        readOnly = value;
    }
    public bool IsEncrypted()
    {
        return encrypted;
    }
    public void SetValid(bool value)
    {
        encrypted = value;
    }
    public bool IsCompressed()
    {
        return compressed;
    }
    public void SetStale(bool value)
    {
        compressed = value;
    }
    public static FileFlags GetInstance()
    {
        return instance;
    }
}
