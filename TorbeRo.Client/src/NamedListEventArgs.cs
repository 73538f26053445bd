/// <summary>
/// Event data carrying a label and a list of names. The constructor copies the list, so later
/// changes to the caller's list do not show here.
/// </summary>
public class NamedListEventArgs : System.EventArgs
{
    public System.Collections.Generic.List<string> Names
    {
        get;
        private set;
    }

    public string Label
    {
        get;
        private set;
    }

    public NamedListEventArgs(string s, System.Collections.Generic.List<string> u)
    {
        Label = s;
        Names = new System.Collections.Generic.List<string>(u);
    }
}
