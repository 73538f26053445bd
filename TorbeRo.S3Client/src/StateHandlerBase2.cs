/// <summary>
/// Adds nothing to StateHandlerBase; its constructor only passes the command on.
/// </summary>
public class StateHandlerBase2 : StateHandlerBase
{
    public StateHandlerBase2(CommandBase b) : base(b)
    {
    }
}
