/// <summary>
/// Holds a name and a value set from the constructor's first and second arguments; public setters
/// let callers replace either later.
/// </summary>
public class NameValuePair
{
    private string name;
    private string value;

    public NameValuePair(string accessKey, string secretKey)
    {
        Name(accessKey);
        Value(secretKey);
    }
    public string Name()
    {
        return name;
    }
    public void Name(string value)
    {
        name = value;
    }
    public string Value()
    {
        return value;
    }
    public void Value(string value)
    {
        this.value = value;
    }
}
