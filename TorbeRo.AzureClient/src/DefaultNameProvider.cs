/// <summary>
/// Single shared NameMatcher, built once in the static constructor and reached only through
/// Instance, since the constructor is private. Each override returns a fixed constant from
/// StorageConstants.ResponseHeaderNames, so the answers never vary between calls and hold no state.
/// </summary>
class DefaultNameProvider : NameMatcher
{
    private static NameMatcher _instance;

    public static NameMatcher Instance
    {
        get { return _instance; }
    }

    private DefaultNameProvider()
    {
    }

    static DefaultNameProvider()
    {
        _instance = new DefaultNameProvider();
    }

    #region Overriden properties

    public override string ContentType()
    {
        return StorageConstants.ResponseHeaderNames.CopySourceValue;
    }

    public override string ContentEncoding()
    {
        return StorageConstants.ResponseHeaderNames.CopyProgressHeader;
    }

    public override string CacheControl()
    {
        return StorageConstants.ResponseHeaderNames.CopyProgressValue;
    }

    public override string ETag()
    {
        return StorageConstants.ResponseHeaderNames.CopyCompletionHeader;
    }

    public override string LastModified()
    {
        return StorageConstants.ResponseHeaderNames.CopyCompletionValue;
    }

    #endregion
}
