/// <summary>
/// Hidden file names. Their text is not in the repository: each accessor returns its own name as a
/// placeholder.
/// </summary>
public static class PathProvider
{
    /// <summary>
    /// The licence data file.
    /// </summary>
    public static string J()
    {
        return "PathProvider.J";
    }
}
