/// <summary>
/// Whether a name held an object generation (version) that was read from it.
/// </summary>
public interface IPathParser
{
    bool IsParsed();
}

/// <summary>
/// Reads the generation given at the end of an object name, as "name#generation" (digits only);
/// Result is the generation, null when the name holds none.
/// </summary>
public class PathParser : IPathParser
{
    public const char GenerationMark = '#';

    private readonly string result;

    public PathParser(string path)
    {
        int mark = path == null ? -1 : path.LastIndexOf(GenerationMark);
        if (mark > 0 && mark < path.Length - 1)
        {
            string generation = path.Substring(mark + 1);
            long number;
            if (long.TryParse(generation, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                result = generation;
            }
        }
    }

    public string Result
    {
        get { return result; }
    }

    bool IPathParser.IsParsed()
    {
        return result != null;
    }
}
