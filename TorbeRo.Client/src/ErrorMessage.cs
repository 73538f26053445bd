/// <summary>
/// Message kind whose ToString returns a fixed resource-table string.
/// </summary>
public class ErrorMessage : MessageBase
{
    public override string ToString()
    {
        return Resources2.StringTable.GetString188();
    }
}
