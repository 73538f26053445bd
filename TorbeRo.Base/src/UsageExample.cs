/// <summary>
/// Pairs a command line with its description; GetUsage prints these as numbered remarks.
/// </summary>
public class UsageExample
{
    private string command;
    private string description;

    public UsageExample(string description, string command)
    {
        Description = description;
        Command = command;
    }

    public string Command
    {
        get { return command; }
        set { command = value; }
    }

    public string Description
    {
        get { return description; }
        set { description = value; }
    }
}
