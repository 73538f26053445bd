/// <summary>
/// Holds two strings fixed at construction, first as primary and second as secondary; the setters
/// are private, so callers can only read them.
/// </summary>
public class TextPair
{
    private string primary;
    private string secondary;

    public TextPair(string accessKey, string secretKey)
    {
        Primary(accessKey);
        Secondary(secretKey);
    }

    public string Primary()
    {
        return primary;
    }
    private void Primary(string value)
    {
        primary = value;
    }
    public string Secondary()
    {
        return secondary;
    }
    private void Secondary(string value)
    {
        secondary = value;
    }
}
