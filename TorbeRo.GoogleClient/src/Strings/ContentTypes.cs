// The part's table of hidden content-type strings (ContentTypes). No text of it is known here: each
// member holds its own name as a placeholder.
internal static class ContentTypes
{
    public static readonly string aqy = "ContentTypes.aqy";
}
