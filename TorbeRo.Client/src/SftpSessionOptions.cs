/// <summary>
/// Adds nothing to ItemCache; only a parameterless constructor is declared.
/// </summary>
public class SftpSessionOptions : ItemCache
{
    public SftpSessionOptions()
    {
    }
}
