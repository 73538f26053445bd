/// <summary>
/// Singleton that hands out the blob copy response header names; the private constructor keeps it
/// to the one instance created in the static constructor.
/// </summary>
class DefaultNameProvider : NameProvider
{
    private static NameProvider _instance;

    public static NameProvider Instance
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

    public override string GetPrimaryName
    {
        get { return StorageConstants.ResponseHeaderNames.CopySourceValue; }
    }

    public override string GetSecondaryName
    {
        get { return StorageConstants.ResponseHeaderNames.CopyProgressHeader; }
    }

    public override string GetTertiaryName
    {
        get { return StorageConstants.ResponseHeaderNames.CopyProgressValue; }
    }

    public override string GetQuaternaryName
    {
        get { return StorageConstants.ResponseHeaderNames.CopyCompletionHeader; }
    }

    public override string GetQuinaryName
    {
        get { return StorageConstants.ResponseHeaderNames.CopyCompletionValue; }
    }

    #endregion
}
