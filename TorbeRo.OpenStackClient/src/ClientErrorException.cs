/*
 * Declares an exception that passes its message to the aliased ClientLibException base.
 */
using ClientErrorBase = TorbeRo.Base.Exceptions.ClientLibException;

public class ClientErrorException : ClientErrorBase
{
    public ClientErrorException(string message) : base(message)
    {
    }
}
