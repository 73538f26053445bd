// Two of the part's hidden-string tables (header names Do, request method names DO). No text of
// them is known here: each accessor returns its own name as a placeholder.
internal static class Do
{
    public static string UM { get { return "Do.UM"; } }
    public static string UN { get { return "Do.UN"; } }
}

internal static class DO
{
    public static string UB { get { return "DO.UB"; } }
}
