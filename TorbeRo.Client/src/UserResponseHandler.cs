/*
 * Stores a user response and applies strategies. The base Apply ignores both the command and the
 * stored response and just invokes the strategy delegate.
 */
using TorbeRo.Client.Command.Strategy;
using TorbeRo.Client.Command;

public class UserResponseHandler
{
    public UserResponse Response()
    {
        return response;
    }

    public void Response(UserResponse a)
    {
        response = a;
    }

    private UserResponse response;

    public virtual void Apply(CommandBase a, StrategyMethod<CommandBase> b)
    {
        b();
    }
}
