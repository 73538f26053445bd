/// <summary>
/// Adds nothing to CommandBase, so it behaves exactly as the base command does.
/// </summary>
public class DefaultCommand : CommandBase
{
    public DefaultCommand()
    {
    }
}
